/*
 * Plays the game in xunit facts the way a player would, by presses, taps and frames waited, and
 * checks labels, panels, saved PlayerPrefs counters and what stands on the front circle. The
 * private helpers build on the base class's Throw and Until. They wait for a target to come round
 * to the hit point at 180 degrees, throw until the front circle changes, or step past a normal
 * stage or the boss according to the stage label. Some facts write PlayerPrefs first and then call
 * Start, so the game reopens on those values before play.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// Jobs 4, 7-10: apples, the boss, the extra knife, the challenge mode, replay and home; then the
// rules of play they rest on.
public class GameplayTests : GameTest
{
    /// <summary>Whether an active T (apple or bomb) of the front circle's ring lies within margin degrees of where a knife hits (180).</summary>
    static bool RingAt<T>(float margin = 180.5f) where T : Component { return At<T>(1, 180, margin); }

    /// <summary>
    /// Waits for a T within 4 degrees of the hit point, then taps, and gives the knife 0.1 s to
    /// land.
    /// </summary>
    void ThrowAt<T>() where T : Component
    {
        // The rim check is skipped for a bomb, because RimFreeAt also counts bombs and could never
        // hold with one at the hit point.
        Until(() => Ready() && RingAt<T>(4) && (typeof(T) == typeof(Bomb) || RimFreeAt(180, 16)));
        Player.Tap();
        Wait(0.1f);
    }

    /// <summary>
    /// Throws until Front gives another circle or null. BreakCircle instead watches the stage
    /// label, which stays the same on a boss or inside a challenge level.
    /// </summary>
    void BreakFront()
    {
        Until(Ready);
        Circle c = Front();
        while (Front() == c) Throw();
    }

    /// <summary>
    /// The defeated-boss panel opens some time after the circle breaks, so Until waits for it.
    /// </summary>
    void BeatBoss()
    {
        BreakFront();
        Until(() => Shown("PnlBossDF"));
    }

    /// <summary>
    /// Moves one circle on. A normal stage goes by BreakCircle, and the boss is beaten and
    /// continued, with half a second for the next circle to move in.
    /// </summary>
    void Advance()
    {
        if (Text("TxtStage") != "Boss") BreakCircle();
        else
        {
            BeatBoss();
            Press("GamePlayCTl", "ContinueBossDF");
            Wait(0.5f);
        }
    }

    /// <summary>
    /// Lists the IDs of the active knives in the front circle's holder (child 0), in child order.
    /// </summary>
    static List<int> Stuck(Circle c)
    {
        var ids = new List<int>();
        Transform holder = c.transform.GetChild(0);
        for (int i = 0; i < holder.childCount; i++)
            if (holder.GetChild(i).GetComponent<Knife>() != null && holder.GetChild(i).gameObject.activeSelf) ids.Add(holder.GetChild(i).GetComponent<Knife>().ID);
        return ids;
    }

    /// <summary>
    /// Counters are saved as floats. GetFloat gives 0 for a missing key or one holding an int, so a
    /// counter never written reads 0.
    /// </summary>
    static float Saved(string key) { return PlayerPrefs.GetFloat(key); }

    [Fact]
    public void Job4_AnApplePaysTwiceTheBackgroundBonusAndCountsFruitMissions()
    {
        // Both fruit missions are made today's missions so that their counters can be checked
        // below.
        SetDailyMissions("-HitFruit-HitFruitIn1Turn-PlayEndGame");
        Start();
        BuyBackground(10);
        Press("MainMenu", "PlayGame");
        // A first game is given up so that the next board is built through ReplayGame under the
        // comma culture.
        GiveUp();
        // The next board is built on a device whose locale writes decimals with a comma.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        Press("MainMenu", "ReplayGame");
        // Apples come at random: play on to the first circle that carries one.
        for (int i = 0; i < 8 && !RingAt<Coin>(); i++) Advance();
        Transform ring = Front().transform.GetChild(1);
        // Each active apple must lie 0.5 from the ring's centre to three decimals while the comma
        // culture is in force.
        for (int i = 0; i < ring.childCount; i++) if (ring.GetChild(i).GetComponent<Coin>() != null && ring.GetChild(i).gameObject.activeSelf) Assert.Equal(0.5f, ring.GetChild(i).localPosition.magnitude, 3);
        int coins = Coins;
        // The counters are read before the throw, so the checks below compare against +1 rather
        // than absolute values.
        float fruit = Saved("HitFruit"), fruitTurn = Saved("HitFruitIn1Turn"), fruitA = Saved("AchivementCountHitFruit");
        ThrowAt<Coin>();
        // With background 10 bought, an apple must pay 2 * 150 / 100 = 3 coins (integer division
        // of 300 by 100).
        Assert.Equal(coins + 2 * 150 / 100, Coins);
        Assert.Equal(Coins.ToString(), Text("TxtCoin"));
        Assert.Equal(new[] { fruit + 1, fruitTurn + 1, fruitA + 1 }, new[] { Saved("HitFruit"), Saved("HitFruitIn1Turn"), Saved("AchivementCountHitFruit") });
        Assert.Equal(fruitTurn + 1, Saved("AchivementCountHitFruitIn1Turn"));
    }

    [Fact]
    public void Job7_TheFifthStageIsARedBossWhoseCoinsTheVideoMultiplies()
    {
        // Four BreakCircle calls clear stages 1 to 4, so the fifth circle is the boss.
        Press("MainMenu", "PlayGame");
        for (int i = 0; i < 4; i++) BreakCircle();
        Assert.Equal("Boss", Text("TxtStage"));
        Assert.Equal(Color.red, Get<UILabel>("TxtStage").color);
        Assert.True(Shown("BossLeft") && Shown("BossRight"));
        BreakFront();
        // Coins are taken before the panel opens, and the panel's amount must already be added
        // once it shows.
        int coins = Coins;
        Until(() => Shown("PnlBossDF"));
        // The panel's "You got N" must be 5 to 8, and "+M" a multiple of N from 2N to 4N. For
        // example, N = 6 allows 12, 18 or 24.
        int got = int.Parse(Text("TxtCoinUGet").Replace("You got ", "")), bonus = int.Parse(Text("TxtXCoin").TrimStart('+'));
        Assert.InRange(got, 5, 8);
        Assert.Equal(coins + got, Coins);
        Assert.True(bonus % got == 0 && bonus / got >= 2 && bonus / got <= 4, bonus + " for " + got);
        // Without any continue, both boss achievement counts reach 1.
        Assert.Equal(new[] { 1f, 1f }, new[] { Saved("AchivementCountPassThreeStage"), Saved("AchivementCountPassThreeStageNoUseContinue") });

        // Only log text written after this point is searched, so the ad line must come from the
        // video press.
        int ads = Log.Length;
        Press("GamePlayCTl", "XCoinWatchVideo");
        Assert.Contains("[vungle] ad played", Log.Substring(ads));
        // The Vungle stub reports each played ad as watched to the end, so the bonus is paid at
        // once.
        Assert.Equal(coins + got + bonus, Coins);
        Assert.False(Shown("PnlBossDF"));
        Wait(1);
        Assert.Equal("Stage 6", Text("TxtStage"));
        Assert.NotNull(Front());
    }

    [Fact]
    public void Job8_TheBonusKnifeFliesOffTheSecondCircleAndIsThrownFromStage3()
    {
        // With LevelTangDaoTangThem at 2 and the game reopened, the bonus knife appears on the
        // second circle.
        PlayerPrefs.SetInt("LevelTangDaoTangThem", 2);
        Start();
        Press("MainMenu", "PlayGame");
        BreakCircle();
        GameObject bonus = Player.Find("KnifeTangThemShow(Clone)");
        Assert.Same(Front().transform.GetChild(0), bonus.transform.parent);
        // z is taken while the knife is still stuck. Once the circle breaks, it must sit under the
        // pool and have moved more than 10 units toward lower z.
        float z = bonus.transform.position.z;
        BreakFront();
        Wait(1);
        Assert.Same(ObjectPool._instance.transform, bonus.transform.parent);
        Assert.True(bonus.transform.position.z < z - 10, "flies toward the player");
        Until(() => Text("TxtStage") == "Stage 3");
        Assert.False(bonus.activeSelf);
        Throw();
        Throw();
        // Stuck reads active knives in holder order, so the two throws from stage 3 must give
        // exactly these two IDs and nothing else.
        Assert.Equal(new[] { 61, 61 }, Stuck(Front()));
    }

    [Fact]
    public void Job9_ChallengeLevelsOfFiveCirclesRiseAfterTheBossAndKeepTheBestScore()
    {
        Press("MainMenu", "PlayGameChallenges");
        Assert.False(Shown("KnifeShow"));
        Assert.Equal("Level 1", Text("TxtStage"));
        // Four circles break inside level 1 without the label changing, which is why BreakFront is
        // used here.
        for (int i = 0; i < 4; i++) BreakFront();
        Assert.Equal("Level 1", Text("TxtStage"));
        Assert.True(Shown("BossLeft"));
        Assert.Equal(1, Func.instance.LevelCurrentModeChallenges);
        BeatBoss();
        Press("GamePlayCTl", "ContinueBossDF");
        Wait(0.5f);
        Assert.Equal("Level 2", Text("TxtStage"));
        Assert.Equal(2, Func.instance.LevelCurrentModeChallenges);
        // Giving up on level 2 records that level and the final score as the challenge bests shown
        // on the labels.
        GiveUp();
        Assert.True(Shown("PnlEndGame"));
        Assert.Equal("Level 2", Text("TxtStageEndGame"));
        int score = int.Parse(Text("TxtScoreEndGame"));
        Assert.True(score > 0);
        Assert.Equal(score, Func.instance.ScoreBestChallenges);
        Assert.Equal("Level:2", Text("TxtBestLevel"));
        Assert.Equal("Score:" + score, Text("TxtBestScoreChallenges"));
        Press("MainMenu", "BackHome");
        Press("MainMenu", "PlayGame");
        // Back home and in normal play, the first stage label reads "Stage  1" again.
        Assert.Equal("Stage  1", Text("TxtStage"));
    }

    [Fact]
    public void Job10_ReplayGivesAFreshGameAndHomeTheMenuWithAFreshBoard()
    {
        Press("MainMenu", "PlayGame");
        GiveUp();

        Press("MainMenu", "ReplayGame");
        Assert.False(Shown("PnlEndGame"));
        // Replay must give a fresh board: score 0, no stuck knife, no bomb anywhere on the ring,
        // and a knife bar as long as the circle's Health.
        Assert.Equal(new[] { "0", "Stage  1" }, new[] { Text("TxtScore"), Text("TxtStage") });
        Assert.Empty(Stuck(Front()));
        Assert.False(RingAt<Bomb>());
        Assert.Equal(Front().Health, KnivesShown("KnifeBar"));
        GiveUp();

        Press("MainMenu", "BackHome");
        Assert.True(Shown("PnlUIMainMenu") && Shown("KnifeShow"));
        Assert.False(Shown("PnlUIGamePlay") || Shown("PnlEndGame"));
        Assert.Equal("0", Text("TxtScore"));
        Assert.Empty(Stuck(Front()));
        Assert.False(RingAt<Bomb>());
        Press("MainMenu", "PlayGame");
        // One throw after going home scores 1, which shows the score restarted from 0.
        Throw();
        Assert.Equal("1", Text("TxtScore"));
    }

    [Fact]
    public void ToABossAfterAContinue_TheLightFollowsEachCircle_NoBossAchievementCounts_ContinueBossDFGoesOn()
    {
        // PassThreeStage at its second tier, whose LevelNeed is stage 10.
        PlayerPrefs.SetInt("AchivementPassThreeStage", 2);
        Start();
        Press("MainMenu", "PlayGame");
        // One loss continued by video marks this run as having used a continue.
        Lose();
        Assert.True(Shown("PnlContinue"));
        Press("GamePlayCTl", "WacthVideoToContinue");
        for (int stage = 2; stage <= 4; stage++)
        {
            BreakCircle();
            Assert.Equal("Stage " + stage, Text("TxtStage"));
            // LightEffect must cull exactly the layer bit of the front circle's body. Layer 9, for
            // example, gives 1 << 9 = 512.
            Assert.Equal(1 << Front().transform.GetChild(0).GetChild(0).gameObject.layer, Get<Light>("LightEffect").cullingMask);
        }
        BreakCircle();
        Assert.Equal("Boss", Text("TxtStage"));
        BeatBoss();
        // Unlike the run without a continue, neither boss achievement count rises here.
        Assert.Equal(new[] { 0f, 0f }, new[] { Saved("AchivementCountPassThreeStage"), Saved("AchivementCountPassThreeStageNoUseContinue") });
        Press("GamePlayCTl", "ContinueBossDF");
        Assert.False(Shown("PnlBossDF"));
        Wait(1);
        Assert.Equal("Stage 6", Text("TxtStage"));
        Assert.Equal(Color.white, Get<UILabel>("TxtStage").color);
        // After the boss the stage label is white again and the knife bar is refilled for the new
        // circle.
        Assert.Equal(Front().Health, KnivesShown("KnifeBar"));
    }

    [Fact]
    public void ABombExplodesSilentWithSoundOffButBreaksAllCirclesOnlyAfterTheContinueWasUsed()
    {
        // Sound is switched off through the settings panel before play.
        Press("MainMenu", "Setting");
        Press("SettingSound", "click");
        Press("MainMenu", "Setting");
        Press("MainMenu", "PlayGame");
        for (int i = 0; i < 8 && !RingAt<Bomb>(); i++) Advance();
        Circle circle = Front();
        // The bomb is taken before the throw, since the throw may deactivate it.
        Bomb bomb = circle.GetComponentInChildren<Bomb>();
        ThrowAt<Bomb>();
        Assert.False(bomb.transform.GetChild(1).gameObject.activeSelf);
        // With the AudioSource stub, isPlaying stays true once Play has run, so false here means
        // Play was never called.
        Assert.False(bomb.GetComponent<AudioSource>().isPlaying);
        Wait(2.5f);
        Assert.True(Shown("PnlContinue"));
        // A first bomb before any continue only opens the continue panel, and the same circle
        // stays at the front.
        Assert.Same(circle, Front());

        Press("GamePlayCTl", "WacthVideoToContinue");
        // After the continue, up to 3 more circles are tried for a bomb. This bomb must leave no
        // active circle with its body shown.
        for (int i = 0; i < 3 && !RingAt<Bomb>(); i++) Advance();
        ThrowAt<Bomb>();
        Assert.Null(Front());
        foreach (GameObject go in PlayerLoop.Objects)
            Assert.False(go.activeInHierarchy && go.GetComponent<Circle>() != null && go.transform.GetChild(0).GetChild(0).gameObject.activeSelf, "a circle stands");
        Wait(2);
        // The end panel follows, and no second continue is offered.
        Assert.True(Shown("PnlEndGame"));
        Assert.False(Shown("PnlContinue"));
    }

    [Fact]
    public void TheCountdownKnifeTurnsUntilTheGameEnds()
    {
        Press("MainMenu", "PlayGame");
        Throw();
        // Tapping again at once throws at the knife that just stuck at the hit point, which opens
        // the continue panel.
        Player.Tap();
        Until(() => Shown("PnlContinue"));
        Transform knife = Player.Find("KnifeContinue").transform;
        Assert.Equal(30, knife.localEulerAngles.z, 1);
        Wait(2);
        float fill = Get<UI2DSprite>("CircleCountDown").fillAmount;
        Assert.True(fill < 1);
        // The knife's angle follows the countdown fill as (398 + 360 * fill) mod 360. Fill 0.5
        // gives 578 mod 360 = 218, and both sides are compared mod 360 to one decimal.
        Assert.Equal((398 + 360 * fill) % 360, knife.localEulerAngles.z % 360, 1);
        // The countdown runs out within 15 s and the end panel replaces the continue panel.
        Until(() => Shown("PnlEndGame"), 15);
        Assert.False(Shown("PnlContinue"));
    }

    [Fact]
    public void EveryFifthEndAsksForARatingUntilAnswered()
    {
        Press("MainMenu", "PlayGame");
        // Plays five ends in a row. The rating panel must show only on the fifth, and only while
        // Rate is -1.
        Action ends = () =>
        {
            for (int i = 1; i <= 5; i++)
            {
                if (Shown("PnlEndGame")) Press("MainMenu", "ReplayGame");
                GiveUp();
                Assert.Equal(i == 5 && Func.instance.Rate == -1, Shown("PnlRateUs"));
            }
        };
        ends();
        // Later closes the panel, and the next five ends check it again against Rate as it then
        // stands.
        Press("GamePlayCTl", "Later");
        Assert.False(Shown("PnlRateUs"));
        ends();
        // NoThanks sets Rate to 1, so the third round expects no panel.
        Press("GamePlayCTl", "NoThanks");
        Assert.Equal(1, Func.instance.Rate);
        ends();

        // Rate is put back to -1 and the game reopened. RateUs then closes the panel, calls
        // Application.OpenURL (seen in the log) and sets Rate to 1.
        PlayerPrefs.SetInt("Rate", -1);
        Start();
        Press("MainMenu", "PlayGame");
        ends();
        Press("GamePlayCTl", "RateUs");
        Assert.False(Shown("PnlRateUs"));
        Assert.Contains("Application.OpenURL", Log);
        Assert.Equal(1, Func.instance.Rate);
    }

    [Fact]
    public void PassHighScoreProgressIsTheGameScore()
    {
        // With a best score of 10 and PassHighScore as the second daily mission, its progress is
        // checked against the score.
        PlayerPrefs.SetInt("ScoreBest", 10);
        SetDailyMissions("-PlayEndGame-PassHighScore-HitFruit");
        Start();
        Press("MainMenu", "PlayGame");
        for (int i = 0; i < 4; i++) Throw();
        // Four throws give a score of 4, saved as PassHighScore's progress. The label of the
        // button found as BtnMission(Clone)#2 reads progress over the best score.
        Assert.Equal(4f, Saved("PassHighScore"));
        Assert.Equal("4/10", Player.Find("BtnMission(Clone)#2").transform.GetChild(1).GetComponent<UILabel>().text);
    }
}
