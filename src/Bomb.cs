/*
 * Controls a bomb that hangs kinematic until Down hands it to physics, and BombBuum plays the
 * explosion. ResetBomb caches the Rigidbody, AudioSource and Collider, so it must run before Down
 * or BombBuum.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _EffectBomb;

    [SerializeField]
    private GameObject _BombObj;

    [SerializeField]
    private TrailRenderer _Trail;

    private Rigidbody _rigibody;
    private AudioSource _audioSource;
    private Collider collider;

    public void BombBuum()
    {
        _EffectBomb.Play();
        _BombObj.SetActive(false);
        if (Func.instance.Sound == 1)
        {
            // Sound plays only when the Func.instance.Sound setting is 1.
            _audioSource.Play();
        }
        // The collider is switched off so the exploded bomb takes part in no further collisions.
        collider.enabled = false;
        _Trail.gameObject.SetActive(false);
        // destroy all circle down at that time
        GamePlayCTl._instance.BreakAllCircle();
    }

    public void ResetBomb()
    {
        _BombObj.SetActive(true);
        _Trail.gameObject.SetActive(true);
        _Trail.Clear();

		if(_rigibody == null)
		{
			_rigibody = GetComponent<Rigidbody>();
			_audioSource = GetComponent<AudioSource>();
			collider = GetComponent<Collider>();

		}
        _rigibody.isKinematic = true;
        collider.enabled = true;
        setLayer(0);
    }

    public void Down()
    {
        _rigibody.isKinematic = false;
        _Trail.gameObject.SetActive(false);
        // Each axis gets a random spin of 0 to 40 rad/s.
        _rigibody.angularVelocity = new Vector3(Random.Range(0f,40f), Random.Range(0f, 40f), Random.Range(0f, 40f));
        setLayer(15);
    }

    /// <summary>
    /// Changes only the direct children of _BombObj, not _BombObj itself or any deeper descendants.
    /// </summary>
    void setLayer(int layer)
    {
        for (int i = 0; i < _BombObj.transform.childCount; i++)
        {
            _BombObj.transform.GetChild(i).gameObject.layer = layer;
        }
    }
    
}
