/*
 * Moves the scene camera, which other code reaches through the static _instance set in Start.
 * Update smoothly follows _Target's height while keeping x and z fixed. The tween methods script
 * the intro: SetWhenStart pushes the camera forward and chains NextTween2, whose finish clears the
 * gameplay tap flag. SetPosiTween spawns a knife when its move ends.
 */
using UnityEngine;

public class CameraFl : MonoBehaviour
{
	public static CameraFl _instance;

	private TweenPosition tweenPosition;

	private TweenRotation tweenRotation;

	/// <summary>
	/// Position captured in Start and restored by ResetCam.
	/// </summary>
	private Vector3 _VectorDf;

	public Transform _Target;

	[SerializeField]
	private Vector3 _Velocity;

	private Vector3 _newPosi;

	[SerializeField]
	private float _time = 1f;

	private void Start()
	{
		tweenPosition = GetComponent<TweenPosition>();
		tweenRotation = GetComponent<TweenRotation>();
		_VectorDf = base.transform.position;
		_instance = this;
	}

	private void Update()
	{
		if (_Target != null)
		{
			// SmoothDamp eases toward a point 15.5 above the target; _Velocity carries across
			// frames by ref, and _time is roughly how long the approach takes.
			_newPosi = Vector3.SmoothDamp(base.transform.position, new Vector3(0f, _Target.position.y + 15.5f, -21.07f), ref _Velocity, _time);
			base.transform.position = _newPosi;
		}
	}

	public void Set(Vector3 Posifrom, Vector3 Posito, Vector3 RotaFrom, Vector3 RotaTo, float duration)
	{
		tweenPosition.ResetToBeginning();
		tweenPosition.from = Posifrom;
		tweenPosition.to = Posito;
		tweenPosition.enabled = true;
		tweenRotation.ResetToBeginning();
		tweenRotation.from = RotaFrom;
		tweenRotation.to = RotaTo;
		tweenRotation.enabled = true;
		// Both tweens get the same duration, so position and rotation finish together.
		tweenRotation.duration = tweenPosition.duration = duration;
	}

	public void SetPosiTween(Vector3 Posifrom, Vector3 Posito)
	{
		tweenPosition.ResetToBeginning();
		tweenPosition.from = Posifrom;
		tweenPosition.to = Posito;
		tweenPosition.PlayForward();
		tweenPosition.SetOnFinished(delegate
		{
			GamePlayCTl._instance.InstantiateKnife();
		});
	}

	public void ResetCam()
	{
		base.transform.position = _VectorDf;
	}

	public void SetWhenStart()
	{
		tweenPosition.from = base.transform.position;
		// Moves 2.9 units along z from wherever the camera currently is.
		tweenPosition.to = new Vector3(base.transform.position.x, base.transform.position.y, base.transform.position.z + 2.9f);
		tweenPosition.PlayForward();
		tweenPosition.ResetToBeginning();
		tweenPosition.duration = 1f;
		tweenPosition.SetOnFinished(new EventDelegate(NextTween2));
	}

	public void NextTween2()
	{
		tweenPosition.from = base.transform.position;
		tweenPosition.to = new Vector3(base.transform.position.x, base.transform.position.y + 2.5f, base.transform.position.z - 3.9f);
		tweenPosition.PlayForward();
		tweenPosition.ResetToBeginning();
		tweenPosition.duration = 0.5f;
		tweenPosition.SetOnFinished(delegate
		{
			GamePlayCTl._instance._IsTapWhenStart = false;
			tweenPosition.RemoveOnFinished(new EventDelegate(NextTween2));
		});
	}
}
