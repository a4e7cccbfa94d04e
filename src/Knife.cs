/*
 * Drives one thrown knife through its life: ResetKnife caches components and puts it in a frozen,
 * kinematic pose, Shot launches it with an impulse, and the first collision either sticks it into
 * a target through GamePlayCTl.TakeKnife or, on hitting another knife, knocks it away and reports
 * a loss. While it flies, trigger contacts with coins add coins and mission counts. In bonus mode
 * each target hit slows time and counts circles until _LoopBonus is reached. Down,
 * AfterClickNothanks and the hit-knife branch send the knife tumbling under gravity and recycle it
 * to the pool two seconds later. The tween methods animate the model and its side knives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class Knife : MonoBehaviour
{
    public int ID;
    Rigidbody _rigi;
    Collider _collider;
    [SerializeField] TrailRenderer _Trail;
    private bool _isHit;
    /// <summary>
    /// True whenever the knife is not in flight. SpawnWhenSetAngle, Stop and the first collision
    /// set it, and only Shot clears it. It blocks coin pickups and any second collision handling.
    /// </summary>
    private bool _IsHitWall;
    /// <summary>
    /// Set when the first contact was another knife, and cleared by Shot.
    /// </summary>
    private bool _IsHitKnife;
    private AudioSource _audioSource;
    [SerializeField] List<AudioClip> AllAudioClip;
    // 0: bắn, 1: va chạm trái cây, 2: va chạm dao
    [SerializeField] List<AudioClip> _AudioHitClip;
    [SerializeField] List<AudioClip> _SoundHitIFFruit;
    [SerializeField] ParticleSystem _EffectHitKnife;
    /// <summary>
    /// Set on a bonus-mode target hit and cleared again by ResetKnife.
    /// </summary>
    private bool _isPlay;
    //Check Use Bonus
    public TweenPosition _tweenPositionThisKnife;
    //Animation knife
    [SerializeField] GameObject _Knife;
    TweenScale _tweenScaleKnife;
    TweenRotation _tweenRotationKnife;
    TweenPosition _tweenPositionKnife;

    [SerializeField] ParticleSystem EffectBurn;
    /// <summary>
    /// Local scale of EffectBurn, captured during the first setup.
    /// </summary>
    private Vector3 _DfScaleParticle;

    // Set bonus
    [Space(30f)]
    [Header("Bonus")]
    [SerializeField]
    List<GameObject> _AllKnife3; //0: Knife2, 1: Knife3
    [SerializeField] TweenScale _TweenScaleKnife1;
    [SerializeField] List<TweenPosition> _tweenPositionsKnife23;
    [SerializeField] TweenRotation _Roatate;
    [SerializeField] ParticleSystem _EffectFire;
    [SerializeField] GameObject EffectComboNewPrefabs;
    /// <summary>
    /// Instance of EffectComboNewPrefabs, created once as a child by ResetKnife and hidden on reset
    /// and when the knife sticks.
    /// </summary>
    public GameObject _EffectCBNew;

    /// <summary>
    /// The TweenPosition on this object, cached by ResetKnife and used by the continue and start
    /// move tweens.
    /// </summary>
    TweenPosition TweenPosiKnife;
    /// <summary>
    /// The knife this knife hit, kept so AfterClickNothanks can later check it for a Bomb.
    /// </summary>
    GameObject _ObjectHitBeforeClickContinue;

    #region CheckColiders

    /// <summary>
    /// Coins count only while the knife is in flight, because _IsHitWall is true before Shot and
    /// after the first collision.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Coin" && !_IsHitWall)
        {
            // The reward is 2 scaled by the bonus percentage and truncated: a _CoinBonus of 150
            // gives 3, while 40 gives 0.8, which becomes 0.
            MainMenu._instance.SetCoin((int)(2f * Func.instance._CoinBonus / 100f));
            //xoa coin sau khi an
            Coin _coin = other.GetComponent<Coin>();
            _coin.Cut(transform);

            //Check Mission
            Mision._instance.SetCountMission(MissionType.HitFruitIn1Turn, 1);
            Mision._instance.SetCountMission(MissionType.HitFruit, 1);

            //Check Achievement
            Mision._instance.SetCountAchivement(Achivement.HitFruit, 1, 0);
            Mision._instance.SetCountAchivement(Achivement.HitFruitIn1Turn, 1, 0);

        }

    }

    /// <summary>
    /// Handles only the first collision after Shot. The guard returns early and the flag is set
    /// before either branch, so later contacts, including bounces after a knife hit, do nothing.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (_IsHitWall)
        {
            return;
        }
        _IsHitWall = true;
        if (collision.gameObject.tag == "Knife")
        {
            // The first contact point is where the hit effect spawns.
            ContactPoint contact = collision.contacts[0];
            _IsHitKnife = true;
            _ObjectHitBeforeClickContinue = collision.gameObject;
            // Lifting the rotation freeze from ResetKnife lets the random spin act. The impulse
            // pushes back along negative z with a random sideways part, giving x between -20 and
            // 22, y between -20 and 20 and z of -20.
            _rigi.constraints = RigidbodyConstraints.None;
            var _dir = UnityEngine.Random.Range(180f, 360f);
            Vector3 _spin = new Vector3(UnityEngine.Random.Range(0f, 180f), _dir, _dir);
            _rigi.angularVelocity = _spin;

            Vector3 _force = new Vector3(UnityEngine.Random.Range(-1.0f, 1.1f), UnityEngine.Random.Range(-1f, 1f), -1f) * 10;
            _rigi.AddForce(_force * 2, ForceMode.Impulse);
            // With the collider off and gravity on, the knife no longer collides and drops out of
            // play.
            _collider.enabled = false;
            _rigi.useGravity = true;

            if (Func.instance.Sound == 1)
            {
                _audioSource.PlayOneShot(AllAudioClip[2]);
            }

            //effect hit knife
            ParticleSystem ef = _EffectHitKnife.Spawn(ObjectPool._instance.transform, contact.point);
            ef.Play();
            // The effect goes back to the pool after one second, and Recycle returns the knife
            // itself two seconds later.
            StartCoroutine(RecycleEffect(ef.duration, ef.gameObject));
            Recycle();
            //Bom
            Bomb bomb = collision.gameObject.GetComponent<Bomb>();
            if (bomb != null)
            {
                bomb.BombBuum();
            }

            GamePlayCTl._instance.PlaySoundChe();
            GamePlayCTl._instance.Lose();
            if (Func.instance.Vibration == 1)
            {
                Handheld.Vibrate();
            }
            ChangeLayerKnife(17); //Layer Miss

        }
        else if (collision.gameObject.tag == "Wall" && !_IsHitKnife)
        {
            ContactPoint contact = collision.contacts[0];

            // In bonus mode each target hit counts a circle and hands the knife to TakeKnife with
            // the Circle on the hit collider's parent.
            if (GamePlayCTl._instance._IsBonus)
            {
                GamePlayCTl._instance.CountCircle += 1;
                GamePlayCTl._instance.MoveCamTo(transform);
                // Time runs at 0.2 speed and the physics step shrinks by the same factor,
                // 0.016666668 × 0.2 ≈ 0.0033333. This keeps about 60 physics steps per real second
                // during the slow motion.
                Time.timeScale = 0.2f;
                Time.fixedDeltaTime = 0.0033333334f;
                GamePlayCTl._instance.TakeKnife(this, contact.point, collision.transform.parent.GetComponent<Circle>());
                if (!_isPlay)
                {
                    _isPlay = true;
                }

                // Once CountCircle reaches _LoopBonus, the counter resets and this knife goes
                // straight back to the pool. Normal time and the 1/60 step return, bonus mode ends
                // and the camera moves back. For example, with _LoopBonus 3 the third hit ends it.
                if (GamePlayCTl._instance.CountCircle >= GamePlayCTl._instance._LoopBonus)
                {
                    GamePlayCTl._instance.CountCircle = 0;
                    gameObject.Recycle();
                    Time.timeScale = 1;
                    Time.fixedDeltaTime = 0.016666668f;
                    GamePlayCTl._instance._IsBonus = false;
                    GamePlayCTl._instance.MoveCamBack();
                }
            }
            else
            {

                // Outside bonus mode the Circle sits two levels above the hit collider, one level
                // higher than in bonus mode.
                Circle c = collision.transform.parent.parent.GetComponent<Circle>();
                GamePlayCTl._instance.TakeKnife(this, contact.point, c);
                if (Func.instance.Sound == 1)
                {
                    if (_audioSource != null)
                    {
                        // Fruit targets pick a random clip from _SoundHitIFFruit and other targets
                        // from _AudioHitClip. The int Random.Range excludes the count, so each
                        // index is in range while the list is non-empty.
                        if (c.CheckIDIfFruit)
                        {
                            _audioSource.PlayOneShot(_SoundHitIFFruit[UnityEngine.Random.Range(0, _SoundHitIFFruit.Count)]);
                        }
                        else
                        {
                            _audioSource.PlayOneShot(_AudioHitClip[UnityEngine.Random.Range(0, _AudioHitClip.Count)]);
                        }
                    }
                }
                // Parenting to the collider's parent makes the stuck knife move with the target.
                Stop(collision.transform.parent);

            }

            if (_Trail != null)
            {
                _Trail.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Waits one second, then returns the effect object to the pool.
    /// </summary>
    IEnumerator RecycleEffect(float time, GameObject gb)
    {
        yield return new WaitForSeconds(1f);
        gb.Recycle();
    }

    #endregion

    #region Move
    /// <summary>
    /// Puts the knife in its aiming pose: kinematic, no gravity, collider on, trail hidden and
    /// layer 8. Setting _IsHitWall makes collisions and coin pickups ignored until Shot. Its lazy
    /// setup fetches only the physics and audio components, not the tweens or combo effect.
    /// </summary>
    public void SpawnWhenSetAngle()
    {
        if (_rigi == null)
        {
            _rigi = GetComponent<Rigidbody>();
            _collider = GetComponent<Collider>();
            _audioSource = GetComponent<AudioSource>();
            if (EffectBurn != null)
            {
                _DfScaleParticle = EffectBurn.transform.localScale;
            }
        }

        _rigi.isKinematic = true;
        _rigi.useGravity = false;
        _IsHitWall = true;
        _collider.enabled = true;
        if (_Trail != null)
        {
            _Trail.gameObject.SetActive(false);
        }
        ChangeLayerKnife(8);

    }
    /// <summary>
    /// Launches the knife along its local up axis with an impulse of Force, so _rigi must already
    /// be set by a setup call. Clearing both hit flags re-arms collision and coin handling.
    /// </summary>
    public void Shot(float Force)
    {
        _IsHitWall = false;
        _IsHitKnife = false;
        _rigi.isKinematic = false;
        _rigi.useGravity = false;
        _rigi.AddForce(transform.up * Force, ForceMode.Impulse);
        GamePlayCTl._instance.SetHeathBar();
        if (Func.instance.Sound == 1)
        {
            if (_audioSource != null)
            {
                _audioSource.PlayOneShot(AllAudioClip[0]);
            }
        }
        if (_Trail != null)
        {
            _Trail.gameObject.SetActive(true);
            //Clear old Breath
            _Trail.Clear();
        }

        // The flying layer is 8 normally and 14 in bonus mode.
        if (!GamePlayCTl._instance._IsBonus)
        {
            gameObject.layer = 8;
        }
        else { gameObject.layer = 14; }
    }

    /// <summary>
    /// Freezes the knife where it hit and makes it a child of the given target. The parameter hides
    /// the component's own transform, so the knife is reached through this.transform.
    /// </summary>
    void Stop(Transform transform, bool useSound = true)
    {
        if (_EffectCBNew != null)
        {
            _EffectCBNew.SetActive(false);
        }
        _rigi.isKinematic = true;
        this.transform.SetParent(transform);
        _rigi.useGravity = true;
        _IsHitWall = true;
        //Change Layer
        gameObject.layer = 8;
    }

    /// <summary>
    /// Knocks a resting knife loose. It turns off kinematic, clears the constraints, adds a random
    /// tilt spin about x and z and a sideways impulse of up to about 5 per axis. Then it turns on
    /// gravity, disables the collider and schedules recycling.
    /// </summary>
    public void Down()
    {
        if (_rigi == null)
        {
            _rigi = GetComponent<Rigidbody>();
        }
        _rigi.isKinematic = false;

        float _dir = UnityEngine.Random.Range(-45f, 45f);
        Vector3 _spin = new Vector3(_dir, 0f, _dir);
        _rigi.constraints = RigidbodyConstraints.None;
        _rigi.angularVelocity = _spin;

        Vector3 _force = new Vector3(UnityEngine.Random.Range(-1.0f, 1.1f), 0f, UnityEngine.Random.Range(-1f, 1.1f)) * 5;
        _rigi.AddForce(_force, ForceMode.Impulse);
        _collider.enabled = false;
        _rigi.useGravity = true;
        Recycle();
        //Layer Miss
        ChangeLayerKnife(17);
    }

    /// <summary>
    /// Sets the layer on this object and its direct children only, not on deeper descendants.
    /// </summary>
    void ChangeLayerKnife(int layer)
    {
        gameObject.layer = layer;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.layer = layer;
        }
    }
    #endregion

    /// <summary>
    /// Readies a knife for reuse. Component lookups, tween caching and the single combo-effect
    /// instance happen only while _rigi is null, on the first of ResetKnife, SpawnWhenSetAngle or
    /// Down to run. The tween fields are therefore filled only if ResetKnife runs first. Each call
    /// then re-enables the collider, makes the knife kinematic, sets rotation to (90, 0, 0) with
    /// all rotation frozen, hides the effects and clears the trail.
    /// </summary>
    public void ResetKnife()
    {

        if (_rigi == null)
        {
            _rigi = GetComponent<Rigidbody>();
            _collider = GetComponent<Collider>();
            _audioSource = GetComponent<AudioSource>();
            if (_Knife != null)
            {
                _tweenRotationKnife = _Knife.GetComponent<TweenRotation>();
                _tweenScaleKnife = _Knife.GetComponent<TweenScale>();
                _tweenPositionThisKnife = GetComponent<TweenPosition>();
                _tweenPositionKnife = _Knife.GetComponent<TweenPosition>();
            }

            if (EffectBurn != null)
            {
                _DfScaleParticle = EffectBurn.transform.localScale;
            }

            if (EffectComboNewPrefabs != null)
            {
                // Created once per knife as a child at its local origin and kept hidden until
                // needed.
                _EffectCBNew = Instantiate(EffectComboNewPrefabs, Vector3.zero, Quaternion.identity, transform);
                _EffectCBNew.transform.localPosition = Vector3.zero;
                _EffectCBNew.SetActive(false);
            }

            TweenPosiKnife = GetComponent<TweenPosition>();
        }
        _isPlay = false;
        _collider.enabled = true;
        _rigi.isKinematic = true;
        transform.localEulerAngles = new Vector3(90, 0, 0);
        _rigi.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        if (_EffectFire != null)
        {
            _EffectFire.gameObject.SetActive(false);
        }
        if (_Trail != null)
        {
            _Trail.Clear();
        }

        // The combo instance exists only when the prefab is set, so the same check guards it.
        if (EffectComboNewPrefabs != null)
        {
            _EffectCBNew.SetActive(false);
        }
        ChangeLayerKnife(8);

    }
    IEnumerator _Recycle()
    {
        yield return new WaitForSeconds(2f);
        this.gameObject.Recycle();
    }
    /// <summary>
    /// Coroutines cannot start on an inactive object, so the two-second return to the pool is
    /// scheduled only while the knife is active in the hierarchy.
    /// </summary>
    public void Recycle()
    {
        if (this.gameObject.activeInHierarchy)
            StartCoroutine(_Recycle());
    }

    //Bonus
    public void _AnimSlow(Vector3 scaleFrom, Vector3 ScaleTo, Vector3 RotaFrom, Vector3 RotaTo, Vector3 PosiFrom, Vector3 PosiTo, float PosiDuration)
    {
        // Restarts the scale, rotation and position tweens on the _Knife model with new end
        // points; only the position tween takes a duration. These tweens must have been cached by
        // ResetKnife.
        _tweenScaleKnife.ResetToBeginning();
        _tweenScaleKnife.from = scaleFrom;
        _tweenScaleKnife.to = ScaleTo;
        _tweenScaleKnife.enabled = true;

        _tweenRotationKnife.ResetToBeginning();
        _tweenRotationKnife.from = RotaFrom;
        _tweenRotationKnife.to = RotaTo;
        _tweenRotationKnife.enabled = true;

        _tweenPositionKnife.ResetToBeginning();
        _tweenPositionKnife.from = PosiFrom;
        _tweenPositionKnife.to = PosiTo;
        _tweenPositionKnife.duration = PosiDuration;
        _tweenPositionKnife.enabled = true;
    }

    public void SetScale(Vector3 scaleKnife)
    {
        _Knife.transform.localScale = scaleKnife;
    }
    public void ActiveAnim()
    {
    }

    /// <summary>
    /// Plays the main model's scale tween backwards and restarts the rotation tween. Then each side
    /// knife is shown, snapped to its tween's to point and played in reverse over 0.15 s toward
    /// from, and the finish handler hides it again.
    /// </summary>
    public void ActiveShotAnim() //bắn
    {
        _TweenScaleKnife1.PlayReverse();
        _Roatate.PlayForward();
        _Roatate.ResetToBeginning();
        foreach (TweenPosition tween in _tweenPositionsKnife23)
        {
            tween.transform.position = tween.to;
            tween.duration = 0.15f;
            tween.PlayReverse();
            tween.ResetToBeginning();
            tween.gameObject.SetActive(true);

            tween.SetOnFinished(() => { tween.gameObject.SetActive(false); });
        }
    }

    public void UnActiveAnim()
    {
    }

    //Reset when click NoThanks
    public void ResetKnifeWhenUseContinue(Vector3 to)
    {
        // Moves the knife from where it is to the target over one second, and
        // GamePlayCTl.AfterClickContinue runs when the tween finishes.
        TweenPosiKnife.from = transform.position;
        TweenPosiKnife.to = to;
        TweenPosiKnife.duration = 1f;
        TweenPosiKnife.enabled = true;
        TweenPosiKnife.PlayForward();
        TweenPosiKnife.SetOnFinished(() => GamePlayCTl._instance.AfterClickContinue());
    }

    /// <summary>
    /// Replays the knife-on-knife knock-away with the effect at the knife's own position, but
    /// without calling Lose or changing the layer. _ObjectHitBeforeClickContinue is set only by a
    /// knife collision, so one must have happened earlier for the bomb check.
    /// </summary>
    public void AfterClickNothanks()
    {

        _rigi.isKinematic = false;
        _rigi.constraints = RigidbodyConstraints.None;

        var _dir = UnityEngine.Random.Range(180f, 360f);
        Vector3 _spin = new Vector3(UnityEngine.Random.Range(0f, 180f), _dir, _dir);
        _rigi.angularVelocity = _spin;

        Vector3 _force = new Vector3(UnityEngine.Random.Range(-1.0f, 1.1f), UnityEngine.Random.Range(-1f, 1f), -1f) * 10;
        _rigi.AddForce(_force * 2, ForceMode.Impulse);
        _collider.enabled = false;
        _rigi.useGravity = true;

        if (Func.instance.Sound == 1)
        {
            _audioSource.PlayOneShot(AllAudioClip[2]);
        }

        //effect hit knife
        ParticleSystem ef = _EffectHitKnife.Spawn(ObjectPool._instance.transform, transform.position);
        ef.Play();
        StartCoroutine(RecycleEffect(ef.duration, ef.gameObject));
        Recycle();

        //Bom
        Bomb bomb = _ObjectHitBeforeClickContinue.gameObject.GetComponent<Bomb>();
        if (bomb != null)
        {
            bomb.BombBuum();
        }

        GamePlayCTl._instance.PlaySoundChe();
        if (Func.instance.Vibration == 1)
        {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// Slides the knife between the two points in 0.35 s and sets GamePlayCTl._IsStart when the
    /// tween finishes.
    /// </summary>
    public void MoveTweenStart(Vector3 from, Vector3 to)
    {
        TweenPosiKnife.from = from;
        TweenPosiKnife.to = to;
        TweenPosiKnife.duration = 0.35f;
        TweenPosiKnife.enabled = true;
        TweenPosiKnife.PlayForward();
        TweenPosiKnife.AddOnFinished(() => { GamePlayCTl._instance._IsStart = true; });
    }

}
