/*
 * Exercises the game's ads, purchases, remote config, social links, sharing and cross-promotion
 * through the GameTest helpers, reading their effects mostly from the log. Lines and AdsShown cut
 * the log from a saved mark, so each test compares only the lines its own actions wrote. Purchases
 * either log a declined store line or are completed with Pay, and Recorder collects the product
 * ids that come back through IAPController's callback. Files served to the game sit under
 * WWW_ROOT; two tests point WWW_ROOT or REMOTE_CONFIG elsewhere for a while and then put the old
 * value back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using LormeTix.Bridge;
using LormeTix.CrossPromotion;
using LormeTix.Services;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Video;
using Xunit;

// Jobs 11, 19, 20 and 22-27: ads, purchases, remote config, Facebook, social links, sharing, cross-promotion;
// then the rules of the ads, the purchases and the cross-promotion.
public class ServiceTests : GameTest
{
    /// <summary>
    /// This game's store page, opened by Rate and sent as the subject of a share.
    /// </summary>
    const string GamePage = "http://play.google.com/store/apps/details?id=com.lormetix.knifefruit";
    const string FanInterstitial = "[fan] interstitial shown: test-fan-intersitial";
    const string VungleRewarded = "[vungle] ad played: test-vungle-rewarded";

    static IAPController Iap { get { return Get<IAPController>("IAP"); } }
    static VideoPlayer Video { get { return Get<VideoPlayer>("PnlVideo"); } }
    /// <summary>
    /// Path of a file under the directory named by WWW_ROOT.
    /// </summary>
    static string Www(string file) { return Path.Combine(Environment.GetEnvironmentVariable("WWW_ROOT"), file); }

    string Since(int mark) { return Log.Substring(mark); }

    /// <summary>The lines of the log since the mark that start with the prefix, the prefix taken off.</summary>
    string[] Lines(int mark, string prefix)
    {
        // Multiline mode anchors the match at each log line; the lazy group with \r?$ leaves out a
        // carriage return before the line end, so it never ends up in the values.
        return Regex.Matches(Since(mark), "^" + Regex.Escape(prefix) + "(.*?)\r?$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }

    string[] AdsShown(int mark)
    {
        // Keeps whole lines that start with one of the four network tags, without any trailing
        // carriage return, in log order.
        return Regex.Matches(Since(mark), @"^\[(admob|fan|unityads|vungle)\].*?(?=\r?$)", RegexOptions.Multiline).Select(m => m.Value).ToArray();
    }

    static UnityStringEvent Recorder(List<string> paid)
    {
        // The callback appends each product id it receives to paid.
        var done = new UnityStringEvent();
        done.AddListener(paid.Add);
        return done;
    }

    void PromotionShown()
    {
        Until(() => Shown("PromoIcon") && Shown("PromoBanner") && Shown("PnlVideo"));
    }

    static int[] Rotation()
    {
        // Reads ShowCount, ShowingPackage and IDDangSuDung from PlayerPrefs, in that order.
        return new[] { PlayerPrefs.GetInt("ShowCount"), PlayerPrefs.GetInt("ShowingPackage"), PlayerPrefs.GetInt("IDDangSuDung") };
    }

    [Fact]
    public void Job11_RewardedAdOnTheMenuAndOnTheEndPanelPays50Coins()
    {
        int coins = Coins, mark = Log.Length;
        Press("MainMenu", "Cong50Coin");
        Assert.Equal(coins + 50, Coins);
        Assert.Equal(Coins.ToString(), Text("TxtCoin"));

        Press("MainMenu", "PlayGame");
        GiveUp();
        Assert.True(Shown("PnlEndGame") && Shown("BtnWatchVideoGet50c"));
        coins = Coins;
        Press("GamePlayCTl", "Cong50Coin");
        Assert.Equal(coins + 50, Coins);
        Assert.False(Shown("BtnWatchVideoGet50c"));
        // Both rewarded ads, on the menu and on the end panel, come from the same rewarded
        // placement, and the end panel's button hides after use.
        Assert.Equal(new[] { VungleRewarded, VungleRewarded }, AdsShown(mark));
    }

    [Fact]
    public void Job19_RemoveAdsIsDeclinedUnpaidOnceOwnedNoBannerNorInterstitialButRewardedStays()
    {
        int mark = Log.Length;
        Press("MainMenu", "RemoveAds1");
        Press("MainMenu", "RemoveAds2");
        // Both remove-ads products are declined, so both flags stay -1 and both buttons stay
        // shown.
        Assert.Equal(new[] { "remove_ads_199 declined", "remove_ads_299 declined" }, Lines(mark, "store: purchase of "));
        Assert.Equal(new[] { -1, -1 }, new[] { Func.instance.RemoveAds1, Func.instance.RemoveAds2 });
        Assert.True(Shown("BtnRemoveAds1") && Shown("BtnRemoveAds2"));

        // Owning remove_ads_299 sets its flag and hides its button, even after a restart; past 31
        // s a game and a give-up log no banner or interstitial, only the rewarded ad.
        Pay("remove_ads_299");
        Assert.Equal(1, Func.instance.RemoveAds2);
        Assert.False(Shown("BtnRemoveAds2"));

        mark = Log.Length;
        Start();
        Assert.False(Shown("BtnRemoveAds2"));
        Wait(31);
        Press("MainMenu", "PlayGame");
        GiveUp();
        Press("GamePlayCTl", "Cong50Coin");
        Assert.Equal(new[] { VungleRewarded }, AdsShown(mark));
    }

    [Fact]
    public void Job20_RateFacebookInstagramTermsAndPolicyOpenTheirPagesFbAndIgPayOnce()
    {
        int coins = Coins, mark = Log.Length;
        // Setting is pressed before and after Rate, terms and policy, and Fb and IG are pressed
        // twice each; every press still opens its page, but coins rise by only 100 in all and the
        // Done marks take the place of the Reward marks.
        foreach (string button in new[] { "Fb", "IG", "Setting", "Rate", "Termofservices", "Policy", "Setting", "Fb", "IG" }) Press("MainMenu", button);
        string fb = "https://www.facebook.com/example-studio-page", ig = "https://www.instagram.com/example_studio/";
        Assert.Equal(new[] { fb, ig, GamePage, "http://publisher.example/terms-of-service/", "http://publisher.example/privacy-policy/", fb, ig },
            Lines(mark, "Application.OpenURL: "));
        Assert.Equal(coins + 100, Coins);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Func.instance.Rate, Func.instance.Fb, Func.instance.IG });
        Assert.True(Shown("Done") && Shown("Done#2") && !Shown("Reward") && !Shown("Reward#2"));
    }

    [Fact]
    public void Job22_AdIdsAndTheRemoteOrderReachTheNetworksBannerInterstitialOncePerIntervalRewarded()
    {
        // Each network's ids are logged in one pattern built from the network name.
        foreach (string n in new[] { "admob", "fan", "unity", "vungle" })
            Assert.Contains(string.Format("{0}: test-{0}-app-test-{0}-banner-test-{0}-intersitial-test-{0}-rewarded-test-{0}-native", n), Log);
        // The ad order text served for this game appears in the log as it was fetched.
        Assert.Contains(File.ReadAllText(Www("config.example/GameAndroid/android_knife_throw_legend.txt")).Trim(), Log);
        Assert.Contains("[admob] banner shown: test-admob-banner", Log);

        // timeIntersitialDefault is 30 s: none in the first 30 s, then one at 30 s, none 29 s after it, one 31 s after it.
        int mark = Log.Length;
        Press("MainMenu", "PlayGame");
        GiveUp();
        // The first give-up falls within the first 30 s; replays at 30, 59 and 61 s show
        // interstitials at 30 and 61 only, and the rewarded ad follows.
        foreach (float at in new[] { 30, 59, 61 })
        {
            Until(() => Time.time >= at, 30);
            Press("MainMenu", "ReplayGame");
            GiveUp();
        }
        Press("GamePlayCTl", "Cong50Coin");
        Assert.Equal(new[] { FanInterstitial, FanInterstitial, VungleRewarded }, AdsShown(mark));
    }

    [Fact]
    public void Job23_ProductsReachTheStoreUnpaidNoCallbackPaidCallsBackAndLogsThePriceRestoreAnswers()
    {
        var prices = new Dictionary<string, string> {
            { "remove_ads_199", "1.99" }, { "remove_ads_299", "2.99" }, { "knife_pack_1_099", "0.99" }, { "knife_pack_2_199", "1.99" },
            { "knife_pack_3_299", "2.99" }, { "knife_pack_4_499", "4.99" }, { "gamebg_099", "0.99" }, { "game_vip_599", "5.99" },
            { "coin_1500_099", "0.99" }, { "coin_5400_299", "2.99" }, { "coin_8000_499", "4.99" } };
        var paid = new List<string>();
        int mark = Log.Length;
        // Each product is declined the first time, with no callback.
        foreach (string id in prices.Keys) Iap.BuyProduct(id, Recorder(paid));
        Assert.Equal(prices.Keys.Select(id => id + " declined"), Lines(mark, "store: purchase of "));
        Assert.Empty(paid);

        mark = Log.Length;
        // Then each is paid at once, so the callback list matches the ids, and each purchase logs
        // its price, such as 0.99 for knife_pack_1_099.
        foreach (string id in prices.Keys)
        {
            Iap.BuyProduct(id, Recorder(paid));
            Pay(id);
        }
        Assert.Equal(prices.Keys, paid);
        Assert.Equal(prices.Values, Lines(mark, "[facebook] purchase logged: "));

        // Restore isn't supported on Android and logs a failure.
        Iap.RestorePurchases();
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", Since(mark));
    }

    [Fact]
    public void Job24_RemoteConfigFetchIsHandledAndTheTokenLogged()
    {
        Until(() => Log.Contains("Remote data loaded and ready"));
        Assert.Contains("Fetching data...", Log);
        Assert.Contains("Fetch completed successfully!", Log);
        Assert.Matches("Received Registration Token: [0-9a-f]{32}", Log);

        // A show_ads_duration of 45, fetched after the ad config, is the interstitial interval: none at 30 s, one at 45 s.
        string config = Path.Combine(Application.temporaryCachePath, "remote-config.json"), was = Environment.GetEnvironmentVariable("REMOTE_CONFIG");
        // The override file goes into the temporary cache, and REMOTE_CONFIG points at it only for
        // the Init call before it gets its old value back.
        Directory.CreateDirectory(Application.temporaryCachePath);
        File.WriteAllText(config, "{\"show_ads_duration\":\"45\"}");
        Environment.SetEnvironmentVariable("REMOTE_CONFIG", config);
        int mark = Log.Length;
        Get<FirebaseController>("Firebase").Init();
        Environment.SetEnvironmentVariable("REMOTE_CONFIG", was);
        Until(() => Since(mark).Contains("Remote data loaded and ready"));
        // Up to 30 s no interstitial shows; at 45 s the replay shows one.
        Until(() => Time.time >= 30, 40);
        Press("MainMenu", "PlayGame");
        Assert.Empty(AdsShown(mark));
        GiveUp();
        Until(() => Time.time >= 45, 20);
        Press("MainMenu", "ReplayGame");
        Assert.Equal(new[] { FanInterstitial }, AdsShown(mark));
    }

    [Fact]
    public void Job25_FacebookSdkIsInitialisedThenTheAppActivatedOnTheNextStart()
    {
        int mark = Log.Length;
        // A restart logs the app as activated.
        Start();
        Assert.Contains("[facebook] app activated", Since(mark));
    }

    [Fact]
    public void Job26_ShareWritesAScreenSizedPngAndHandsItToTheShareSheet()
    {
        ServiceController.instance.Social.ShareGame();
        Until(() => Log.Contains("[share] "));
        string file = Path.Combine(Application.temporaryCachePath, "shared img.png");
        byte[] png = File.ReadAllBytes(file);
        // Reads a big-endian 32-bit integer at offset i, the byte order PNG uses.
        Func<int, int> at = i => png[i] << 24 | png[i + 1] << 16 | png[i + 2] << 8 | png[i + 3];
        // Bytes 1 to 3 of the PNG signature spell PNG, and the header's width and height at
        // offsets 16 and 20 must match the screen.
        Assert.Equal("PNG", Encoding.ASCII.GetString(png, 1, 3));
        Assert.Equal(new[] { Screen.width, Screen.height }, new[] { at(16), at(20) });
        Assert.Contains("[share] file: " + file + " | subject: " + GamePage + " | text: Game_Name_Here", Log);
    }

    [Fact]
    public void Job27_ThePromotedGamesIconBannerAndVideoAreShownItsStorePageOpensCloseStopsTheVideo()
    {
        PromotionShown();
        var icon = Get<UI2DSprite>("PromoIcon");
        var banner = Get<UI2DSprite>("PromoBanner");
        // The icon is 128x128 and the banner 600x100; the video is cached under the persistent
        // data path with the same bytes as the server's copy.
        Assert.Equal(new[] { 128, 128, 600, 100 }, new[] { icon.width, icon.height, banner.width, banner.height });
        string video = Application.persistentDataPath + "/promoone.mp4";
        Assert.Equal(video, Video.url);
        Assert.Equal(File.ReadAllBytes(Www("promo-data.example/promoone.mp4")), File.ReadAllBytes(video));
        Assert.True(Shown("PnlVideo"));

        int mark = Log.Length;
        Press("ADsPromotion", "clickCrossPromotionGame");
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.example.promoone" }, Lines(mark, "Application.OpenURL: "));
        Press("ADsPromotion", "CloseVideo");
        Assert.False(Shown("PnlVideo"));

        // A video and icon the server can't send are not kept: the next start downloads them.
        string root = Path.Combine(Application.temporaryCachePath, "www"), was = Environment.GetEnvironmentVariable("WWW_ROOT");
        // Copies the served files into a temporary root, leaving out the promoted game's video and
        // icon, then deletes the cached video and restarts against that root.
        foreach (string f in Directory.GetFiles(was, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(root, Path.GetRelativePath(was, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            if (!f.EndsWith("promoone.mp4") && !f.EndsWith("promoone-icon.png")) File.Copy(f, to);
        }
        File.Delete(video);
        Environment.SetEnvironmentVariable("WWW_ROOT", root);
        Start();
        Until(() => Shown("PromoBanner"));
        // The sleep and the short wait let the failed downloads settle before the check that no
        // video was kept and no icon is shown.
        Thread.Sleep(100);
        Wait(0.1f);
        Environment.SetEnvironmentVariable("WWW_ROOT", was);
        Assert.False(File.Exists(video) || Shown("PromoIcon"));
        // ShowCount 0 makes the next start fetch again with the real root, and the video is
        // downloaded once more.
        PlayerPrefs.SetInt("ShowCount", 0);
        Start();
        Until(() => Shown("PromoIcon") && Video.url == video);
        Assert.Equal(File.ReadAllBytes(Www("promo-data.example/promoone.mp4")), File.ReadAllBytes(video));
    }

    [Fact]
    public void Ads_OffAndUnknownNamesAreSkippedAndRewardedFallsThroughToTheNextReadyNetwork()
    {
        // The settings without Vungle's rewarded placement: Vungle has no rewarded ad to show.
        string ids = ((TextAsset)Resources.Load("AdIds")).text.Replace("\"test-vungle-rewarded\"", "\"\"");
        var ads = ServiceController.instance.Advertisement;
        ads.SetAdIDs(JSON.Parse(ids)["Android"]);
        // Each order string is tried left to right: OFF and the unknown NOPE are skipped, and
        // rewarded goes past VUNGLE, which has no placement, to ADMOB.
        ads.SetAdsData("OFF-NOPE-UNITY", "OFF-NOPE-UNITY", "OFF-NOPE-VUNGLE-ADMOB", 0, 0, 0);
        int coins = Coins, mark = Log.Length;
        BridgeController.instance.ShowBannerAd();
        Press("MainMenu", "Cong50Coin");
        Press("MainMenu", "PlayGame");
        // Banner and interstitial both reach UNITY, and the rewarded ad still pays 50.
        Assert.Equal(new[] { "[unityads] banner shown: test-unity-app", "[admob] rewarded video shown: test-admob-rewarded",
            "[unityads] video shown: test-unity-app" }, AdsShown(mark));
        Assert.Equal(coins + 50, Coins);
    }

    [Fact]
    public void Purchases_AnUnknownProductIsLoggedNotBoughtAndNeverCallsBack()
    {
        var paid = new List<string>();
        int mark = Log.Length;
        // An id that isn't among the products logs a failure, reaches no store and never fires the
        // callback.
        Iap.BuyProduct("coin_99999_999", Recorder(paid));
        Assert.Contains("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", Since(mark));
        Assert.DoesNotContain("store:", Since(mark));
        Assert.Empty(paid);
    }

    [Fact]
    public void CrossPromotion_ShownGameRotatesEveryThirdFetchAndWrapsACachedVideoIsNotDownloaded()
    {
        PromotionShown();
        // After the first fetch ShowCount is 1 and the first game is shown.
        Assert.Equal(new[] { 1, 0, 0 }, Rotation());
        string cached = Application.persistentDataPath + "/promoone.mp4";
        // A file already at the cached path is used as the video and isn't overwritten.
        File.WriteAllText(cached, "kept");
        Start();
        PromotionShown();
        Assert.Equal(new[] { 2, 0, 0 }, Rotation());
        Assert.Equal(cached, Video.url);
        Assert.Equal("kept", File.ReadAllText(cached));

        int mark = Log.Length;
        Start();
        PromotionShown();
        // The third fetch wraps ShowCount to 0 and moves both indices to the second game, which
        // the click then opens.
        Assert.Equal(new[] { 0, 1, 1 }, Rotation());
        Press("ADsPromotion", "clickCrossPromotionGame");
        // Setting ShowCount to 2 makes the next fetch wrap again, and with two games the indices
        // go back to 0, so the click opens the first game.
        PlayerPrefs.SetInt("ShowCount", 2);
        Start();
        PromotionShown();
        Assert.Equal(new[] { 0, 0, 0 }, Rotation());
        Press("ADsPromotion", "clickCrossPromotionGame");
        Assert.Equal(new[] { "com.example.promotwo", "com.example.promoone" }, Lines(mark, "Application.OpenURL: https://play.google.com/store/apps/details?id="));
    }

    [Fact]
    public void CrossPromotion_NothingIsPromotedWhenThisGamesEntryIsMissing()
    {
        PromotionShown();
        // Replaces the cross-promotion object with a new Controller set up for a package that
        // isn't listed.
        UnityEngine.Object.Destroy(Player.Find("CrossPromotion"));
        Player.Step();
        var go = new GameObject("CrossPromotion");
        var other = go.AddComponent<Controller>();
        go.AddComponent<Loader>();
        other.Init("com.example.notlisted");
        // Once ShowCount reaches 2 the controller stays inactive and returns no icon, banner,
        // video or store page, so the click opens an empty URL.
        Until(() => PlayerPrefs.GetInt("ShowCount") == 2);
        Assert.False(other.isActive);
        Assert.True(other.GetIcon() == null && other.GetBanner() == null && other.GetVideo() == "" && other.GetStoreURL() == "");
        int mark = Log.Length;
        Press("ADsPromotion", "clickCrossPromotionGame");
        Assert.Equal(new[] { "" }, Lines(mark, "Application.OpenURL: "));
    }
}
