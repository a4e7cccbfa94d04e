/*
 * Handles a collectible that sits on a ring and splits into two rigidbody halves. The first
 * SpawnCoin caches the collider, picks one child model and records where that model's two halves
 * rest. Later calls only restore that pose and make the coin collectable again. Cut throws the
 * halves apart when a knife hits the coin, and Down lets them fall when the ring breaks.
 */
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour {

	private Collider collider;
	
	[SerializeField] private AudioSource _audioSource;

	[SerializeField] private TrailRenderer _Trail;
	
	[SerializeField] private List<Rigidbody> _Part;

	[SerializeField] private List<MeshCollider> meshColliders;

	/// <summary>
	/// The resting local position and rotation of the two halves, captured once in SpawnCoin and
	/// restored on every reuse.
	/// </summary>
	private Vector3[] _PosPart = new Vector3[2];

	private Vector3[] _RotPart = new Vector3[2];
	
	public void Down() {

		foreach (MeshCollider m in meshColliders) {
			m.isTrigger = true;
		}

		collider.enabled = false;
		
		foreach (Rigidbody r in _Part) {
			r.isKinematic = false;
		}
		
		_Trail.gameObject.SetActive(false);
		foreach (Rigidbody r in _Part) {
			r.gameObject.layer = 15;
		}

	}

	public void SpawnCoin() {

		// The model is chosen only once per pooled instance, because after the first call collider
		// is no longer null. With 4 children, random starts in 0..2, and a roll of 50 or more
		// forces it to 0. The loop never touches the last child.
		if (collider == null) {
			collider = GetComponent<Collider>();
			int random = UnityEngine.Random.Range(0, transform.childCount - 1);
			
			float _randomInFloat = UnityEngine.Random.Range(0f, 100f);
			if (_randomInFloat >= 50) random = 0;
			GameObject _gameObject = null;
			for (int i = 0; i < transform.childCount - 1; i++) {
				if (random == i) {
					transform.GetChild(i).gameObject.SetActive(true);
					_gameObject = transform.GetChild(i).gameObject;
				}
				else {
					transform.GetChild(i).gameObject.SetActive(false);
				}   
			}
			// Expects each chosen model to have two children, each with a MeshCollider and a
			// Rigidbody.
			for (int i = 0; i < 2; i++) {
				meshColliders[i] = _gameObject.transform.GetChild(i).GetComponent<MeshCollider>();
				_Part[i] = _gameObject.transform.GetChild(i).GetComponent<Rigidbody>();
				_PosPart[i] = _Part[i].transform.localPosition;
				_RotPart[i] = _Part[i].transform.localEulerAngles;
			}
		}

		transform.localEulerAngles = Vector3.zero;
		
		collider.enabled = true;
		collider.isTrigger = true;
		foreach (Rigidbody r in _Part) {
			r.isKinematic = true;
		}

		foreach (MeshCollider m in meshColliders) {
			m.isTrigger = true;
		}

		_Trail.gameObject.SetActive(true);
		_Trail.Clear();
		
		// Zeroes every child's offset, then sets the two halves back to their recorded pose.
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).transform.localPosition = Vector3.zero;
		}

		for (int i = 0; i < 2; i++) {
			_Part[i].transform.localPosition = _PosPart[i];
			_Part[i].transform.localEulerAngles = _RotPart[i];
		}

		foreach (Rigidbody r in _Part) {
			r.gameObject.layer = 30;
		}

	}

	public void Cut(Transform transf) {
		_Trail.gameObject.SetActive(false);
		Vector3 direction = (transf.position - transform.position).normalized;

		transform.rotation =  Quaternion.LookRotation(direction);
		
		foreach (Rigidbody r in _Part) {
			r.isKinematic = false;
		}

		// Only the x and y of the direction are used, scaled by 5, and the halves are pushed in
		// opposite directions. They also spin in opposite senses around Y.
		Vector3 force = new Vector3(direction.x * 5, direction.y * 5);
		
		_Part[0].AddForce(-force,ForceMode.Impulse);
		_Part[1].AddForce(force,ForceMode.Impulse);
		
		_Part[0].angularVelocity = new Vector3(0,Random.Range(0f,5f));
		_Part[1].angularVelocity = new Vector3(0,Random.Range(0f,-5f)); 

		if (Func.instance.Sound == 1) {
			_audioSource.Play();
		}
		
		// Moving the coin under the pool root detaches it from the turning holder before it falls.
		transform.SetParent(ObjectPool._instance.transform);
		collider.enabled = false;

		foreach (Rigidbody r in _Part) {
			r.gameObject.layer = 15;
		}
	}
}
