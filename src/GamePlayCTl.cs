/*
 * Runs one game of a knife-throwing round. It keeps a queue of circles, spawns the knife the
 * player throws, and tracks stage, turn, score and the knife bar on screen. StartGame resets all
 * state and fills AllCircles with six generated circles at the child positions of _childTest, then
 * Update shoots the held knife on each press. Other scripts report hits and progress through
 * TakeKnife, SetHeathBar, NextTurn and Lose. NextTurn either plays the boss-defeated flow, whose
 * panel buttons later advance the queue, or calls _DelayNextTurn directly; that coroutine shifts
 * the waiting circles forward, drops the front one and appends a newly generated circle. Lose
 * offers a timed continue once per game before the end panel, which also drives missions, the rate
 * prompt and saving through the bridge controller.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

public class GamePlayCTl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it refers to the most recently started instance; other scripts reach
    /// the gameplay controller through it.
    /// </summary>
    public static GamePlayCTl _instance;
    /// <summary>
    /// Normal mode reads circle rows from Func by stage; Challenges mode randomizes rotation
    /// presets and circle prefabs and raises a challenge level every five turns.
    /// </summary>
    public enum Mode
    {
        Normal,
        Challenges
    }

    /// <summary>
    /// Read by InstantiateCircle, SetStage, ResetGame and _DelayNextTurn to choose mode-specific
    /// behaviour.
    /// </summary>
    public Mode ModeGame;
    //-------- Object ben gamePlay-----------
    [SerializeField]
    private Coin CoinPrefabs;
    [SerializeField]
    private Bomb _BombPrefabs;
    [SerializeField]
    private Knife _KnifePrefabs;

    /// <summary>
    /// Prefab of the selected weapon, found by matching Knife.ID to Func.instance.CurrentWeapon; if
    /// no ID matches, the previous value is kept.
    /// </summary>
    [SerializeField]
    private Knife _KnifePrefabsCurent;
    [SerializeField]
    private List<Knife> _AllKnifePreFabs = new List<Knife>();
    /// <summary>
    /// Knife in hand, taken from the pool; Update, ShotSlowWhenEndTween, ShotKnifeBonus and
    /// OffCombo all act on it, so it must exist before the first press.
    /// </summary>
    private Knife _KnifeCurrent;
    /// <summary>
    /// Set when a press shoots and cleared when a new knife is spawned or play resumes after
    /// continuing; it blocks a second shot meanwhile.
    /// </summary>
    private bool _isHaveKnife;

    [SerializeField]
    private List<Circle> _AllCirClePrefabs;
    [SerializeField]
    private List<Circle> _AllCirCleWoodPrefabs;
    [SerializeField]
    private Circle _CirclePrefabs;
    /// <summary>
    /// Target circle; after every queue advance it is AllCircles[0], and its Health seeds the knife
    /// bar.
    /// </summary>
    private Circle _CircleCurrent;

    /// <summary>
    /// Queue of circles in play: index 0 is the target, the rest wait at the _childTest slot
    /// positions in order.
    /// </summary>
    private List<Circle> AllCircles = new List<Circle>();
    private int Score;
    /// <summary>
    /// Counts stages from 1 and only grows during a game; ResetGame puts it back to 1.
    /// </summary>
    private int _Stage = 1;
    /// <summary>
    /// Cycles 1 to 5 within a stage group; SetStage wraps it from 6 back to 1.
    /// </summary>
    private int _Turn = 1;
    /// <summary>
    /// Render layer handed to each new circle, cycling 9 to 13; the hit light's culling mask is set
    /// to the front circle's layer, so the flash lights only objects on that layer.
    /// </summary>
    private int layer = 9;
    /// <summary>
    /// Duration used for the easy early circles; it drops by 0.2 each time the easy override
    /// applies, InstantiateCircle clamps the result to at least 2, and ResetGame restores 3.
    /// </summary>
    private float _DurationEasyTurn = 3;

    //----------------Set Level-----------------
    [Space(30)]
    [Header("Set Level")]
    [SerializeField]
    private List<CircleDataRotation> _TurnNormal;
    /// <summary>
    /// Boss rotation presets, indexed the same way as _TurnNormal.
    /// </summary>
    [SerializeField]
    private List<CircleDataRotation> _TurnBoss;

    //-------- Object ben UI-----------
    [Space(30)]
    [Header("UI")]
    [SerializeField]
    private UILabel _TxtScore;
    [SerializeField]
    private UILabel _TxtStage;

    /// <summary>
    /// Icons of the main knife bar, collected from the _GridParent children the first time
    /// SetSpriteKnifeBar runs while the list is empty.
    /// </summary>
    private List<UISprite> _AllKnifeBar = new List<UISprite>();
    /// <summary>
    /// Icons of the second knife bar from _GridParentDF; SetHeathDFBar uses the main list's count
    /// as its bounds, so both grids need the same number of icons.
    /// </summary>
    private List<UISprite> _AllKnifeBarDF = new List<UISprite>();
    /// <summary>
    /// True until the first Lose, so the continue offer appears at most once per game;
    /// BreakAllCircle does nothing while it is still true.
    /// </summary>
    private bool _IsContinue = true;
    [SerializeField]
    private List<GameObject> _AllDots;

    /// <summary>
    /// Candidate apple angles; in Normal mode a candidate already used by a knife is not picked.
    /// </summary>
    [SerializeField]
    private List<int> _AngleApple;
    /// <summary>
    /// Last data row read from Func; shared between branches of InstantiateCircle.
    /// </summary>
    private JSONNode node;
    /// <summary>
    /// Last circle spawned by InstantiateCircle, which is also its return value.
    /// </summary>
    private Circle circle;
    /// <summary>
    /// Data row number chosen for a non-boss Normal circle.
    /// </summary>
    private int turnx;
    /// <summary>
    /// Knives left for the front circle; starts at its Health, SetHeathBar takes one away, and a
    /// rewarded continue adds one.
    /// </summary>
    private int HeathBar;

    [SerializeField]
    private GameObject _PnlUiGamePlay;
    [SerializeField]
    private Transform _childTest;
    [SerializeField]
    public CameraFl _cameraFl;
    [SerializeField]
    private TweenScale _tweenScaleAllMap;

    /// <summary>
    /// Set by StartGameWhenTap; when true, the first waiting circle moves to the slot position
    /// captured at tap time instead of its own child slot.
    /// </summary>
    public bool _IsTapWhenStart;
    private Vector3 _VectorSinhdaoWhenStart;
    private Vector3 _VectorSinhCircle1;

    //-------Coc Kiec ------
    [Space(30)]
    [Header("Coc Kiec")]
    [SerializeField]
    private Transform _TransSinhDao;
    [SerializeField]
    private Transform _TranChuyenCoc;
    [SerializeField]
    public GameObject Coc;

    private Vector3 _PosiCamDF;
    /// <summary>
    /// Update registers presses only while this is true; ShowPnlEndGame clears it.
    /// </summary>
    public bool _IsStart;

    /// <summary>
    /// ShotSlowWhenEndTween acts only while this is true and clears it, so the slow shot plays at
    /// most once per setting.
    /// </summary>
    private bool _AnimSlow;

    [SerializeField]
    private Transform _Coc;
    [SerializeField]
    private Transform _TransSinhCircle;

    private bool _isInstantiateBonus;
    [HideInInspector]
    public int _LoopBonus;

    #region Set loop CameraFL

    /// <summary>
    /// Stops MoveCamTo from retargeting the camera again until MoveCamBack clears it.
    /// </summary>
    private bool _isMovingCam;
    private Vector3 _vectorOldCircle0;

    #endregion
    //---------- Anim StartGame------
    [Space(30)]
    [Header("Anim StartGame")]
    [SerializeField]
    private List<GameObject> ALltweenWhenStart;

    [Header("Knife Bar")]
    [SerializeField]
    private UIGrid _GridParent;

    [Header("Knife Bar")]
    [SerializeField]
    private UIGrid _GridParentDF;

    #region EffectTween

    [SerializeField]
    private List<TweenPosition> tweenPositionsTxt;
    [SerializeField]
    private List<TweenPosition> LeftRighttweenPositions;

    [SerializeField]
    private List<TweenRotation> LeftRighttweenRotation;
    [SerializeField]
    private List<TweenScale> LeftRighttweenScale;

    [SerializeField]
    private TweenPosition _tweenPositionKnifeDefeated;
    [SerializeField]
    private TweenLetters _tweenLettersKnifeDefeated;

    /// <summary>
    /// Set when the player takes the rewarded continue; passed negated to the no-continue
    /// achievement and cleared by ResetGame.
    /// </summary>
    private bool _CheckIfClickContinue;

    #endregion


    //--------------Lose----
    [Space(20)]
    [Header("Lose")]
    [SerializeField]
    private UI2DSprite _CircleCountDown;

    [SerializeField]
    private UILabel _BtnNoThank;
    [SerializeField]
    private UILabel _TxtScoreNow;

    [SerializeField]
    private GameObject _PnlContinue;
    [SerializeField]
    private GameObject _PnlEndGame;

    /// <summary>
    /// Handle of the running countdown so NoThank and WacthVideoToContinue can stop it.
    /// </summary>
    private Coroutine _CoroTimeCoutDown;

    [SerializeField]
    private List<GameObject> _ListTweenWhenLose;
    [SerializeField]
    private GameObject _BtnWatchVideoGet50c;

    [SerializeField]
    private List<GameObject> _ListTweenWhenContinue;

    [SerializeField]
    private AudioSource _audioSource;
    [SerializeField]
    private AudioClip _SoundTik;
    [SerializeField]
    private AudioClip _SoundTok;
    [SerializeField]
    private AudioClip _SoundBossFi;
    [SerializeField]
    private AudioClip _SoundBossDf;

    [SerializeField]
    private UISprite _KnifeContinue;

    [SerializeField]
    private Transform _TranParentKnifeEffecct;

    [SerializeField]
    private TweenScale _EffectLoe;

    //------------- EffectCircle----

    [Space(30)]
    [Header("EffectCircle")]
    [SerializeField]
    private Light _LightEffect;
    [SerializeField]
    private ParticleSystem _EffectBreakWoodWhenBonus;

    /// <summary>
    /// Hits counted toward a progress save; once it reaches _PointToSaveProgress it is set to -100,
    /// so no further save happens until the next turn or game resets it to 0.
    /// </summary>
    private int _CountToSaveProgress;
    /// <summary>
    /// Threshold of 2 to 6 hits, drawn again on every turn advance and reset.
    /// </summary>
    private int _PointToSaveProgress;

    [Space(30)]
    [Header("UI Boss DF")]
    [SerializeField]
    private GameObject _PnlBossDF;
    [SerializeField]
    private UILabel _TxtCoinUGet;
    [SerializeField]
    private UILabel _TxtXCoin;

    [SerializeField]
    private GameObject BtnXCoin;

    /// <summary>
    /// Base boss reward of 5 to 8 coins, granted when the boss panel opens.
    /// </summary>
    private int _CoinUCanGet;
    /// <summary>
    /// Multiplier of 2 to 4 offered for a rewarded video.
    /// </summary>
    private int _XCoin;

    [SerializeField]
    private List<GameObject> _AllTweenBossDF;

    [Space(30)]
    [Header("Sound")]

    [SerializeField]
    private AudioSource _audioSource2;

    [SerializeField]
    private List<AudioClip> _SoundKhen;

    [SerializeField]
    private List<AudioClip> _SoundChe;

    /// <summary>
    /// Bonus state: InstantiateKnife spawns nothing, TakeKnife scores by circle Health, and no
    /// stage is counted on turn advance.
    /// </summary>
    public bool _IsBonus;
    public int CountCircle;
    /// <summary>
    /// Hits in a row with less than 2 seconds between them; reset to 0 when a combo starts or the
    /// window expires.
    /// </summary>
    private int _CountCombo;

    /// <summary>
    /// Pending combo-window coroutine, restarted on every hit.
    /// </summary>
    private Coroutine _CoroCombo;

    public bool _ComeToBoss;

    /// <summary>
    /// True for 5 seconds after a combo starts; knives spawned meanwhile show their combo effect.
    /// </summary>
    private bool _IsCombo;

    [Space(20)]
    [Header("Rate Us")]

    [SerializeField]
    private GameObject _PnRateUs;
    [SerializeField]
    private List<GameObject> uITweeners;
    /// <summary>
    /// End screens shown since the rate prompt was last reset; the prompt opens at 5 while
    /// Func.instance.Rate is -1.
    /// </summary>
    private int _CountShowRate;

    [Space(30)]
    [Header("Bonus Knife Tang Them")]
    [SerializeField]
    private Knife KnifeTangThem;

    /// <summary>
    /// When true InstantiateKnife spawns KnifeTangThem instead of the weapon prefab; _DelayNextTurn
    /// sets it at stage 3 if the showcase object exists, and ResetGame clears it.
    /// </summary>
    private bool _IsHaveKnifeTangThem;
    [SerializeField]
    private GameObject _KnifeTangThemShow;
    /// <summary>
    /// Showcase instance that StartGame attaches to the second circle; destroyed on the next
    /// StartGame.
    /// </summary>
    private GameObject _KnifeTangThemShowCurrent;
    /// <summary>
    /// _instance is assigned before StartGame, so anything StartGame triggers that reads it already
    /// sees this component; ClickHand then places the knife bars.
    /// </summary>
    private void Start()
    {
        _instance = this;
        StartGame();
        ClickHand();
    }
    public void RemoveCircle(Circle circle)
    {
    }


    /// <summary>
    /// Shows the knife StartGame hid and records its position plus the first slot position for
    /// _DelayNextTurn. The knife is tweened from 5 units behind the spawn point (z - 5) onto it,
    /// and the showcase tween plays if one was attached.
    /// </summary>
    public void StartGameWhenTap(bool tapstart = true)
    {
        _KnifeCurrent.gameObject.SetActive(true);

        _IsTapWhenStart = tapstart;
        _VectorSinhdaoWhenStart = _KnifeCurrent.transform.position;
        _VectorSinhCircle1 = _childTest.GetChild(0).position;

        if (_KnifeTangThemShowCurrent != null)
        {
            _KnifeTangThemShowCurrent.GetComponent<TweenPosition>().PlayForward();
        }
        _KnifeCurrent.MoveTweenStart(new Vector3(_TransSinhDao.position.x, _TransSinhDao.position.y, _TransSinhDao.position.z - 5), _TransSinhDao.position);
    }

    /// <summary>
    /// Resolves the weapon prefab again and, if a knife is already held, recycles it and spawns the
    /// new weapon at the same spot, hidden; this is how a weapon change swaps the knife in hand.
    /// </summary>
    private void _SetKnifePrefabsCurrent()
    {
        foreach (var item in _AllKnifePreFabs)
        {
            if (item.ID == Func.instance.CurrentWeapon)
            {
                _KnifePrefabsCurent = item;
                break;
            }
        }

        if (_KnifeCurrent != null)
        {
            var vector = _KnifeCurrent.transform.position;
            _KnifeCurrent.Recycle();

            _KnifeCurrent = _KnifePrefabsCurent.Spawn(ObjectPool._instance.transform, vector);
            _KnifeCurrent.ResetKnife();
            _KnifeCurrent.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// ResetGame must come first: it clears AllCircles and sets _CircleCurrent to null, and the
    /// loop below relies on that null to take the first spawned circle as the front.
    /// </summary>
    public void StartGame()
    {
        _PnlUiGamePlay.SetActive(true);
        if (_KnifeTangThemShowCurrent != null)
        {
            Destroy(_KnifeTangThemShowCurrent);
        }
        ResetGame();
        foreach (var item in _AllKnifePreFabs)
        {
            if (item.ID == Func.instance.CurrentWeapon)
            {
                _KnifePrefabsCurent = item;
                break;
            }
        }

        InstantiateKnife();

        // Six circles go to _childTest children 0 to 5 with turn numbers 1 to 6; the circle at i =
        // 4 gets turn 5, and 5 % 5 == 0 makes it a boss circle.
        for (int i = 0; i < 6; i++)
        {
            Circle circle = InstantiateCircle(_childTest.GetChild(i).transform.position, i + 1);
            if (_CircleCurrent == null)
            {
                _CircleCurrent = circle;
            }
            // On the second circle, once the counter LevelTangDaoTangThem has reached
            // LevelHienTai, the counter resets to 0 and the showcase model is fixed under the
            // circle's first child at scale 0.15, turned 180 degrees.
            if (i == 1)
            {
                if (Func.instance.LevelTangDaoTangThem >= Func.instance.LevelHienTai)
                {
                    Func.instance.LevelTangDaoTangThem = 0;
                    _KnifeTangThemShowCurrent = Instantiate(_KnifeTangThemShow, circle.transform.GetChild(0));
                    _KnifeTangThemShowCurrent.transform.localScale = Vector3.one * 0.15f;
                    _KnifeTangThemShowCurrent.transform.localPosition = new Vector3(0, 0.0812f, 0);
                    _KnifeTangThemShowCurrent.transform.localEulerAngles = new Vector3(0, 0, 180);
                }
            }
            AllCircles.Add(circle);

            // Each new circle gets the next layer, wrapping 13 back to 9.
            layer++;
            if (layer > 13)
            {
                layer = 9;
            }
        }
        // After the queue is built the counter advances; when it catches up, the threshold grows
        // and wraps from 6 to 2. Example: counter 4 and threshold 5 give no showcase, the counter
        // becomes 5, and the threshold goes to 6 and wraps to 2.
        Func.instance.LevelTangDaoTangThem++;
        if (Func.instance.LevelTangDaoTangThem >= Func.instance.LevelHienTai)
        {
            Func.instance.LevelHienTai++;
            if (Func.instance.LevelHienTai >= 6)
            {
                Func.instance.LevelHienTai = 2;
            }
        }
        _CircleCurrent.RotateCircle();
        _vectorOldCircle0 = _CircleCurrent.transform.position;

        // The knife count starts at the front circle's Health, and both bars show it.
        HeathBar = _CircleCurrent.Health;
        SetHeathKnifeBar(HeathBar);
        SetHeathDFBar(HeathBar);
        // The light's culling mask becomes the layer of the front circle's first grandchild, the
        // same layer InstantiateCircle assigned.
        _LightEffect.cullingMask = LayerMask.GetMask(LayerMask.LayerToName(_CircleCurrent.transform.GetChild(0).GetChild(0).gameObject.layer));
        // The knife stays hidden until StartGameWhenTap shows it.
        _KnifeCurrent.gameObject.SetActive(false);
    }

    private void ResetCamera()
    {

    }
    /// <summary>
    /// Spawns nothing in bonus mode. Otherwise it clears _isHaveKnife so the next press can shoot,
    /// spawns the extra knife when it is granted and the weapon prefab otherwise, and shows the
    /// combo effect while a combo runs.
    /// </summary>
    public void InstantiateKnife()
    {
        if (_IsBonus)
        {
            return;
        }

        _isHaveKnife = false;
        var vector = _TransSinhDao.transform.position;
        if (!_IsHaveKnifeTangThem)
        {
            _KnifeCurrent = _KnifePrefabsCurent.Spawn(ObjectPool._instance.transform, vector);
        }
        else
        {
            _KnifeCurrent = KnifeTangThem.Spawn(ObjectPool._instance.transform, vector);
        }
        _KnifeCurrent.ResetKnife();
        _KnifeCurrent.gameObject.SetActive(true);
        if (_IsCombo)
        {
            if (_KnifeCurrent._EffectCBNew != null)
            {
                _KnifeCurrent._EffectCBNew.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Chooses rotation curve, angle, duration, style, health, apple angles and knife angles for
    /// one circle by mode, stage and turn. It spawns a pooled circle and hands everything to
    /// Circle.SpawnCircle; the shared node and circle fields hold the intermediate row and result.
    /// </summary>
    public Circle InstantiateCircle(Vector3 vector, int turn)
    {
        int Health = 0;
        List<int> allAngle = new List<int>();
        List<int> AppleAngle = new List<int>();
        List<int> KnifeAngle = new List<int>();
        AnimationCurve animationCurve = null;
        float angleTo = 0;
        float Duration = 0;

        UITweener.Style style = UITweener.Style.Loop;

        switch (ModeGame)
        {
            case Mode.Normal:
                // Every fifth turn number (5, 10, …) is a boss circle drawn from rows 1 to 10; at
                // stage 5 row 1 is forced and the easy rotation preset replaces the boss one.
                if (turn % 5 == 0)
                {
                    var a = Random.Range(1, 21);
                    var boss = Random.Range(1, 11);
                    if (_Stage == 5)
                    {
                        boss = 1;
                    }
                    node = Func.instance.NodeBossCircleData(boss);
                    // Type in the data is 1-based, so it is reduced by one to index the preset
                    // list.
                    animationCurve = _TurnBoss[node["Type"].AsInt - 1]._animationCurve;
                    angleTo = _TurnBoss[node["Type"].AsInt - 1].AngleTo;
                    Duration = _TurnBoss[node["Type"].AsInt - 1].Duration;
                    style = _TurnBoss[node["Type"].AsInt - 1].Style;
                    Health = node["Heath"].AsInt;
                    AppleAngle = Func.instance.ConvertStringToInt(node["AngleApple"].Value);
                    KnifeAngle = Func.instance.ConvertStringToInt(node["AngleKnife"].Value);
                    if (_Stage == 5)
                    {
                        animationCurve = _TurnNormal[0]._animationCurve;
                        angleTo = _TurnNormal[0].AngleTo;
                        Duration = _TurnNormal[0].Duration;
                        style = _TurnNormal[0].Style;
                    }

                    circle = _CirclePrefabs.Spawn(ObjectPool._instance.transform, vector);
                    circle.SetMaterial();
                }
                else
                {
                    // Picks the data row: stages 2 to 4 use stage + 5 (stage 3 gives row 8), stage
                    // 5 and later draw from 3 to 9 skipping 5, and stage 1 uses the turn number.
                    if (_Stage >= 2 && _Stage < 5)
                    {
                        turnx = _Stage + 5;
                    }
                    else if (_Stage >= 5)
                    {
                        do
                        {
                            turnx = Random.Range(3, 10);
                        } while (turnx == 5);
                    }
                    else
                    {
                        turnx = turn;
                    }
                    node = Func.instance.NodeCircleData(turnx);
                    animationCurve = _TurnNormal[node["Type"].AsInt - 1]._animationCurve;
                    angleTo = _TurnNormal[node["Type"].AsInt - 1].AngleTo;
                    Duration = _TurnNormal[node["Type"].AsInt - 1].Duration;
                    style = _TurnNormal[node["Type"].AsInt - 1].Style;
                    // Heath is stored as "min-max"; int Random.Range excludes its upper bound,
                    // hence the +1, so "3-5" yields 3, 4 or 5.
                    Health = Random.Range(int.Parse(node["Heath"].Value.Split('-')[0]), int.Parse(node["Heath"].Value.Split('-')[1]) + 1);

                    int a;
                    if (_Stage < 5)
                    {
                        // Here the upper bound is not raised, so "0-2" yields 0 or 1; from stage 5
                        // on the count is 2 to 4.
                        a = Random.Range(int.Parse(node["NumKnife"].Value.Split('-')[0]), int.Parse(node["NumKnife"].Value.Split('-')[1]));
                    }
                    else
                    {
                        a = Random.Range(2, 5);
                    }
                    if (a != 0)
                    {
                        KnifeAngle = Func.instance.AllAngleKnife(a);
                    }

                    // A 30% chance of apples; con picks a target of 0 to 3 apples, and the loop
                    // keeps drawing unused angles until AppleAngle holds con entries, or stops at
                    // once when con is 0.
                    float ramNumApple = Random.Range(0, 100f);
                    if (ramNumApple < 30)
                    {
                        var con = Random.Range(0, 4);
                        do
                        {
                            var ra = Random.Range(0, _AngleApple.Count);
                            if (!KnifeAngle.Contains(_AngleApple[ra]) && !AppleAngle.Contains(_AngleApple[ra]) && con != 0)
                            {
                                AppleAngle.Add(_AngleApple[ra]);
                            }
                        } while (con != AppleAngle.Count && con != 0);
                    }
                    circle = _CirclePrefabs.Spawn(ObjectPool._instance.transform, vector);
                    circle.SetMaterial();
                }

                // Stages 4 to 9 add 3 to Duration. Above stage 20 the duration shrinks in steps,
                // but only when it exceeds 5 and only inside exclusive bounds; for example, stage
                // 25 with Duration 6 gives 5.5.
                if (_Stage >= 4 && _Stage <= 9)
                {
                    Duration += 3;

                }
                if (_Stage > 20 && _Stage < 30)
                {
                    if (Duration > 5)
                        Duration -= 0.5f;
                }
                else if (_Stage > 30 && _Stage < 40)
                {
                    if (Duration > 5)
                        Duration -= 1;
                }
                else if (_Stage > 40)
                {
                    if (Duration > 5)
                        Duration -= 1.5f;
                }

                break;
            case Mode.Challenges:
                // Challenge circles start at 5 to 7 health; boss rows override it with their Heath
                // value.
                Health = Random.Range(5, 8);
                var ra1 = 0;
                if (turn % 5 == 0)
                {
                    var boss = Random.Range(1, 11);
                    node = Func.instance.NodeBossCircleData(boss);
                    animationCurve = _TurnBoss[node["Type"].AsInt - 1]._animationCurve;
                    angleTo = _TurnBoss[node["Type"].AsInt - 1].AngleTo;
                    Duration = _TurnBoss[node["Type"].AsInt - 1].Duration;
                    style = _TurnBoss[node["Type"].AsInt - 1].Style;
                    Health = node["Heath"].AsInt;
                    AppleAngle = Func.instance.ConvertStringToInt(node["AngleApple"].Value);
                }
                else
                {
                    // The first three turns draw from rotation presets 0 to 3, later turns from
                    // the whole list.
                    if (turn <= 3)
                    {
                        ra1 = Random.Range(0, 4);
                    }
                    else
                    {
                        ra1 = Random.Range(0, _TurnNormal.Count);
                    }

                    animationCurve = _TurnNormal[ra1]._animationCurve;
                    angleTo = _TurnNormal[ra1].AngleTo;
                    Duration = _TurnNormal[ra1].Duration;
                    style = _TurnNormal[ra1].Style;

                    var a = Random.Range(2, 5);
                    float ramNumApple = Random.Range(0, 100f);
                    if (ramNumApple < 30)
                    {
                        var con = Random.Range(0, 4);
                        do
                        {
                            var ra = Random.Range(0, _AngleApple.Count);
                            if (!AppleAngle.Contains(_AngleApple[ra]) && con != 0)
                            {
                                AppleAngle.Add(_AngleApple[ra]);
                            }
                        } while (con != AppleAngle.Count && con != 0);
                    }
                }

                // Values 0 to 30 of the 0 to 99 draw pick a wood circle prefab (31 of 100), the
                // rest a regular one.
                var ramRuongGo = Random.Range(0, 100);
                if (ramRuongGo <= 30)
                {
                    circle = _AllCirCleWoodPrefabs[Random.Range(0, _AllCirCleWoodPrefabs.Count)].Spawn(ObjectPool._instance.transform, vector);
                }
                else
                {
                    circle = _AllCirClePrefabs[Random.Range(0, _AllCirClePrefabs.Count)].Spawn(ObjectPool._instance.transform, vector);
                }
                Duration += 2f;
                break;
            default:
                break;
        }

        // Pooled circles are rescaled on every spawn.
        circle.transform.localScale = new Vector3(300, 300, 300);
        // Easy override for the first five turns of stages 1 to 3 outside bonus: any other curve
        // becomes preset 0 with a full 360-degree turn, and the duration falls 3, 2.8, 2.6 … down
        // to 2. It reads the _Turn field, not the turn argument, so all six circles built by
        // StartGame qualify.
        if (_Turn <= 5 && animationCurve != _TurnNormal[0]._animationCurve && _Stage <= 3 && !_IsBonus)
        {
            animationCurve = _TurnNormal[0]._animationCurve;
            _DurationEasyTurn -= 0.2f;
            Duration = _DurationEasyTurn;
            if (Duration < 2)
            {
                Duration = 2;
            }
            angleTo = 360;
        }
        // Through stage 10, a list of two or more knife angles is emptied entirely, so early
        // circles carry at most one preset knife.
        int count = KnifeAngle.Count;
        if (_Stage <= 10 && KnifeAngle.Count > 1)
        {
            for (int i = 0; i < count; i++)
            {
                KnifeAngle.Remove(KnifeAngle[KnifeAngle.Count - 1]);
            };
        }
        circle.SpawnCircle(Health, animationCurve, Duration, layer, angleTo, allAngle, _KnifePrefabs, AppleAngle, CoinPrefabs, style, KnifeAngle, _BombPrefabs);
        return circle;
    }
    /// <summary>
    /// A press shoots the held knife at speed 50, but only while the game is started and no shot is
    /// pending.
    /// </summary>
    void Update()
    {

        if (Input.GetMouseButtonDown(0) && !_isHaveKnife && _IsStart)
        {
            _isHaveKnife = true;
            if (HeathBar == 1)
            {
                _KnifeCurrent.Shot(50);
            }
            else
            {
                _KnifeCurrent.Shot(50);
            }
        }

    }
    IEnumerator _Test()
    {
        yield return new WaitForSeconds(.2f);
    }
    /// <summary>
    /// One-shot slow-motion throw: time scale drops to 0.2, the camera follows the knife, the knife
    /// plays its slow animation, and the whole map scales from one fifth to full size over 2
    /// seconds.
    /// </summary>
    public void ShotSlowWhenEndTween()
    {
        if (_AnimSlow)
        {
            _AnimSlow = false;
            Time.timeScale = .2f;

            _KnifeCurrent.Shot(50);
            _cameraFl._Target = _KnifeCurrent.transform;
            _KnifeCurrent._AnimSlow(Vector3.one * 10f, Vector3.one, new Vector3(10, 360, 0), Vector3.zero, new Vector3(0, 0, -2.19f), Vector3.zero, .75f);
            _tweenScaleAllMap.from = Vector3.one / 5;
            _tweenScaleAllMap.to = Vector3.one;
            _tweenScaleAllMap.duration = 2;
            _tweenScaleAllMap.ResetToBeginning();
            _tweenScaleAllMap.enabled = true;

            Coc.SetActive(false);
            StartCoroutine(_Test());
        }

    }


    /// <summary>
    /// Steps i by 0.02 / duration each frame, so the lerp takes about 50 × duration frames whatever
    /// the frame time; a duration of 2 gives 100 frames.
    /// </summary>
    IEnumerator LerpAtoB(float a, float b, float duration)
    {
        float i = 0.0f;
        float rate = 1.0f / duration;

        while (i < 1)
        {
            i += 0.02f * rate;

            Camera.main.orthographicSize = Mathf.Lerp(a, b, i);
            yield return null;
        }
    }

    /// <summary>
    /// Points the follow camera at the knife once; later calls are ignored until MoveCamBack.
    /// </summary>
    public void MoveCamTo(Transform knife)
    {
        if (!_isMovingCam)
        {
            _isMovingCam = true;
            _cameraFl._Target = knife;
        }
    }


    /// <summary>
    /// Releases the camera target and starts the boss-defeated sequence.
    /// </summary>
    public void MoveCamBack()
    {
        _cameraFl._Target = null;

        _isMovingCam = false;
        _BossDefeated();
    }

    IEnumerator _DeLayCamMove(Vector3 posi1, Vector3 posi2)
    {
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Advances the queue. The second circle's position is read before the wait because the new
    /// circle spawns relative to it (y - 100, z + 250), so AllCircles needs at least two entries
    /// here.
    /// </summary>
    IEnumerator _DelayNextTurn(float time)
    {
        var vectorBornCircle = AllCircles[1].transform.position;
        yield return new WaitForSeconds(time);
        layer++;

        _CountToSaveProgress = 0;
        _PointToSaveProgress = Random.Range(2, 7);

        if (layer > 13)
        {
            layer = 9;
        }

        // Each waiting circle moves into the slot of the one ahead (index i goes to child i - 1);
        // only the circle becoming the front gets SetEndTween.
        for (int i = 0; i < AllCircles.Count; i++)
        {
            if (i == 0) continue;

            Vector3 PosiEnd = _childTest.GetChild(i - 1).transform.position;


            if (_IsTapWhenStart && i == 1)
            {
                PosiEnd = _VectorSinhCircle1;
            }
            AllCircles[i].MoveTween(PosiEnd);
            if (i == 1)
            {
                AllCircles[i].SetEndTween();
            }

        }
        StartCoroutine(_DeLayCamMove(AllCircles[1].transform.position, _vectorOldCircle0));

        // The finished front circle leaves the queue, and the next one becomes the target and the
        // light's layer.
        AllCircles.Remove(AllCircles[0]);
        _CircleCurrent = AllCircles[0];
        _vectorOldCircle0 = _CircleCurrent.transform.position;
        _LightEffect.cullingMask = LayerMask.GetMask(LayerMask.LayerToName(_CircleCurrent.transform.GetChild(0).GetChild(0).gameObject.layer));

        if (!_IsBonus)
        {
            // SetStage advances _Stage and _Turn before the new circle is generated, so
            // InstantiateCircle sees the updated turn.
            SetStage();
        }

        if (!_IsBonus)
        {


            Circle nextCircle = InstantiateCircle(new Vector3(vectorBornCircle.x, vectorBornCircle.y - 100, vectorBornCircle.z + 250), _Turn);

            AllCircles.Add(nextCircle);
            // Reaching stage 3 with the showcase present grants the extra knife for later spawns.
            if (_Stage == 3)
            {
                if (_KnifeTangThemShowCurrent != null)
                {
                    _IsHaveKnifeTangThem = true;
                }
            }




            Mision._instance.SetCountMission(MissionType.PassStage, 1);
            Mision._instance.SetCountMission(MissionType.PassStageNoContinue, 1);

            Mision._instance.SetCountAchivement(Achivement.PassStage, 1);
        }
        // Normal mode shows "Stage N" on turns 1 to 4; on turn 5 it shows the boss name in red and
        // plays the boss intro. Challenges only plays the intro.
        switch (ModeGame)
        {
            case Mode.Normal:
                if (!_IsBonus)
                {
                    if (_Turn < 5)
                    {
                        _TxtStage.text = "Stage " + _Stage;
                        _TxtStage.color = Color.white;
                    }
                    else
                    {
                        _TxtStage.text = _CircleCurrent.NameBoss;
                        _TxtStage.color = Color.red;
                        EffectBossFight();
                    }
                }
                break;
            case Mode.Challenges:
                if (_Turn >= 5 && !_IsBonus)
                {
                    EffectBossFight();
                }
                break;
        }
        // The knife count resets to the new front circle's Health on both bars.
        HeathBar = _CircleCurrent.Health;
        SetHeathKnifeBar(HeathBar);
        SetHeathDFBar(HeathBar);

    }
    /// <summary>
    /// Stages that are multiples of 5 go to the boss-defeated flow, whose panel buttons later run
    /// _DelayNextTurn. At stage 2 with a showcase present, the showcase animation runs and delays
    /// the turn by 2 seconds; any other stage advances at once.
    /// </summary>
    public void NextTurn()
    {
        if (_Stage % 5 == 0)
        {
            _BossDefeated();
        }
        if (_Stage % 5 != 0)
        {
            if (_Stage == 2)
            {
                if (_KnifeTangThemShowCurrent != null)
                {
                    AnimShowConCa();
                }
                else
                {
                    StartCoroutine(_DelayNextTurn(0));
                }
            }
            else
            {
                StartCoroutine(_DelayNextTurn(0));
            }
        }

    }

    /// <summary>
    /// A score of 0 resets the total; any other value is added. The mission counter receives every
    /// call, including 0.
    /// </summary>
    public void SetScore(int score)
    {
        if (score == 0)
        {
            Score = 0;
        }

        Score += score;

        Mision._instance.SetCountMission(MissionType.PassHighScore, score);
        if (score != 0)
        {
            Mision._instance.SetCountAchivement(Achivement.HighScore, score);
        }

        _TxtScore.text = Score.ToString();
    }
    /// <summary>
    /// On _Turn 1 to 3 the dot at that index is marked done; from 4 on, dot 4 turns red. Then _Turn
    /// advances, and past 5 it wraps to 1 and the dots reset. Example: _Turn 5 tints dot 4, becomes
    /// 6 and wraps to 1. _AllDots needs at least five entries.
    /// </summary>
    private void SetStage()
    {
        _Stage++;

        switch (ModeGame)
        {
            case Mode.Normal:
                _TxtStage.text = "Stage " + _Stage;
                break;
            default:
                break;
        }


        if (_Turn < 4)
        {
            _AllDots[_Turn].GetComponent<UISprite>().spriteName = "DotDone";

            TweenScale tweenSpr = _AllDots[_Turn].GetComponent<TweenScale>();
            tweenSpr.ResetToBeginning();

            tweenSpr.enabled = true;
        }
        else
        {
            _AllDots[4].GetComponent<UISprite>().color = Color.red;

            TweenScale tweenSpr1 = _AllDots[4].GetComponent<TweenScale>();
            tweenSpr1.ResetToBeginning();

            tweenSpr1.enabled = true;
        }


        _Turn++;
        if (_Turn > 5)
        {
            _Turn = 1;
            // In Challenges, finishing a five-turn cycle raises the stored level and reports it to
            // the achievement.
            if (ModeGame == Mode.Challenges)
            {
                Func.instance.LevelCurrentModeChallenges++;
                _TxtStage.text = "Level " + Func.instance.LevelCurrentModeChallenges;

                Mision._instance.SetCountAchivement(Achivement.LevelUp, Func.instance.LevelCurrentModeChallenges);
            }

            foreach (var item in _AllDots)
            {
                if (_AllDots.IndexOf(item) != 0 && _AllDots.IndexOf(item) != 4)
                {
                    item.GetComponent<UISprite>().spriteName = "Dot";
                }
                else if (_AllDots.IndexOf(item) == 4)
                {
                    item.GetComponent<UISprite>().color = Color.white;
                }
                item.SetActive(true);
            }
            _TxtStage.color = Color.white;
        }
    }


    /// <summary>
    /// Puts every per-game value back to its start state. Each circle is reset through ResetCircle
    /// before the list is cleared, and the start tweens replay.
    /// </summary>
    public void ResetGame()
    {
        _IsHaveKnifeTangThem = false;
        _CheckIfClickContinue = false;

        _CountToSaveProgress = 0;
        _PointToSaveProgress = Random.Range(2, 7);

        _cameraFl.ResetCam();
        _Coc.transform.position = _TranChuyenCoc.position;
        SetScore(0);
        _Turn = 1;
        _Stage = 1;

        _IsBonus = false;
        _ComeToBoss = false;
        switch (ModeGame)
        {
            case Mode.Normal:
                _TxtStage.text = "Stage  " + _Stage;
                break;
            case Mode.Challenges:
                _TxtStage.text = "Level " + Func.instance.LevelCurrentModeChallenges;
                Mision._instance.SetCountMission(MissionType.PlayChallenges, 1);
                break;
            default:
                break;
        }
        ResetDot();

        _isInstantiateBonus = false;
        _IsContinue = true;
        layer = 9;
        foreach (var item in AllCircles)
        {
            item.ResetCircle();
        }
        _CircleCurrent = null;
        AllCircles.Clear();
        _DurationEasyTurn = 3;
        PlayTween(ALltweenWhenStart);
    }

    /// <summary>
    /// LeftHand == -1 selects one fixed position for both knife bars, any other value the other
    /// position.
    /// </summary>
    public void ClickHand()
    {

        if (Func.instance.LeftHand == -1)
        {
            _GridParent.transform.localPosition = new Vector2(51.00006f, -1073);
            _GridParentDF.transform.localPosition = new Vector2(51.00006f, -1073);

        }
        else
        {
            _GridParent.transform.localPosition = new Vector2(674, -718);
            _GridParentDF.transform.localPosition = new Vector2(674, -718);

        }

    }
    /// <summary>
    /// Dots other than 0 and 4 get the "Dot" sprite, dot 4 turns white again, and all dots are
    /// activated; dot 0 is not touched.
    /// </summary>
    private void ResetDot()
    {
        foreach (var item in _AllDots)
        {
            if (_AllDots.IndexOf(item) != 0 && _AllDots.IndexOf(item) != 4)
            {
                item.GetComponent<UISprite>().spriteName = "Dot";
            }
        }


        foreach (var item in _AllDots)
        {
            if (_AllDots.IndexOf(item) != 0 && _AllDots.IndexOf(item) != 4)
            {
                item.GetComponent<UISprite>().spriteName = "Dot";
            }
            else if (_AllDots.IndexOf(item) == 4)
            {
                item.GetComponent<UISprite>().color = Color.white;
            }
            item.SetActive(true);
        }
        _TxtStage.color = Color.white;
    }

    /// <summary>
    /// Swaps the held knife to the selected weapon and fills both icon lists if still empty. Every
    /// icon gets the given sprite, is sized by MakePixelPerfect, then scaled to 0.25.
    /// </summary>
    public void SetSpriteKnifeBar(string nameSprite)
    {
        _SetKnifePrefabsCurrent();
        if (_AllKnifeBar.Count == 0)
        {
            for (int i = 0; i < _GridParent.transform.childCount; i++)
            {
                UISprite child = _GridParent.transform.GetChild(i).GetComponent<UISprite>();
                if (child != null)
                {
                    _AllKnifeBar.Add(child);
                }
            }
            for (int i = 0; i < _GridParentDF.transform.childCount; i++)
            {
                UISprite childCon = _GridParentDF.transform.GetChild(i).GetComponent<UISprite>();
                if (childCon != null)
                {
                    _AllKnifeBarDF.Add(childCon);
                }
            }
        }

        foreach (var item in _AllKnifeBar)
        {

            item.spriteName = nameSprite;
            item.MakePixelPerfect();
            item.transform.localScale = new Vector3(.25f, .25f);
        }

        foreach (var item in _AllKnifeBarDF)
        {

            item.spriteName = nameSprite;
            item.MakePixelPerfect();
            item.transform.localScale = new Vector3(.25f, .25f);
        }


    }

    /// <summary>
    /// Hides all icons, then shows the last Heath of them counting back from the end. Example: 10
    /// icons and Heath 3 show indices 9, 8 and 7; Heath 0 shows none.
    /// </summary>
    private void SetHeathKnifeBar(int Heath)
    {
        foreach (var item in _AllKnifeBar)
        {
            item.gameObject.SetActive(false);
        }


        for (int i = _AllKnifeBar.Count - 1; i > _AllKnifeBar.Count - Heath - 1; i--)
        {
            _AllKnifeBar[i].gameObject.SetActive(true);
        }


    }

    /// <summary>
    /// Same layout as SetHeathKnifeBar applied to the second bar, with the main list's count as
    /// bounds.
    /// </summary>
    private void SetHeathDFBar(int heath)
    {

        foreach (var item in _AllKnifeBarDF)
        {
            item.gameObject.SetActive(false);
        }


        for (int i = _AllKnifeBar.Count - 1; i > _AllKnifeBar.Count - heath - 1; i--)
        {
            _AllKnifeBarDF[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Takes one knife away and updates only the main bar; the second bar keeps the count set when
    /// the circle became the front.
    /// </summary>
    public void SetHeathBar()
    {
        HeathBar--;
        SetHeathKnifeBar(HeathBar);
    }


    /// <summary>
    /// Reports the stage achievements, plays the sound and slides the banner knife in. After 1.2
    /// seconds the coroutine slides it out, and at 2.5 seconds the reward panel opens. Invoke looks
    /// the method up by name, so renaming _ActivePnlBossDF would break this without a compile
    /// error.
    /// </summary>
    private void _BossDefeated()
    {
        _ComeToBoss = false;

        Mision._instance.SetCountAchivement(Achivement.PassThreeStage, 1, _Stage);
        Mision._instance.SetCountAchivement(Achivement.PassThreeStageNoUseContinue, 1, _Stage, !_CheckIfClickContinue);

        if (Func.instance.Sound == 1)
        {
            _audioSource.PlayOneShot(_SoundBossDf);
        }

        _tweenPositionKnifeDefeated.gameObject.SetActive(true);
        _tweenPositionKnifeDefeated.from = new Vector3(-469, 1049);
        _tweenPositionKnifeDefeated.to = new Vector3(-73, 362);
        _tweenPositionKnifeDefeated.ResetToBeginning();
        _tweenPositionKnifeDefeated.enabled = true;

        _tweenLettersKnifeDefeated.gameObject.SetActive(true);
        _tweenLettersKnifeDefeated.ResetToBeginning();
        _tweenLettersKnifeDefeated.enabled = true;

        StartCoroutine(enableBossDefeated());
        Invoke("_ActivePnlBossDF", 2.5f);
    }

    IEnumerator enableBossDefeated()
    {
        yield return new WaitForSeconds(1.2f);
        _tweenLettersKnifeDefeated.gameObject.SetActive(false);
        _tweenPositionKnifeDefeated.to = new Vector3(544, -707);
        _tweenPositionKnifeDefeated.from = new Vector3(-73, 362);
        _tweenPositionKnifeDefeated.ResetToBeginning();
        _tweenPositionKnifeDefeated.enabled = true;
    }

    /// <summary>
    /// Marks the boss fight and plays the intro. The two side banners enter from x = 599 and x =
    /// -599, and their rotation and scale tweens are indexed in parallel with the position list, so
    /// those lists need at least as many entries. _UnEnable hides everything after 2.5 seconds.
    /// </summary>
    private void EffectBossFight()
    {
        _ComeToBoss = true;
        if (Func.instance.Sound == 1)
        {
            _audioSource.PlayOneShot(_SoundBossFi);
        }

        for (int i = 0; i < tweenPositionsTxt.Count; i++)
        {
            tweenPositionsTxt[i].gameObject.SetActive(true);
            tweenPositionsTxt[i].ResetToBeginning();
            tweenPositionsTxt[i].enabled = true;
        }
        for (int i = 0; i < LeftRighttweenPositions.Count; i++)
        {
            if (i == 0)
            {
                LeftRighttweenPositions[i].from = new Vector3(599, 310);
                LeftRighttweenPositions[i].to = new Vector3(-7.900097f, 93.9f);
            }
            else if (i == 1)
            {
                LeftRighttweenPositions[i].from = new Vector3(-599, 310);
                LeftRighttweenPositions[i].to = new Vector3(9, 82.00001f);
            }
            LeftRighttweenPositions[i].gameObject.SetActive(true);
            LeftRighttweenPositions[i].ResetToBeginning();
            LeftRighttweenRotation[i].ResetToBeginning();
            LeftRighttweenScale[i].ResetToBeginning();
            LeftRighttweenPositions[i].enabled = LeftRighttweenRotation[i].enabled = LeftRighttweenScale[i].enabled = true;
        }
        StartCoroutine(_UnEnable());
    }
    IEnumerator _UnEnable()
    {
        yield return new WaitForSeconds(2.5f);
        for (int i = 0; i < tweenPositionsTxt.Count; i++)
        {
            tweenPositionsTxt[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < LeftRighttweenPositions.Count; i++)
        {
            LeftRighttweenPositions[i].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// The first loss of a game hides the gameplay UI and starts the continue countdown; any later
    /// loss shows the end panel after 1.5 seconds.
    /// </summary>
    public void Lose()
    {
        if (_IsContinue)
        {
            _IsContinue = false;
            _PnlUiGamePlay.SetActive(false);
            _CoroTimeCoutDown = StartCoroutine(_TimeCountDown());
        }
        else
        {
            Invoke("ShowPnlEndGame", 1.5f);
        }
    }
    /// <summary>
    /// Saves progress, shows one random knife effect, and opens the continue panel after 2 seconds.
    /// The countdown then runs 13 seconds in 0.5-second steps. Times are multiples of 0.5, which
    /// floats hold exactly, so the == and % checks below are reliable.
    /// </summary>
    IEnumerator _TimeCountDown()
    {

        if (LormeTix.Bridge.BridgeController.instance != null)
        {
            LormeTix.Bridge.BridgeController.instance.UpdateGameProgress();
        }
        for (int i = 0; i < _TranParentKnifeEffecct.childCount; i++)
        {
            _TranParentKnifeEffecct.GetChild(i).gameObject.SetActive(false);
        }
        _TranParentKnifeEffecct.GetChild(Random.Range(0, _TranParentKnifeEffecct.childCount)).gameObject.SetActive(true);
        float time = 13;

        yield return new WaitForSeconds(2f);
        _PnlContinue.SetActive(true);
        _BtnNoThank.gameObject.SetActive(false);
        var angle = 30f;
        _KnifeContinue.transform.localEulerAngles = new Vector3(0, 0, angle);
        // Each step removes 1 / 26 of the ring, so the 26 steps of a 13-second countdown empty it.
        var per = 1 / (time * 2);
        _CircleCountDown.fillAmount = 1f;
        _TxtScoreNow.text = "[b]" + Score;
        PlayTween(_ListTweenWhenContinue);
        yield return new WaitForSeconds(.4f);
        while (time > 0)
        {
            yield return new WaitForSeconds(.5f);
            time -= .5f;
            // Whole even seconds (12, 10, …) pulse the warning effect and the knife effect.
            if (time % 2 == 0)
            {
                _EffectLoe.PlayForward();
                _EffectLoe.ResetToBeginning();
                _TranParentKnifeEffecct.GetComponent<TweenScale>().PlayForward();
                _TranParentKnifeEffecct.GetComponent<TweenScale>().ResetToBeginning();
            }

            // The "no thanks" button appears once 2 seconds of the countdown have passed.
            if (time == 11)
            {
                _BtnNoThank.gameObject.SetActive(true);
            }

            if (Func.instance.Sound == 1)
            {
                // Whole seconds play the tick sound, half seconds the tock sound.
                if (time % 1 == 0)
                {
                    _audioSource.PlayOneShot(_SoundTik);
                }
                else
                {
                    _audioSource.PlayOneShot(_SoundTok);
                }
            }

            _CircleCountDown.fillAmount -= per;
            // The knife turns with the ring: angle = 398 + 360 × fill, so half a ring gives 578
            // degrees.
            angle = 360 + (360 * _CircleCountDown.fillAmount) + 38;
            _KnifeContinue.transform.localEulerAngles = new Vector3(0, 0, angle);
        }
        ShowPnlEndGame();
    }

    /// <summary>
    /// Grants 50 coins and hides the button only if the ad bridge calls the reward listener.
    /// </summary>
    public void Cong50Coin()
    {
        MainMenu._instance._PlaySoundButton();
        var events = new UnityEvent();
        events.AddListener(() =>
        {
            MainMenu._instance.SetCoin(50);
            _BtnWatchVideoGet50c.SetActive(false);
        });

        LormeTix.Bridge.BridgeController.instance.ShowRewardedAd(events, null);
    }

    /// <summary>
    /// Closes a run: it updates and resets the per-run missions, opens the rate prompt every fifth
    /// end screen while Rate is -1, shows the end panel, sends stage and score to the main menu,
    /// stops input and saves player data.
    /// </summary>
    void ShowPnlEndGame()
    {
        ShopKnife._instance.SetKnifeShowEndGame();
        _PnlUiGamePlay.SetActive(false);
        Mision._instance.SetCountMission(MissionType.PlayEndGame, 1);
        Mision._instance.ResetIf1Turn(MissionType.HitFruitIn1Turn);
        Mision._instance.ResetIf1Turn(MissionType.PassStageNoContinue);
        Mision._instance.ResetIf1Turn(MissionType.PassHighScore);

        Mision._instance.SetCountAchivement(Achivement.PlayTurn, 1);
        Mision._instance.ResetIf1TurnAchivement(Achivement.HitFruitIn1Turn);

        _BtnWatchVideoGet50c.SetActive(true);

        _CountShowRate++;

        if (_CountShowRate >= 5)
        {
            if (Func.instance.Rate == -1)
            {
                _PnRateUs.SetActive(true);
                _PnlUiGamePlay.SetActive(false);
                _CountShowRate = 0;
            }
        }


        _PnlEndGame.SetActive(true);
        _PnlContinue.SetActive(false);
        PlayTween(_ListTweenWhenLose);
        MainMenu._instance.SetEndGame(_Stage, Score);
        MainMenu._instance.CheckIfEnoughMoneyToBuyKnife();
        _IsStart = false;

        if (LormeTix.Bridge.BridgeController.instance != null)
        {
            LormeTix.Bridge.BridgeController.instance.SavePlayerData();
        }
    }

    /// <summary>
    /// The countdown must be stopped first, or it would reach zero and call ShowPnlEndGame a second
    /// time.
    /// </summary>
    public void NoThank()
    {
        StopCoroutine(_CoroTimeCoutDown);
        ShowPnlEndGame();
        MainMenu._instance._PlaySoundButton();
    }

    /// <summary>
    /// The reward listener adds one knife, restores the gameplay UI, spawns a knife and marks the
    /// continue as used. The countdown is stopped only when ShowRewardedAd returns true; otherwise
    /// it keeps running toward the end panel.
    /// </summary>
    public void WacthVideoToContinue()
    {
        var events = new UnityEvent();
        events.AddListener(() =>
        {
            HeathBar++;
            SetHeathKnifeBar(HeathBar);
            _PnlContinue.SetActive(false);
            _PnlUiGamePlay.SetActive(true);
            InstantiateKnife();
            if (_KnifeCurrent == null)
            {
                InstantiateKnife();
            }

            Mision._instance.ResetIf1Turn(MissionType.PassStageNoContinue);

            _CheckIfClickContinue = true;
        });
        var videoAds = LormeTix.Bridge.BridgeController.instance.ShowRewardedAd(events, null);
        if (videoAds)
        {
            StopCoroutine(_CoroTimeCoutDown);
        }
        MainMenu._instance._PlaySoundButton();
    }

    /// <summary>
    /// Restarts rotation on every queued circle and lets the next press shoot.
    /// </summary>
    public void AfterClickContinue()
    {
        foreach (var item in AllCircles)
        {
            item.RotateAgain();
        }
        _isHaveKnife = false;
    }

    public void EffectBreakBonus(Vector3 posi)
    {
        StartCoroutine(_RecycleBonusEffect(posi));
    }
    /// <summary>
    /// Spawns the pooled break particle at the given position and returns it to the pool after 3
    /// seconds.
    /// </summary>
    IEnumerator _RecycleBonusEffect(Vector3 posi)
    {
        var item = _EffectBreakWoodWhenBonus.Spawn(ObjectPool._instance.transform, posi);
        item.Play();
        yield return new WaitForSeconds(3f);
        item.gameObject.Recycle();
    }

    /// <summary>
    /// Flashes the hit light for 0.2 seconds; HideLightEffect is found by name through Invoke.
    /// </summary>
    public void HitEffect()
    {
        _LightEffect.gameObject.SetActive(true);

        Invoke("HideLightEffect", 0.2f);

    }

    private void HideLightEffect()
    {
        _LightEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// In bonus mode the circle takes the whole hit with no knife attached, scores its Health, and
    /// leaves the queue. Otherwise the hit scores 1 and counts toward the progress save. Each hit
    /// restarts the combo window.
    /// </summary>
    public void TakeKnife(Knife knife, Vector3 pos, Circle circle)
    {
        int score = 0;
        if (_IsBonus)
        {
            score = circle.Health;
            circle.TakeKnife(null, pos, score);
            AllCircles.Remove(circle);
            _Coc.transform.position = _TranChuyenCoc.position;
        }
        else
        {
            score = 1;
            circle.TakeKnife(knife, pos, score);
            _CountToSaveProgress++;
            if (_CountToSaveProgress >= _PointToSaveProgress)
            {
                _CountToSaveProgress = -100;

                if (LormeTix.Bridge.BridgeController.instance != null)
                {
                    LormeTix.Bridge.BridgeController.instance.UpdateGameProgress();
                }
            }
        }

        SetScore(score);

        if (_CoroCombo != null) StopCoroutine(_CoroCombo);
        _CoroCombo = StartCoroutine(_TakeCombo());

    }

    /// <summary>
    /// Moves the held knife to the pool root, shoots it at speed 30 and returns it to the caller.
    /// </summary>
    public Knife ShotKnifeBonus()
    {
        _KnifeCurrent.transform.SetParent(ObjectPool._instance.transform);

        _KnifeCurrent.Shot(30);
        return _KnifeCurrent;
    }

    /// <summary>
    /// The base coins are granted at once and the label shows the multiplied bonus; with 6 coins
    /// and a multiplier of 3 it reads "+18".
    /// </summary>
    private void _ActivePnlBossDF()
    {
        _PnlBossDF.SetActive(true);
        PlayTween(_AllTweenBossDF);

        _CoinUCanGet = Random.Range(5, 9);
        _TxtCoinUGet.text = "You got " + _CoinUCanGet;
        MainMenu._instance.SetCoin(_CoinUCanGet);

        _XCoin = Random.Range(2, 5);
        _TxtXCoin.text = "+" + _XCoin * _CoinUCanGet;
        BtnXCoin.SetActive(true);

    }

    /// <summary>
    /// On reward, the multiplied amount is added on top of the base already granted (6 + 18 = 24 in
    /// the example), and the queue advances.
    /// </summary>
    public void XCoinWatchVideo()
    {
        var events = new UnityEvent();
        events.AddListener(() =>
        {
            BtnXCoin.SetActive(false);
            MainMenu._instance.SetCoin(_CoinUCanGet * _XCoin);
            _TxtCoinUGet.text = "You got " + _CoinUCanGet * _XCoin;
            _PnlBossDF.SetActive(false);

            StartCoroutine(_DelayNextTurn(0f));
            _isInstantiateBonus = false;
        });
        LormeTix.Bridge.BridgeController.instance.ShowRewardedAd(events, null);
    }

    /// <summary>
    /// Closes the reward panel and advances the queue without a bonus.
    /// </summary>
    public void ContinueBossDF()
    {
        _PnlBossDF.SetActive(false);

        StartCoroutine(_DelayNextTurn(0f));
        _isInstantiateBonus = false;
    }

    /// <summary>
    /// Plays one random clip from _SoundKhen when sound is on.
    /// </summary>
    public void PlaySoundKhen()
    {
        if (Func.instance.Sound == 1)
        {
            _audioSource2.PlayOneShot(_SoundKhen[Random.Range(0, _SoundKhen.Count)]);
        }
    }
    /// <summary>
    /// Plays one random clip from _SoundChe when sound is on.
    /// </summary>
    public void PlaySoundChe()
    {
        if (Func.instance.Sound == 1)
        {
            _audioSource2.PlayOneShot(_SoundChe[Random.Range(0, _SoundChe.Count)]);
        }

    }

    /// <summary>
    /// Each hit stops the previous run, so the count resets only after 2 seconds without a hit.
    /// Hits 1 to 3 raise the count to 3, and the fourth hit in a row starts a combo and resets the
    /// count; while a combo runs the count does not advance.
    /// </summary>
    IEnumerator _TakeCombo()
    {
        if (!_IsCombo)
        {
            if (_CountCombo < 3)
            {
                _CountCombo++;
            }
            else if (_CountCombo >= 3)
            {
                _CountCombo = 0;
                _IsCombo = true;
                StartCoroutine(OffCombo());
            }
        }
        yield return new WaitForSeconds(2f);

        _CountCombo = 0;
    }

    /// <summary>
    /// Ends the combo after 5 seconds and stops the held knife's combo animation.
    /// </summary>
    IEnumerator OffCombo()
    {
        yield return new WaitForSeconds(5f);
        _KnifeCurrent.UnActiveAnim();
        _IsCombo = false;
    }


    /// <summary>
    /// Hides the prompt and asks the bridge to open rating; its callback sets Rate to 1, which
    /// stops later prompts.
    /// </summary>
    public void RateUs()
    {
        _PnRateUs.SetActive(false);
        var events = new UnityEvent();
        events.AddListener(() =>
        {
            Func.instance.Rate = 1;
        });
        LormeTix.Bridge.BridgeController.instance.RateGame(events);

        PlayTween(uITweeners);
    }

    /// <summary>
    /// Sets Rate to 1, so the prompt no longer opens.
    /// </summary>
    public void NoThanks()
    {
        Func.instance.Rate = 1;
        _PnRateUs.SetActive(false);
    }

    /// <summary>
    /// Closes the prompt and restarts the count, so it returns after five more end screens.
    /// </summary>
    public void Later()
    {
        _PnRateUs.SetActive(false);
        _CountShowRate = 0;
    }

    /// <summary>
    /// Null entries are skipped; every other object is activated, and each of its tweeners restarts
    /// from the beginning and plays forward.
    /// </summary>
    private void PlayTween(List<GameObject> ListTween)
    {
        foreach (var uITween in ListTween)
        {
            if (uITween == null)
            {
                continue;
            }
            uITween.SetActive(true);
            UITweener[] tweenAnims = uITween.GetComponents<UITweener>();
            for (int i = 0; i < tweenAnims.Length; i++)
            {
                tweenAnims[i].ResetToBeginning();
                tweenAnims[i].PlayForward();
            }
        }
    }

    /// <summary>
    /// Detaches the showcase from its circle, flies it 2.04 up and 11.85 toward the camera over 1
    /// second while it spins, and hides it after 2 seconds. The turn advances after the same 2
    /// seconds.
    /// </summary>
    void AnimShowConCa()
    {
        _KnifeTangThemShowCurrent.transform.SetParent(ObjectPool._instance.transform);

        TweenPosition tweenPosition = _KnifeTangThemShowCurrent.GetComponent<TweenPosition>();
        tweenPosition.from = _KnifeTangThemShowCurrent.transform.position;
        tweenPosition.to = new Vector3(_KnifeTangThemShowCurrent.transform.position.x, _KnifeTangThemShowCurrent.transform.position.y + 2.04f, _KnifeTangThemShowCurrent.transform.position.z - 11.85f);
        tweenPosition.duration = 1;
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();

        _KnifeTangThemShowCurrent.GetComponent<TweenRotation>().ResetToBeginning();
        _KnifeTangThemShowCurrent.GetComponent<TweenRotation>().enabled = true;

        StartCoroutine(_DelayNextTurn(2f));
        StartCoroutine(HideConca());
    }

    IEnumerator HideConca()
    {
        yield return new WaitForSeconds(2f);
        _KnifeTangThemShowCurrent.SetActive(false);
    }

    /// <summary>
    /// Works only after the continue offer has been used: every queued circle takes a knifeless hit
    /// equal to its Health, and the queue is emptied.
    /// </summary>
    public void BreakAllCircle()
    {
        if (_IsContinue)
        {
            return;
        }
        foreach (var item in AllCircles)
        {
            if (item != null)
            {
                item.TakeKnife(null, Vector3.zero, item.Health, true);
            }
        }
        AllCircles.Clear();
    }
    /// <summary>
    /// Serialized rotation preset with defaults of a 360-degree turn, a 5-second duration and a
    /// looping style.
    /// </summary>
    [System.Serializable]
    public class CircleDataRotation
    {
        public AnimationCurve _animationCurve;
        public float AngleTo = 360;
        public float Duration = 5;
        public UITweener.Style Style = UITweener.Style.Loop;
    }


}
