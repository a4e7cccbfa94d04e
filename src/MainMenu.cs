/*
 * Drives the main menu of a knife-throwing game: it toggles panels (settings, shops, mission,
 * daily bonus, VIP, end game) and hands control to GamePlayCTl when a mode starts. Persistent
 * values such as coins, bests, flags and counters live on Func.instance, and this class reads and
 * writes them directly. Ads, purchases, rating and social links go through
 * LormeTix.Bridge.BridgeController with UnityEvent callbacks that update Func flags once the
 * bridge reports success. A timed free-coin gift keeps its remaining seconds in PlayerPrefs and
 * runs as a coroutine whose handle also works as a lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using LormeTix.Bridge;
using UnityEngine.Advertisements;
using Facebook.Unity;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Static handle to the menu, assigned in Start rather than Awake, so it stays null until the
    /// first frame of this object.
    /// </summary>
    public static MainMenu _instance;
    public Test _test;
    public Transform Parent;
    //Shop knife
    [SerializeField] List<TweenScale> _BtnShopKnife;
    [SerializeField] UISprite _SpriteBtnBuyCoins;
    //Gift
    [Header("Gift")]
    [SerializeField] GameObject _PnlGift;
    [SerializeField] UILabel _TxtTimeGiftCountDown, _TxtTimeGiftCountDown2;
    [SerializeField] UILabel _TxtGiftCoin;
    [SerializeField] ParticleSystem _EffectGetCoin;
    /// <summary>
    /// Non-null while a gift countdown is running; GetGift refuses to pay out until the countdown
    /// sets it back to null.
    /// </summary>
    Coroutine _CoroGetGift;
    //setting
    [Space(30)]
    [Header("Setting")]
    [SerializeField] GameObject _PnlSetting;
    [SerializeField] List<GameObject> _TweenInSetting;
    [Space(30)]
    [Header("Game")]//GamePlay
    [SerializeField] GamePlayCTl _GamePlayCTl;
    [SerializeField] ParticleSystem _EfffectUnderTextKnifeHit;
    [SerializeField] GameObject _PnlGamePlay;
    [SerializeField] GameObject _PnlUIGamePlay;
    [SerializeField] GameObject _PnlUIMainMenu;
    [SerializeField] GameObject _PnlEndGame;
    [SerializeField] UILabel _TxtStageEndGame;
    [SerializeField] UILabel _TxtScoreEndGame;//EndGame
    [SerializeField] UILabel _TxtBestStage,
                             _TxtBestScore,
                             _TxtBestLevel,
                             _TxtBestScoreChallennges;
    [SerializeField] GameObject BGGamePlay;
    [SerializeField] List<GameObject> AllBGGamePlay;
    [SerializeField] GameObject _PnlKnifeShow;
    /// <summary>
    /// False until the first ChangeBGGame call, which always picks background 0; later calls choose
    /// at random.
    /// </summary>
    bool ChangeBGFirstTime;
    [SerializeField] GameObject _HighScore, _NotHighScore;
    //ShopKnife
    [Space(30)]
    [Header("ShopKnife")]
    [SerializeField] GameObject _PnlShopKnife;
    [SerializeField] List<GameObject> _AllTweenShop;
    //ShopBG
    [Space(30)]
    [Header("ShopBG")]
    [SerializeField] GameObject _PnlShopBG;
    //Coin
    [Space(30)]
    [Header("Coin")]
    [SerializeField] List<UILabel> _AllCoin;
    //OtherConnect Web
    [Space(30)]
    [Header("Out Connect")]
    [SerializeField] GameObject _BtnRemoveAds1;
    [Space(30)]
    [Header("Out Connect")]
    [SerializeField] GameObject _BtnRemoveAds11;
    [SerializeField] GameObject _BtnRemoveAds2, _BtnBecomeVip, _BtnFb, _BtnIg, _PnlVip;
    //Sound
    [SerializeField] AudioSource _audioSource;
    [SerializeField] AudioClip _SoundButton;
    //Daily Bonus

    [Space(30)]
    [Header("Daily Bonus")]
    [SerializeField] List<GameObject> _AllTweenDailyBouns;
    [SerializeField] GameObject _PnlDailyBonus;
    [SerializeField] GameObject _EffectShowTextGame;
    [SerializeField] List<GameObject> _AllCoinDaily;
    [SerializeField] Transform _ParrentChildCoin;

    //Mission
    [Space(30)]
    [Header("Mission")]
    [SerializeField] GameObject _PnlMission;
    [SerializeField] List<GameObject> _ListTweenMission;

    //ShopCoin
    [Space(30)]
    [Header("ShopCoin")]
    [SerializeField] GameObject _PnlShopCoin;
    [SerializeField] List<GameObject> _ListShopCoin;

    //Effect
    float[] _Time = { 5.0f, 10.0f, 15.0f, 30.0f };
    /// <summary>
    /// Every 3 to 5 seconds, instantiates the _test prefab under Parent and assigns a random
    /// position with a z of -10.
    /// </summary>
    IEnumerator _SpawnTest()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(3.0f, 5.0f));
            Instantiate(_test, Parent);
            Vector3 _vector3 = new Vector3(UnityEngine.Random.Range(248.0f, 864.0f), UnityEngine.Random.Range(1154.0f, 1454.0f), -10f);
            _test.transform.position = _vector3;
        }
    }

    public void CheckIfEnoughMoneyToBuyKnife()
    {
        // At 250 coins or more, the shop-knife button scale tweens are enabled; below that they
        // are disabled.
        if (Func.instance.Coin >= 250)
        {
            foreach (TweenScale _scale in _BtnShopKnife)
            {
                _scale.enabled = true;
            }
        }
        else
        {
            foreach (TweenScale _scale in _BtnShopKnife)
            {
                _scale.enabled = false;
            }
        }
    }

    void Start()
    {
        CheckShowFbOrIg();
        // Adding 0 changes no balance and only writes the current coin count into every coin
        // label.
        SetCoin(0);
        _instance = this;
        // The countdown resumes from the stored TimeGift, so time left in an earlier session
        // carries over. Time that passes while the game is closed is not subtracted, because
        // TimeGift only decreases inside the running coroutine.
        _CoroGetGift = StartCoroutine(_GiftTimeCoutDown(TimeGift));
        // When TimeGift is 0, the coroutine finishes inside StartCoroutine and sets _CoroGetGift
        // to null, but the assignment on the line above then stores the returned handle. This line
        // clears it again so the gift can be claimed.
        if (TimeGift <= 0) _CoroGetGift = null;

        _TxtBestStage.text = "Stage:" + Func.instance.StageBest;
        _TxtBestScore.text = "Best:" + Func.instance.ScoreBest;
        _TxtBestScoreChallennges.text = "Score:" + Func.instance.ScoreBestChallenges;
        _TxtBestLevel.text = "Level:" + Func.instance.LevelCurrentModeChallenges;
        CheckIfEnoughMoneyToBuyKnife();
        ShowDailyBonus();

        if (Func.instance.RemoveAds1 == 1)
        {
            _BtnRemoveAds1.SetActive(false);
            _BtnRemoveAds11.SetActive(false);
        }
        if (Func.instance.RemoveAds2 == 1)
        {
            _BtnRemoveAds2.SetActive(false);
        }

        HidePnlVip();
        if (LormeTix.Bridge.BridgeController.instance != null)
        {
            LormeTix.Bridge.BridgeController.instance.ShowBannerAd();
        }
        CheckIfEnoughMoneyToBuyKnife();
    }

    public void GetGift()
    {
        // Ignores the tap while a countdown is still running.
        if (_CoroGetGift != null) return;
        Func.instance.CountGetGift++;
        // Capped at 4 so the index into _Time stays within its four entries.
        if (Func.instance.CountGetGift > 4) Func.instance.CountGetGift = 4;
        StartCoroutine(ShowPnlGift());
        // The integer overload excludes its upper bound, so the gift is 35 to 49 coins.
        int coin = UnityEngine.Random.Range(35, 50);
        SetCoin(coin);
        _TxtGiftCoin.text = "+" + coin;
        if (Func.instance.Sound == 1)
        {
            _PnlGift.GetComponent<AudioSource>().Play();
        }
        // The wait grows with each claim: counts 1 to 4 map to _Time entries of 5, 10, 15 and 30
        // minutes. For example, the first claim raises CountGetGift from 0 to 1 and starts a
        // countdown of 5 × 60 = 300 seconds.
        _CoroGetGift = StartCoroutine(_GiftTimeCoutDown(_Time[Func.instance.CountGetGift - 1] * 60));
        _PlaySoundButton();
    }

    IEnumerator _GiftTimeCoutDown(float time)
    {
        // Both labels' colour tweens are reset and switched off for the countdown, then switched
        // back on when the gift reaches Ready.
        TweenColor _colorminute = _TxtTimeGiftCountDown2.GetComponent<TweenColor>();
        _colorminute.ResetToBeginning();
        _colorminute.enabled = false;

        TweenColor _colorsecond = _TxtTimeGiftCountDown.GetComponent<TweenColor>();
        _colorsecond.ResetToBeginning();
        _colorsecond.enabled = false;

        // Splits seconds into two-digit minutes and seconds; 300 seconds shows as "05:00", and 61
        // as "01:01".
        int minute = (int)(time / 60);
        int second = (int)(time % 60);
        _TxtTimeGiftCountDown.text = _TxtTimeGiftCountDown2.text = minute.ToString("0#") + ":" + second.ToString("0#");
        while (time > 0)
        {
            yield return new WaitForSeconds(1);
            time--;
            minute = (int)(time / 60);
            second = (int)(time % 60);
            _TxtTimeGiftCountDown.text = _TxtTimeGiftCountDown2.text = minute.ToString("0#") + ":" + second.ToString("0#");
            // Saved every tick so the remaining time survives a restart. The last tick saves 0,
            // which lets Start see the gift as ready.
            TimeGift = time;
        }
        _TxtTimeGiftCountDown.text = _TxtTimeGiftCountDown2.text = "Ready";

        _colorminute.enabled = true;
        _colorsecond.enabled = true;

        // Clearing the handle is what unlocks GetGift.
        _CoroGetGift = null;
    }

    IEnumerator ShowPnlGift()
    {
        _PnlGift.SetActive(true);
        _EffectGetCoin.Play();
        // The gift panel hides itself after 2.5 seconds, whether or not the countdown has ended.
        yield return new WaitForSeconds(2.5f);
        _PnlGift.SetActive(false);
    }

    float TimeGift
    {
        get
        {
            // Stored in PlayerPrefs under "TimeGift"; a missing key reads as 0, which means the
            // gift is ready.
            return PlayerPrefs.GetFloat("TimeGift", 0);
        }
        set
        {
            PlayerPrefs.SetFloat("TimeGift", value);
        }
    }

    //SETTING
    public void Setting()
    {
        // Toggles settings. The knife-hit effect and the main menu UI are shown only while the
        // panel is closed, and opening it also replays the panel's tweens and asks the bridge to
        // update game progress.
        if (_PnlSetting.activeInHierarchy)
        {
            _PnlSetting.SetActive(false);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(true);

        }
        else
        {
            _PnlSetting.SetActive(true);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(false);
            PlayTween(_TweenInSetting);
            if (LormeTix.Bridge.BridgeController.instance != null)
            {
                LormeTix.Bridge.BridgeController.instance.UpdateGameProgress();
            }
        }
        // Reads the panel state after the toggle, so the menu UI always takes the opposite of the
        // panel's new visibility.
        _PnlUIMainMenu.SetActive(!_PnlSetting.activeInHierarchy);
        _PlaySoundButton();
    }
    //
    void PlayTween(List<GameObject> ListTween)
    {
        // Activates each object, then resets and plays every UITweener on it, so an opening
        // animation restarts from the beginning each time the panel opens.
        foreach (GameObject item in ListTween)
        {
            item.SetActive(true);
            UITweener[] _arrayTween = item.GetComponents<UITweener>();
            for (int i = 0; i < _arrayTween.Length; i++)
            {
                _arrayTween[i].ResetToBeginning();
                _arrayTween[i].PlayForward();
            }
        }
    }

    public void PlayGame()
    {
        // Forces Normal mode, then asks GamePlayCTl to wait for a tap. An interstitial ad is
        // requested only when a bridge instance exists.
        _GamePlayCTl.ModeGame = GamePlayCTl.Mode.Normal;
        _PnlGamePlay.SetActive(true);
        _PnlUIGamePlay.SetActive(true);
        _PnlUIMainMenu.SetActive(false);
        _PnlEndGame.SetActive(false);
        _GamePlayCTl.StartGameWhenTap(false);
        _PlaySoundButton();
        BGGamePlay.SetActive(true);
        if (LormeTix.Bridge.BridgeController.instance != null)
        {
            LormeTix.Bridge.BridgeController.instance.ShowIntersitialAd(null);
        }
        _PnlKnifeShow.SetActive(false);
    }


    public void ChangeBGGame()
    {
        // All backgrounds are hidden first so exactly one stays active. An empty AllBGGamePlay
        // list throws on index 0.
        foreach (GameObject _BG in AllBGGamePlay)
        {
            _BG.SetActive(false);
        }
        if (ChangeBGFirstTime == false)
        {
            AllBGGamePlay[0].SetActive(true);
            ChangeBGFirstTime = true;
        }
        else
        {
            // The integer Random.Range excludes the count, so any valid index can be picked,
            // including the previous one.
            AllBGGamePlay[UnityEngine.Random.Range(0, AllBGGamePlay.Count)].SetActive(true);
        }
    }
    public void ReplayGame()
    {
        // Keeps the current ModeGame, so a replay stays in the mode that just ended, then calls
        // StartGame before waiting for a tap.
        _PnlGamePlay.SetActive(true);
        _PnlUIGamePlay.SetActive(true);
        _PnlUIMainMenu.SetActive(false);
        _PnlEndGame.SetActive(false);
        _GamePlayCTl.StartGame();
        _GamePlayCTl.StartGameWhenTap(false);
        _PlaySoundButton();
        BGGamePlay.SetActive(true);
        if (LormeTix.Bridge.BridgeController.instance != null)
        {
            LormeTix.Bridge.BridgeController.instance.ShowIntersitialAd(null);
        }

    }

    public void PlayGameChallenges()
    {
        // Switches to Challenges mode and starts the game. It also calls the bridge for an
        // interstitial ad and a player-data save.
        _GamePlayCTl.ModeGame = GamePlayCTl.Mode.Challenges;
        _PnlGamePlay.SetActive(true);
        _PnlUIGamePlay.SetActive(true);
        _PnlUIMainMenu.SetActive(false);
        _PnlEndGame.SetActive(false);
        _GamePlayCTl.StartGame();
        _GamePlayCTl.StartGameWhenTap(false);
        _PlaySoundButton();
        BGGamePlay.SetActive(true);

        LormeTix.Bridge.BridgeController.instance.ShowIntersitialAd(null);

        LormeTix.Bridge.BridgeController.instance.SavePlayerData();
        _PnlKnifeShow.SetActive(false);
    }

    public void BackHome()
    {
        // Returns to the menu and resets ModeGame to Normal, so the next Play starts in Normal
        // mode unless a Challenges button is used.
        _PnlEndGame.SetActive(false);
        _PnlUIGamePlay.SetActive(false);
        _PnlUIMainMenu.SetActive(true);
        _PlaySoundButton();
        BGGamePlay.SetActive(false);
        _EfffectUnderTextKnifeHit.gameObject.SetActive(true);
        _PnlKnifeShow.SetActive(true);
        _GamePlayCTl.ModeGame = GamePlayCTl.Mode.Normal;
        _GamePlayCTl.StartGame();
    }
    public void SetEndGame(int stage, int score)
    {
        // Normal mode records best stage and best score separately. The high-score badge replaces
        // the plain one only when the score beats ScoreBest, and an equal score does not count.
        if (_GamePlayCTl.ModeGame == GamePlayCTl.Mode.Normal) //Check Mode
        {
            _NotHighScore.SetActive(true);
            _HighScore.SetActive(false);
            _TxtStageEndGame.text = "Stage " + stage;
            if (stage > Func.instance.StageBest)
            {
                Func.instance.StageBest = stage;
                _TxtBestStage.text = "Stage:" + stage;
            }
            if (score > Func.instance.ScoreBest)
            {
                Func.instance.ScoreBest = score;
                _TxtBestScore.text = "Best:" + score;
                _NotHighScore.SetActive(false);
                _HighScore.SetActive(true);
                TweenScale TweenHighScore = _HighScore.GetComponent<TweenScale>();
                if(TweenHighScore != null)
                {
                    TweenHighScore.PlayForward();
                    TweenHighScore.ResetToBeginning();
                }
                
            }
        }
        else if (_GamePlayCTl.ModeGame == GamePlayCTl.Mode.Challenges)
        {
            _NotHighScore.SetActive(true);
            _HighScore.SetActive(false);
            // Challenges mode shows the level from Func.instance instead of the stage argument,
            // and only the challenge score is compared with its best.
            _TxtStageEndGame.text = "Level " + Func.instance.LevelCurrentModeChallenges;
            _TxtBestLevel.text = "Level:" + Func.instance.LevelCurrentModeChallenges;
            if (score > Func.instance.ScoreBestChallenges)
            {
                Func.instance.ScoreBestChallenges = score;
                _TxtBestScoreChallennges.text = "Score:" + score;
                _NotHighScore.SetActive(false);
                _HighScore.SetActive(true);
            }
        }
        _TxtScoreEndGame.text = score.ToString();
    }


    public void ShowShopKnife()
    {
        _PlaySoundButton();
        // Toggles the knife shop. Opening it first asks the bridge to save player data, then
        // replays the shop tweens. The main menu UI and the knife display are hidden while the
        // shop is open.
        if (_PnlShopKnife.activeInHierarchy)
        {
            _PnlShopKnife.SetActive(false);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(true);

        }
        else
        {
            if (LormeTix.Bridge.BridgeController.instance != null)
            {
                LormeTix.Bridge.BridgeController.instance.SavePlayerData();
            }
            _PnlShopKnife.SetActive(true);
            PlayTween(_AllTweenShop);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(false);
        }
        _PnlUIMainMenu.SetActive(!_PnlShopKnife.activeInHierarchy);
        _PnlKnifeShow.SetActive(!_PnlShopKnife.activeInHierarchy);
    }

    //ShopBG
    public void ShowShopBG()
    {
        // Same toggle pattern as the knife shop, without tweens and without hiding the knife
        // display.
        _PlaySoundButton();
        if (_PnlShopBG.activeInHierarchy)
        {
            _PnlShopBG.SetActive(false);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(true);

        }
        else
        {
            if (LormeTix.Bridge.BridgeController.instance != null)
            {
                LormeTix.Bridge.BridgeController.instance.SavePlayerData();
            }
            _PnlShopBG.SetActive(true);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(false);
        }
        _PnlUIMainMenu.SetActive(!_PnlShopBG.activeInHierarchy);
    }
    //ShopBG

    //Set Coin
    public void SetCoin(int coin)
    {
        // Adds the amount to the stored balance, which may be negative for a purchase, then
        // refreshes every coin label with the new total.
        Func.instance.Coin += coin;
        foreach (UILabel _Txt in _AllCoin)
        {
            _Txt.text = Func.instance.Coin.ToString();
        }
    }

    //Out game
    public void HidePnlVip()
    {
        // The become-VIP button is hidden only when IsVip equals 1.
        _BtnBecomeVip.SetActive(Func.instance.IsVip != 1);
    }
    public void RemoveAds1()
    {
        _PlaySoundButton();
        // The listener runs only when the bridge invokes it after a purchase. It hides both first
        // remove-ads buttons and stores the flag that Start checks on later launches; the result
        // string is ignored.
        UnityStringEvent _buyProductComplete = new UnityStringEvent();
        _buyProductComplete.AddListener(result =>
        {
            _BtnRemoveAds1.SetActive(false);
            _BtnRemoveAds11.SetActive(false);
            Func.instance.RemoveAds1 = 1;
        });

        LormeTix.Bridge.BridgeController.instance.PurchaseProduct("remove_ads_199", _buyProductComplete);
    }
    public void RemoveAds2()
    {
        _PlaySoundButton();
        // Same as RemoveAds1 but for the second product, hiding only _BtnRemoveAds2.
        UnityStringEvent _buyProductComplete = new UnityStringEvent();
        _buyProductComplete.AddListener(result =>
        {
            _BtnRemoveAds2.SetActive(false);
            Func.instance.RemoveAds2 = 1;
        });

        LormeTix.Bridge.BridgeController.instance.PurchaseProduct("remove_ads_299", _buyProductComplete);
    }
    public void Rate()
    {
        _PlaySoundButton();
        UnityEngine.Events.UnityEvent _RateAction = new UnityEngine.Events.UnityEvent();
        // Rate is set to 1 only when the bridge calls this action back.
        _RateAction.AddListener(delegate
        {
            Func.instance.Rate = 1;
        });
        LormeTix.Bridge.BridgeController.instance.RateGame(_RateAction);
    }
    public void TopUp()
    {
        // Only plays the button sound.
        _PlaySoundButton();
    }
    public void Cong50Coin()
    {
        _PlaySoundButton();
        UnityEngine.Events.UnityEvent rewardAction = new UnityEngine.Events.UnityEvent();
        // The 50 coins are added only if the bridge invokes the reward action; no action is passed
        // for the other case.
        rewardAction.AddListener(delegate
        {
            SetCoin(50);
        });
        LormeTix.Bridge.BridgeController.instance.ShowRewardedAd(rewardAction, null);
    }
    void CheckShowFbOrIg()
    {
        // A flag of 1 means the link was already used: child 0 is hidden and child 1 is shown,
        // matching what Fb and IG do when they first pay out.
        if (Func.instance.Fb == 1)
        {
            _BtnFb.transform.GetChild(0).gameObject.SetActive(false);
            _BtnFb.transform.GetChild(1).gameObject.SetActive(true);
        }
        if (Func.instance.IG == 1)
        {
            _BtnIg.transform.GetChild(0).gameObject.SetActive(false);
            _BtnIg.transform.GetChild(1).gameObject.SetActive(true);
        }

    }


    public void Fb()
    {
        UnityEngine.Events.UnityEvent _Action = new UnityEngine.Events.UnityEvent();
        // Pays 50 coins only while Fb is -1 and then sets it to 1, so repeat callbacks give
        // nothing.
        _Action.AddListener(delegate
        {
            if (Func.instance.Fb == -1)
            {
                SetCoin(50);
                Func.instance.Fb = 1;
                _BtnFb.transform.GetChild(0).gameObject.SetActive(false);
                _BtnFb.transform.GetChild(1).gameObject.SetActive(true);
            }

        });
        LormeTix.Bridge.BridgeController.instance.ShowFacebook(_Action);
        _PlaySoundButton();
    }
    public void IG()
    {
        UnityEngine.Events.UnityEvent _Action = new UnityEngine.Events.UnityEvent();
        // Same one-time 50-coin reward as Fb, keyed on the IG flag.
        _Action.AddListener(delegate
        {
            if (Func.instance.IG == -1)
            {
                SetCoin(50);
                Func.instance.IG = 1;
                _BtnIg.transform.GetChild(0).gameObject.SetActive(false);
                _BtnIg.transform.GetChild(1).gameObject.SetActive(true);
            }

        });
        LormeTix.Bridge.BridgeController.instance.ShowInstagram(_Action);
        _PlaySoundButton();
    }
    public void Termofservices()
    {
        // Opens the terms page in the system browser.
        Application.OpenURL("http://publisher.example/terms-of-service/");
        _PlaySoundButton();
    }
    public void Policy()
    {
        // Opens the privacy policy page in the system browser.
        Application.OpenURL("http://publisher.example/privacy-policy/");
        _PlaySoundButton();
    }
    public void ShowPnlVip()
    {
        // Slides the VIP panel up from y = -1454 to 0 and hides the main menu UI while it shows.
        _PnlVip.SetActive(true);
        TweenPosition _Tween = _PnlVip.GetComponent<TweenPosition>();
        _Tween.from = new Vector3(0, -1454);
        _Tween.to = new Vector3(0, 0);
        _Tween.ResetToBeginning();
        _Tween.enabled = true;
        _PlaySoundButton();
        _EfffectUnderTextKnifeHit.gameObject.SetActive(false);
        _PnlUIMainMenu.SetActive(false);

    }
    public void UnShowPnlVip()
    {
        // Swaps the tween ends so the panel slides back down to y = -1454. The panel itself stays
        // active after sliding out.
        TweenPosition _Tween = _PnlVip.GetComponent<TweenPosition>();
        _Tween.to = new Vector3(0, -1454);
        _Tween.from = new Vector3(0, 0);
        _Tween.ResetToBeginning();
        _Tween.enabled = true;
        _PlaySoundButton();
        _EfffectUnderTextKnifeHit.gameObject.SetActive(true);
        _PnlUIMainMenu.SetActive(true);
    }
    //SoundButton
    public void _PlaySoundButton()
    {
        // A Sound value of -1 mutes button clicks; GetGift instead plays its own clip only when
        // Sound equals 1.
        if (Func.instance.Sound == -1) return;
        _audioSource.PlayOneShot(_SoundButton);
    }
    //Daily Bonus
    IEnumerator _Delay()
    {
        // Runs half a second after ShowDailyBonus, by which time CountDaily may already be
        // incremented. Going from 0 to 1 spawns (1 + 1) × 10 = 20 coins, and a wrap back to 0
        // spawns 10.
        yield return new WaitForSeconds(0.5f);
        PlayTween(_AllTweenDailyBouns);
        StartCoroutine(InstantiateCoinDailyBonus((Func.instance.CountDaily + 1) * 10));
    }
    void ShowDailyBonus()
    {
        // The coin rain starts here whether or not the bonus panel is shown below.
        StartCoroutine(_Delay());
        // Whole days since DateTime.MinValue for the local date, so the bonus can trigger at most
        // once per calendar day.
        int today = (DateTime.Today - DateTime.MinValue).Days;
        if (Func.instance.CountDaily <= 4 && Func.instance.DayLast != today)
        {
            _PnlDailyBonus.SetActive(true);
            Func.instance.DayLast = today;
            Func.instance.CountDaily++;
            _EffectShowTextGame.SetActive(false);
            // After the fifth day the counter wraps to 0 and DailyID is cleared and left with the
            // single entry 99. The list is assigned back through the property so Func.instance
            // receives the change.
            if (Func.instance.CountDaily > 4)
            {
                Func.instance.CountDaily = 0;
                List<int> _DailyID = Func.instance.DailyID;
                _DailyID.Clear();
                _DailyID.Add(99);
                Func.instance.DailyID = _DailyID;
            }
            Func.instance.ResetIfPassDay();
            return;
        }
        _EffectShowTextGame.SetActive(true);
    }
    public void _UnActiveDailyBonus()
    {
        // Closes the bonus panel and brings back the game-title effect that ShowDailyBonus hid.
        _PnlDailyBonus.SetActive(false);
        _EffectShowTextGame.SetActive(true);
        _PlaySoundButton();
    }


    IEnumerator InstantiateCoinDailyBonus(int Loop)
    {
        // Spawns Loop coins one at a time, 0.1 to 1 second apart. Each is a random prefab copy
        // placed at local x -152 to 279 and y 535 to 799, and it falls 2000 units over 5 to 8
        // seconds in a loop.
        for (int i = 0; i < Loop; i++)
        {
            GameObject gb = Instantiate(_AllCoinDaily[UnityEngine.Random.Range(0, _AllCoinDaily.Count)], _ParrentChildCoin);
            gb.transform.localPosition = new Vector3(UnityEngine.Random.Range(-152f, 279f), UnityEngine.Random.Range(535, 800));
            gb.SetActive(true);
            TweenPosition tweenPosition = gb.GetComponent<TweenPosition>();
            tweenPosition.from = gb.transform.localPosition;
            tweenPosition.to = new Vector3(gb.transform.localPosition.x, tweenPosition.transform.localPosition.y - 2000);
            tweenPosition.ResetToBeginning();
            tweenPosition.delay = 0;
            tweenPosition.duration = UnityEngine.Random.Range(5f, 8f);
            tweenPosition.style = UITweener.Style.Loop;
            tweenPosition.PlayForward();
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1f));
        }

    }
    //Mission
    public void ActivePnlMission()
    {
        // Uses the panel's own active flag, so the toggle works even if a parent is inactive; the
        // main menu UI is shown only while the mission panel is closed.
        if (_PnlMission.activeSelf == true)
        {
            _PnlMission.SetActive(false);
        }

        else
        {
            _PnlMission.SetActive(true);
            PlayTween(_ListTweenMission);
        }
        _PnlUIMainMenu.SetActive(!_PnlMission.activeSelf);
        _PlaySoundButton();

    }

    //Shop Coin
    public void ActiveShopCoin()
    {
        // Toggles the coin shop and replays its tweens on open. Unlike the other panel toggles, it
        // plays no button sound.
        if (_PnlShopCoin.activeSelf == true)
        {
            _PnlShopCoin.SetActive(false);
        }
        else
        {
            _PnlShopCoin.SetActive(true);
            PlayTween(_ListShopCoin);
        }
        _PnlUIMainMenu.SetActive(!_PnlShopCoin.activeInHierarchy);
    }
}
