/*
 * Drives the menu through the GameTest helpers and checks what the shops, missions, daily bonus,
 * gift, settings and VIP panel show and store. Most tests seed PlayerPrefs and then call Start, so
 * the seeded values are what the menu shows; a second Start within a test checks what was saved.
 * Panel rows and buttons are reached by their clone names, such as BtnMission(Clone)#n, through
 * the Child, Row and Claimable helpers. Money is checked on Coins, and store purchases either
 * appear in the log as declined or are completed with Pay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Jobs 12-18, 21, 28, 29 and 31: the shops, missions, daily bonus, gift, settings, VIP panel and the
// menu's effects; then the rules they rest on.
public class MenuTests : GameTest
{
    /// <summary>
    /// A day of the month that never equals today's, so saving it as DayLast makes the next Start
    /// see a new day: days 1 to 27 give the next day, 28 gives 1, and 29, 30 and 31 give 2, 3 and
    /// 4.
    /// </summary>
    static int OtherDay { get { return DateTime.Now.Day % 28 + 1; } }

    /// <summary>
    /// Searches only the direct children of the named object and returns the first whose name
    /// matches, or null when none does.
    /// </summary>
    static GameObject Child(string parent, string name)
    {
        Transform t = Player.Find(parent).transform;
        for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).name == name) return t.GetChild(i).gameObject;
        return null;
    }

    /// <summary>
    /// Joins the goal and progress labels of the nth mission row with a space, giving text such as
    /// "Play 3 games 2/3".
    /// </summary>
    static string Row(int n)
    {
        string b = "BtnMission(Clone)#" + n;
        return Child(b, "TxtMuctieu").GetComponent<UILabel>().text + " " + Child(b, "TxtTiendo").GetComponent<UILabel>().text;
    }

    /// <summary>
    /// A row counts as claimable while its CanGet child is active.
    /// </summary>
    static bool Claimable(int n) { return Child("BtnMission(Clone)#" + n, "CanGet").activeSelf; }

    /// <summary>Opens a panel and lets its first frame run, as the player sees it before touching it.</summary>
    static void Open(string method)
    {
        Press("MainMenu", method);
        Player.Step();
    }

    /// <summary>
    /// Swipes the knife scroll to a page and lets 0.3 s pass before its labels are read.
    /// </summary>
    static void Page(int page)
    {
        Player.Swipe("KnifeScroll", page);
        Wait(0.3f);
    }

    /// <summary>
    /// Returns the one index from 1 to count whose object is active; Single throws when none or
    /// more than one is active, so this also asserts that exactly one is shown.
    /// </summary>
    static int Shows(string prefix, int count) { return Enumerable.Range(1, count).Single(i => Player.Find(prefix + i).activeSelf); }

    [Fact]
    public void Job12_KnifeShopSelectsOwnedShowsLockedPricesPagesAndUnlocks()
    {
        // Knives 1 and 5 are owned, given as a dash-separated list, with 300 coins.
        PlayerPrefs.SetString("WeaponUnlock", "1-5");
        PlayerPrefs.SetInt("Coin", 300);
        Start();
        Open("ShowShopKnife");
        Assert.True(Shown("PnlShopKnife"));
        Press("BtnKnife(Clone)#5", "Click");
        // Choosing an owned knife makes it current and puts its sprite first in the knife bar.
        Assert.Equal(5, Func.instance.CurrentWeapon);
        Assert.Equal("Knife5", Player.Find("KnifeBar").transform.GetChild(0).GetComponent<UISprite>().spriteName);
        // Clicking a locked knife leaves knife 5 current and only previews knife 10 in the shop.
        Press("BtnKnife(Clone)#10", "Click");
        Assert.Equal(5, Func.instance.CurrentWeapon);
        Assert.True(Shown("KnifeInShop10"));
        Assert.False(Shown("KnifeInShop5"));

        Page(4);
        // Prices differ by page: 500 on page 4 and 250 on page 0.
        Assert.Equal("500", Text("TxtPrice"));
        Page(0);
        Assert.Equal("250", Text("TxtPrice"));
        // A random unlock on page 0 costs 250, so 300 coins leave 50; the won knife becomes
        // current and the owned count reads 3 of 60 once the 2 s have passed.
        Press("ShopKnife", "ClickUnlockRandom");
        Wait(2);
        // The won knife is the single owned id that is neither 1 nor 5.
        int won = Func.instance.Weapon.Except(new[] { 1, 5 }).Single();
        Assert.InRange(won, 2, 12);
        Assert.Equal(won, Func.instance.CurrentWeapon);
        Assert.Equal(50, Coins);
        Assert.Equal("3/60", Text("TxtNumKnifeHave"));

        Page(1);
        // The pack and the VIP are both declined by the store, so no knife is added and IsVip
        // stays -1.
        Press("BtnPack1", "Click");
        Open("ShowShopKnife");
        Press("MainMenu", "ShowPnlVip");
        Press("ShopKnife", "UnLockVip");
        Assert.Contains("store: purchase of knife_pack_1_099 declined", Log);
        Assert.Contains("store: purchase of game_vip_599 declined", Log);
        Assert.Equal(3, Func.instance.Weapon.Count);
        Assert.Equal(-1, Func.instance.IsVip);

        Press("MainMenu", "UnShowPnlVip");
        Press("MainMenu", "PlayGame");
        // The first thrown knife carries the id of the knife won above.
        Throw();
        Assert.Equal(won, Front().transform.GetChild(0).GetComponentInChildren<Knife>().ID);
    }

    [Fact]
    public void Job13_BackgroundShopShowsTheCentredOneBuysAtTheStoreAndSetsAnOwnedOne()
    {
        Press("MainMenu", "ShowShopBG");
        Assert.True(Shown("PnlShopBG"));
        // Swipe index 7 centres BG8, whose price, coin bonus and name labels are read; it isn't
        // owned, so the buy button and the lock show.
        Player.Swipe("BGScroll", 7);
        Wait(0.3f);
        Assert.Equal(new[] { "$0.99", "Random:10%", "120%", "City" }, new[] { Text("TxtCostBG"), Text("TxtRandom"), Text("TxtPercentCoin"), Text("TxtNameBG") });
        Assert.True(Shown("BtnBuyBG") && Shown("LockBG"));
        // The store declines the purchase, so BG8 is not added and the buy button stays.
        Press("BGShop", "ClickBuy");
        Assert.Contains("store: purchase of gamebg_099 declined", Log);
        Assert.DoesNotContain(8, Func.instance.BG);
        Assert.True(Shown("BtnBuyBG"));
        // BG9 isn't owned either, so clicking it keeps the buy button and doesn't make it current.
        Press("BG9", "Click");
        Assert.True(Shown("BtnBuyBG"));
        Assert.NotEqual(9, Func.instance.BGCurrent);

        // BG3 is owned, so clicking it selects it, hides the buy button and the lock, and sets the
        // in-game background sprite.
        Press("BG3", "Click");
        Assert.Equal("Desert", Text("TxtNameBG"));
        Assert.False(Shown("BtnBuyBG") || Shown("LockBG"));
        Assert.Equal(3, Func.instance.BGCurrent);
        Assert.Equal("BG3", Get<UI2DSprite>("BGGameSprite").sprite2D.name);
    }

    [Fact]
    public void Job14_CoinShopOpensAndBuyingIsDeclinedByTheStore()
    {
        Press("MainMenu", "ActiveShopCoin");
        Assert.True(Shown("PnlShopCoin"));
        Assert.False(Shown("PnlUIMainMenu"));
        int coins = Coins;
        // Coin pack 2 goes to the coin_5400_299 product; the store declines it and the balance is
        // unchanged.
        Press("BtnShopCoin2", "Click");
        Wait(0.5f);
        Assert.Contains("store: purchase of coin_5400_299 declined", Log);
        Assert.Equal(coins, Coins);
    }

    [Fact]
    public void Job15_MissionProgressFromPlayRewardPaidOnceAchievementToNextTier()
    {
        // Today's missions are PlayEndGame, PassStage and HitFruit, with 2 of 3 games played and 9
        // toward the achievement's 10 games.
        SetDailyMissions("-PlayEndGame-PassStage-HitFruit");
        PlayerPrefs.SetFloat("PlayEndGame", 2);
        PlayerPrefs.SetFloat("AchivementCountPlayTurn", 9);
        Start();
        Press("MainMenu", "ActivePnlMission");
        Assert.True(Shown("PnlMission"));
        Assert.Equal("Play 3 games 2/3", Row(1));
        Assert.False(Claimable(1));
        Press("MainMenu", "ActivePnlMission");

        // One game played and given up brings both counters to their goals: 3/3 and 10/10.
        Press("MainMenu", "PlayGame");
        GiveUp();
        Press("MainMenu", "BackHome");
        Press("MainMenu", "ActivePnlMission");
        Assert.Equal("Play 3 games 3/3", Row(1));
        Assert.Equal("Play 10 games 10/10", Row(6));
        Assert.True(Claimable(1) && Claimable(6));

        int coins = Coins;
        // The mission pays 10 and the achievement 20 more, 30 over the start; the achievement then
        // moves to its 50-game tier with the count back at 0.
        Press("BtnMission(Clone)#1", "TakeGift");
        Assert.Equal(coins + 10, Coins);
        Assert.Equal("10 Coins", Text("TxtTakeCoin"));
        Press("BtnMission(Clone)#6", "TakeGift");
        Assert.Equal(coins + 30, Coins);
        Assert.Equal("Play 50 games 0/50", Row(6));
        Assert.False(Claimable(1) || Claimable(6));

        // After a restart the claimed mission stays complete and the achievement stays at its new
        // tier, neither claimable again.
        Start();
        Press("MainMenu", "ActivePnlMission");
        Assert.Equal("Play 3 games 3/3", Row(1));
        Assert.Equal("Play 50 games 0/50", Row(6));
        Assert.False(Claimable(1) || Claimable(6));
    }

    [Fact]
    public void Job16_DailyBonusShowsTheDayCoinsAndPaysThem()
    {
        // On a first start the daily bonus panel opens by itself and offers 25 coins, paid on
        // click, after which it closes.
        Assert.True(Shown("PnlDailyBonus"));
        Assert.Equal("25 Coins", Text("TxtGetCoin"));
        Press("PnlDailyBonus", "Click");
        Assert.Equal(25, Coins);
        Assert.False(Shown("PnlDailyBonus"));
    }

    [Fact]
    public void Job17_FreeGiftPaysWhenReadyAndStartsTheFiveMinuteCountdown()
    {
        // With no countdown saved the gift is ready; taking it pays 35 to 49, shows that amount
        // and starts a 05:00 countdown, which reads 04:59 a second later, and the panel closes
        // within a further 2.5 s.
        Assert.Equal("Ready", Text("TxtTimeGift"));
        Press("MainMenu", "GetGift");
        Assert.InRange(Coins, 35, 49);
        Assert.Equal("+" + Coins, Text("TxtGiftCoin"));
        Assert.True(Shown("PnlGift"));
        Assert.Equal("05:00", Text("TxtTimeGift"));
        Wait(1.05f);
        Assert.Equal("04:59", Text("TxtTimeGift2"));
        Wait(2.5f);
        Assert.False(Shown("PnlGift"));
    }

    /// <summary>
    /// Reads the on or off sprite names of the Sound, Vibration and LeftHand switches, in that
    /// order.
    /// </summary>
    static string[] Switches()
    {
        return new[] { "Sound", "Vibration", "LeftHand" }.Select(s => Child("Setting" + s, "Img").GetComponent<UISprite>().spriteName).ToArray();
    }

    [Fact]
    public void Job18_SettingsSwitchAreKeptAndLeftHandMovesTheKnifeBar()
    {
        Open("Setting");
        Assert.True(Shown("PnlSetting"));
        // By default sound and vibration are on and left hand is off.
        Assert.Equal(new[] { "On", "On", "Off" }, Switches());
        foreach (string s in new[] { "Sound", "Vibration", "LeftHand" }) Press("Setting" + s, "click");
        // These flags use 1 for on and -1 for off.
        Assert.Equal(new[] { -1, -1, 1 }, new[] { Func.instance.Sound, Func.instance.Vibration, Func.instance.LeftHand });
        Assert.Equal(new[] { "Off", "Off", "On" }, Switches());
        // Left hand on moves the knife bar to (674,-718,0).
        Assert.Equal(new Vector3(674, -718, 0), Player.Find("KnifeBar").transform.localPosition);
        Press("MainMenu", "Setting");
        // With sound off the gift panel's audio source doesn't play.
        Press("MainMenu", "GetGift");
        Assert.False(Get<AudioSource>("PnlGift").isPlaying);

        // The switches and the knife bar position survive a restart; turning left hand off puts
        // the bar at (51.00006,-1073,0).
        Start();
        Assert.Equal(new Vector3(674, -718, 0), Player.Find("KnifeBar").transform.localPosition);
        Open("Setting");
        Assert.Equal(new[] { "Off", "Off", "On" }, Switches());
        Press("SettingLeftHand", "click");
        Assert.Equal(-1, Func.instance.LeftHand);
        Assert.Equal(new Vector3(51.00006f, -1073, 0), Player.Find("KnifeBar").transform.localPosition);
    }

    [Fact]
    public void Job21_VipPanelSlidesInAndOut()
    {
        Transform vip = Player.Find("PnlVip").transform;
        Press("MainMenu", "ShowPnlVip");
        Assert.True(Shown("PnlVip") && Get<TweenPosition>("PnlVip").enabled);
        // The VIP panel starts 1454 below the centre with its tween running and the main menu
        // hidden, reaches the centre within 1.1 s, and after closing goes back to -1454 with the
        // menu shown again.
        Assert.Equal(-1454, vip.localPosition.y);
        Assert.False(Shown("PnlUIMainMenu"));
        Wait(1.1f);
        Assert.Equal(Vector3.zero, vip.localPosition);
        Press("MainMenu", "UnShowPnlVip");
        Wait(1.1f);
        Assert.Equal(new Vector3(0, -1454, 0), vip.localPosition);
        Assert.True(Shown("PnlUIMainMenu"));
    }

    [Fact]
    public void Job28_FpsOverlayDrawsFrameTimeAndRate()
    {
        Wait(2);
        // At 60 frames per second a frame takes 1000/60 = 16.67 ms, shown to one decimal as 16.7.
        Assert.Equal("16.7 ms (60 fps)", GUI.lastLabel);
    }

    [Fact]
    public void Job29_ButtonHighlightSwitchesSpritesAndTextColours()
    {
        Func<string[]> sprites = () => new[] { Get<UISprite>("BtnPlay").spriteName, Child("BtnPlay", "Icon").GetComponent<UISprite>().spriteName, Child("BtnPlay", "Star").GetComponent<UISprite>().spriteName };
        Func<Color[]> colours = () => new[] { Get<UILabel>("TxtPlay").color, Get<UILabel>("TxtPlayHint").color };
        // The resting colours are kept to compare after release; none of them is white.
        Color[] rest = colours();
        Assert.DoesNotContain(Color.white, rest);
        GameObject play = Player.Button("MainMenu", "PlayGame");
        // Touching down switches the button, icon and star to their Sang sprites and both labels
        // to white; releasing switches them to their Toi sprites, restores the colours and runs
        // the play action, which opens the gameplay panel.
        Player.Touch(play, true);
        Assert.Equal(new[] { "BtnPlaySang", "IconSang", "StarSang" }, sprites());
        Assert.Equal(new[] { Color.white, Color.white }, colours());
        Player.Touch(play, false);
        Assert.Equal(new[] { "BtnPlayToi", "IconToi", "StarToi" }, sprites());
        Assert.Equal(rest, colours());
        Assert.True(Shown("PnlUIGamePlay"));
    }

    [Fact]
    public void Job31_BackgroundItemsGrowTowardTheCentreMark()
    {
        Press("MainMenu", "ShowShopBG");
        Player.Swipe("BGScroll", 3);
        Player.Step();
        // Swipe index 3 centres BG4 at full scale, with its neighbours BG3 and BG5 at half.
        Assert.Equal(new[] { 0.5f, 1f, 0.5f }, new[] { 3, 4, 5 }.Select(i => Player.Find("BG" + i).transform.localScale.x));
        Player.Swipe("BGScroll", 9);
        Player.Step();
        // After swiping to index 9, BG10 is at full scale and BG4, far from the centre, stays at
        // half.
        Assert.Equal(new[] { 0.5f, 1f }, new[] { 4, 10 }.Select(i => Player.Find("BG" + i).transform.localScale.x));
    }

    // ---------------------------------------------------------------- rules

    [Fact]
    public void KnifeShop_UnlockRandomRefusedBelowThePriceOrWithOnlyVipKnivesLeft_PackButtonOnlyWhileNotOwned()
    {
        // Knives 1 and 49 to 53 are owned, with 999 coins, one short of page 6's price of 1000.
        PlayerPrefs.SetString("WeaponUnlock", "1-49-50-51-52-53");
        PlayerPrefs.SetInt("Coin", 999);
        Start();
        Open("ShowShopKnife");
        Page(6);
        Assert.Equal("1000", Text("TxtPrice"));
        Assert.Equal("Get for apples", Text("TxtGetForApple"));
        Assert.True(Shown("BtnUnLock") && !Shown("BtnUnLockPack"));
        // The unlock is refused: no knife is added and no coins are taken.
        Press("ShopKnife", "ClickUnlockRandom");
        Wait(2);
        Assert.Equal(6, Func.instance.Weapon.Count);
        Assert.Equal(999, Coins);

        // Pages 1, 2, 7 and 8 sell packs, so they show the pack button and not the unlock button.
        foreach (int page in new[] { 1, 2, 7, 8 })
        {
            Page(page);
            Assert.Equal("Knife Pack", Text("TxtGetForApple"));
            Assert.True(Shown("BtnUnLockPack") && !Shown("BtnUnLock"));
        }
        Press("BtnPack4", "Click");
        // Paying for pack 4 adds knives 54 to 56 and records 4 in Pack after its leading 0; page 8
        // then hides its pack button while page 7 still shows one.
        Pay("knife_pack_4_499");
        Assert.Equal(new[] { 1, 49, 50, 51, 52, 53, 54, 55, 56 }, Func.instance.Weapon);
        Assert.Equal(new[] { 0, 4 }, Func.instance.Pack);
        Page(7);
        Assert.True(Shown("BtnUnLockPack"));
        Page(8);
        Assert.False(Shown("BtnUnLockPack"));

        // Page 6 has only its VIP knives left.
        PlayerPrefs.SetInt("Coin", 1999);
        Start();
        Open("ShowShopKnife");
        Page(6);
        // With 1999 coins the price is met, yet the unlock is still refused: the count stays 9 and
        // no coins are taken.
        Press("ShopKnife", "ClickUnlockRandom");
        Wait(2);
        Assert.Equal(9, Func.instance.Weapon.Count);
        Assert.Equal(1999, Coins);
    }

    [Fact]
    public void KnifeShop_EndGameOfferIsWithinTheBandTheCoinsAllowOrNone()
    {
        // With 300 coins, giving up offers one knife from ids 2 to 24; unlocking it costs 250,
        // leaving 50, adds it and makes it current.
        PlayerPrefs.SetInt("Coin", 300);
        Start();
        Press("MainMenu", "PlayGame");
        GiveUp();
        Assert.True(Shown("PnlShowBuyEndGame"));
        int offer = Shows("EndKnife", 60);
        Assert.InRange(offer, 2, 24);
        Press("ShopKnife", "UnlockKnifeNew");
        Assert.Equal(50, Coins);
        Assert.Equal(new[] { 1, offer }, Func.instance.Weapon);
        Assert.Equal(offer, Func.instance.CurrentWeapon);
        Assert.False(Shown("PnlShowBuyEndGame"));

        // With 50 coins left no offer is made and the plain end panel shows.
        Press("MainMenu", "ReplayGame");
        GiveUp();
        Assert.True(Shown("PnlEndGame"));
        Assert.False(Shown("PnlShowBuyEndGame"));

        // Owning 1 and 5 to 24 plus pack 1, with 600 coins, moves the offer into ids 25 to 42.
        PlayerPrefs.SetString("WeaponUnlock", "1-" + string.Join("-", Enumerable.Range(5, 20)));
        PlayerPrefs.SetInt("Coin", 600);
        Start();
        Open("ShowShopKnife");
        Page(1);
        Press("BtnPack1", "Click");
        Pay("knife_pack_1_099");
        Open("ShowShopKnife");
        Press("MainMenu", "PlayGame");
        GiveUp();
        Assert.InRange(Shows("EndKnife", 60), 25, 42);
    }

    [Fact]
    public void KnifeShop_LockVipTakesBackWhatAPaidVipGave()
    {
        Press("MainMenu", "ShowPnlVip");
        Press("ShopKnife", "UnLockVip");
        // A paid VIP subscription sets IsVip to 1, adds knives 57 to 60 with 57 current, hides the
        // become-VIP button, unlocks all 14 backgrounds and hides the VIP tag on knife 57.
        Pay("game_vip_599", ProductType.Subscription);
        Assert.Equal(1, Func.instance.IsVip);
        Assert.Equal(new[] { 1, 57, 58, 59, 60 }, Func.instance.Weapon);
        Assert.Equal(57, Func.instance.CurrentWeapon);
        Assert.False(Player.Find("BtnBecomeVip").activeSelf);
        Assert.Equal(Enumerable.Range(1, 14), Func.instance.BG.OrderBy(i => i));
        Assert.False(Child("BtnKnife(Clone)#57", "TxtVip").activeSelf);

        // LockVip undoes all of it: IsVip back to -1, only knife 1 owned and current, backgrounds
        // back to 1 to 5, and the shop count and VIP tag shown again.
        ShopKnife._instance.LockVip();
        Assert.Equal(-1, Func.instance.IsVip);
        Assert.True(Player.Find("BtnBecomeVip").activeSelf);
        Assert.Equal(new[] { 1 }, Func.instance.Weapon);
        Assert.Equal(1, Func.instance.CurrentWeapon);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Func.instance.BG);
        Assert.Equal("1/60", Text("TxtNumKnifeHave"));
        Assert.True(Child("BtnKnife(Clone)#57", "TxtVip").activeSelf);
    }

    [Fact]
    public void DailyMissions_ThreeDistinctKeptOnASameDayRestartResetOnANewDay()
    {
        // A saved DayLast other than today makes this Start draw a new set of missions.
        PlayerPrefs.SetInt("DayLast", OtherDay);
        // This seed draws them out of the enum's order, as most draws are.
        UnityEngine.Random.InitState(3);
        Start();
        // The first MissionDaily entry is skipped; the rest are the three drawn missions.
        List<string> drawn = Func.instance.MissionDaily.Skip(1).ToList();
        Assert.Equal(3, drawn.Distinct().Count());
        string[] rows = { Row(1), Row(2), Row(3) };

        // A restart on the same day keeps both the drawn list and the rows' text.
        Start();
        Assert.Equal(drawn, Func.instance.MissionDaily.Skip(1));
        Assert.Equal(rows, new[] { Row(1), Row(2), Row(3) });

        // Progress is saved for the first mission under its own name and under MissionType plus
        // its name; a new day removes both keys and draws three distinct missions again, each row
        // back at 0.
        PlayerPrefs.SetFloat(drawn[0], 1);
        PlayerPrefs.SetInt("MissionType" + drawn[0], 1);
        PlayerPrefs.SetInt("DayLast", OtherDay);
        Start();
        Assert.False(PlayerPrefs.HasKey(drawn[0]) || PlayerPrefs.HasKey("MissionType" + drawn[0]));
        Assert.Equal(3, Func.instance.MissionDaily.Skip(1).Distinct().Count());
        Assert.All(new[] { 1, 2, 3 }, n => Assert.Contains(" 0/", Row(n)));
    }

    [Fact]
    public void DailyMissions_EndOfGameResetsUnfinishedPerTurnCounters()
    {
        // Per-turn missions with progress 2 and 3, a per-turn achievement count of 2, and a best
        // score of 50.
        SetDailyMissions("-HitFruitIn1Turn-PassStageNoContinue-PassHighScore");
        PlayerPrefs.SetFloat("HitFruitIn1Turn", 2);
        PlayerPrefs.SetFloat("PassStageNoContinue", 3);
        PlayerPrefs.SetFloat("AchivementCountHitFruitIn1Turn", 2);
        PlayerPrefs.SetInt("ScoreBest", 50);
        Start();
        Press("MainMenu", "PlayGame");
        Throw();
        // One scoring throw counts 1 toward beating the best score.
        Assert.Equal(1, PlayerPrefs.GetFloat("PassHighScore"));
        GiveUp();
        // After giving up, HitFruitIn1Turn keeps at least its 2, while PassStageNoContinue,
        // PassHighScore and the per-turn achievement count go back to 0, and the rows read 0/5 and
        // 0/50.
        Assert.True(PlayerPrefs.GetFloat("HitFruitIn1Turn") >= 2);
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { "PassStageNoContinue", "PassHighScore", "AchivementCountHitFruitIn1Turn" }.Select(k => PlayerPrefs.GetFloat(k)));
        Assert.Equal(new[] { "Pass 5 stages without continuing 0/5", "Beat your best score 0/50" }, new[] { Row(2), Row(3) });
    }

    [Fact]
    public void Achievement_AClaimAtTheLastTierCompletesIt()
    {
        // Tier 3 with a count of 100 is the 100-game tier; claiming it pays 100, and the row stays
        // at 100/100 and unclaimable, even after a restart.
        PlayerPrefs.SetInt("AchivementPlayTurn", 3);
        PlayerPrefs.SetFloat("AchivementCountPlayTurn", 100);
        Start();
        Press("MainMenu", "ActivePnlMission");
        Assert.Equal("Play 100 games 100/100", Row(6));
        Assert.True(Claimable(6));
        int coins = Coins;
        Press("BtnMission(Clone)#6", "TakeGift");
        Assert.Equal(coins + 100, Coins);
        Assert.False(Claimable(6));

        Start();
        Press("MainMenu", "ActivePnlMission");
        Assert.Equal("Play 100 games 100/100", Row(6));
        Assert.False(Claimable(6));
    }

    [Fact]
    public void DailyBonus_TheFifthDayPays150ThenItWrapsCollectedOnceADay()
    {
        // With CountDaily at 3 the next new day pays 150 and the one after that wraps back to 25.
        PlayerPrefs.SetInt("CountDaily", 3);
        foreach (int pay in new[] { 150, 25 })
        {
            // Each pass moves DayLast to another day so that the panel opens; a restart on the
            // same day then keeps it closed.
            PlayerPrefs.SetInt("DayLast", OtherDay);
            Start();
            Assert.True(Shown("PnlDailyBonus"));
            Assert.Equal(pay + " Coins", Text("TxtGetCoin"));
            int coins = Coins;
            Press("PnlDailyBonus", "Click");
            Assert.Equal(coins + pay, Coins);
            Start();
            Assert.False(Shown("PnlDailyBonus"));
        }
    }

    [Fact]
    public void Gift_RefusedWhileCountingDownAndAtMostThirtyMinutes()
    {
        Press("MainMenu", "GetGift");
        int coins = Coins;
        Wait(1.05f);
        // Pressing again a second into the countdown pays nothing and leaves it at 04:59.
        Press("MainMenu", "GetGift");
        Assert.Equal(coins, Coins);
        Assert.Equal("04:59", Text("TxtTimeGift"));
        // With CountGetGift at 3 and one second left on the saved countdown, the gift is ready
        // after a restart, pays 35 to 49 and restarts the countdown at 30:00; the second pass
        // shows it stays at 30:00.
        PlayerPrefs.SetInt("CountGetGift", 3);
        for (int i = 0; i < 2; i++)
        {
            PlayerPrefs.SetFloat("TimeGift", 1);
            Start();
            Wait(1.05f);
            Assert.Equal("Ready", Text("TxtTimeGift"));
            coins = Coins;
            Press("MainMenu", "GetGift");
            Assert.InRange(Coins - coins, 35, 49);
            Assert.Equal("30:00", Text("TxtTimeGift"));
        }
    }

    [Fact]
    public void Backgrounds_RandomBGPicksAnOwnedOneTheSavedOneIsSetAtStartBothSetTheAppleBonus()
    {
        // A random pick among the owned backgrounds lands on one of 1 to 5 and sets the bonus to
        // 100.
        BGShop._instance.RandomBG(true);
        Assert.InRange(Shows("BGGame", 14), 1, 5);
        Assert.Equal(100, Func.instance._CoinBonus);

        // After buying BG12 and restarting, BG12 is shown at start and the bonus is 150.
        BuyBackground(12);
        Start();
        Assert.Equal(150, Func.instance._CoinBonus);
        Assert.Equal(12, Shows("BGGame", 14));
        for (int i = 0; i < 5; i++)
        {
            // Each of five random picks is BG1 or BG12, with a matching bonus: 150 for BG12 and
            // 100 for BG1.
            BGShop._instance.RandomBG(true);
            int id = Shows("BGGame", 14);
            Assert.Contains(id, new[] { 1, 12 });
            Assert.Equal(id == 12 ? 150 : 100, Func.instance._CoinBonus);
        }
        // Passing false with an id sets that background directly; BG3 gives a bonus of 100.
        BGShop._instance.RandomBG(false, 3);
        Assert.Equal(3, Shows("BGGame", 14));
        Assert.Equal(100, Func.instance._CoinBonus);
    }
}
