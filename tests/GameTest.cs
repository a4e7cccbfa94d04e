using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each test starts the game as the example does: a fresh engine, empty saved data in a folder of
/// its own, Random seeded, scene 0 loading scene 1, the ad order fetched and applied. A test fails
/// when a game script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter console = new StringWriter();
    readonly TextWriter original = Console.Out;
    readonly string dir = Path.Combine(Path.GetTempPath(), "knife-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Console.SetOut(TextWriter.Synchronized(console));
        Application.persistentDataPath = Path.Combine(dir, "persistent");
        Application.temporaryCachePath = Path.Combine(dir, "cache");
        UnityEngine.Random.InitState(7);
        Launch();
    }

    /// <summary>Starts the game again on the saved data, as a player reopening it.</summary>
    protected void Start()
    {
        PlayerPrefs.Save();
        Launch();
    }

    void Launch()
    {
        Player.Start();
        Until(() => Func.instance != null && MainMenu._instance != null && Log.Contains("VUNGLE-FAN-UNITY-ADMOB"));
    }

    protected string Log { get { return console.ToString(); } }

    /// <summary>Runs frames until the condition holds; background work (downloads, the remote config) gets real time too.</summary>
    protected void Until(Func<bool> condition, float seconds = 10)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int frame = 0; !condition() && (frame < seconds * 60 || clock.ElapsedMilliseconds < 5000); frame++)
        {
            Player.Step();
            if (frame % 10 == 0) Thread.Sleep(1);
        }
        Assert.True(condition(), "waited " + seconds + " s");
    }

    protected static void Wait(float seconds) { Player.Wait(seconds); }
    protected static void Press(string obj, string method) { Player.Press(obj, method); }
    protected static T Get<T>(string name) { return Player.Find(name).GetComponent<T>(); }
    protected static string Text(string label) { return Get<UILabel>(label).text; }
    protected static bool Shown(string name) { return Player.Find(name).activeInHierarchy; }
    protected static int Coins { get { return Func.instance.Coin; } }
    protected static int KnivesShown(string bar) { return Player.Shown(Player.Find(bar).transform); }

    /// <summary>Today's daily missions, already chosen (after the separator a dash, their MissionType names).</summary>
    protected static void SetDailyMissions(string missions)
    {
        PlayerPrefs.SetInt("DayLast", (DateTime.Today - DateTime.MinValue).Days);
        PlayerPrefs.SetString("MissionDaily", missions);
        PlayerPrefs.SetString("IDMissionDaily", "0-1-1-1");
    }

    /// <summary>The circle at the front, where a thrown knife goes.</summary>
    protected static Circle Front()
    {
        Vector3 spawn = Player.Find("TransSinhDao").transform.position;
        foreach (GameObject go in PlayerLoop.Objects)
        {
            Circle c = go.activeInHierarchy ? go.GetComponent<Circle>() : null;
            if (c != null && c.transform.GetChild(0).GetChild(0).gameObject.activeSelf && (c.transform.position - spawn).magnitude < 200) return c;
        }
        return null;
    }

    /// <summary>
    /// Whether an active T with its collider on of the front circle's part (0: the turning holder of
    /// stuck knives, 1: the ring of apples and bombs) stands within margin degrees of angle.
    /// </summary>
    protected static bool At<T>(int part, float angle, float margin) where T : Component
    {
        Circle c = Front();
        Transform parent = c == null ? null : c.transform.GetChild(part);
        for (int i = 0; parent != null && i < parent.childCount; i++)
        {
            Transform t = parent.GetChild(i);
            if (t.GetComponent<T>() == null || !t.gameObject.activeSelf || !t.GetComponent<Collider>().enabled) continue;
            float d = Math.Abs(Player.Angle(c, t.position) - angle) % 360;
            if (Math.Min(d, 360 - d) < margin) return true;
        }
        return false;
    }

    /// <summary>No stuck knife nor bomb stands within margin degrees of angle.</summary>
    protected static bool RimFreeAt(float angle, float margin) { return !At<Knife>(0, angle, margin) && !At<Bomb>(1, angle, margin); }

    /// <summary>The knife is ready and the front circle stands still in its place.</summary>
    protected static bool Ready()
    {
        Circle c = Front();
        return GamePlayCTl._instance._IsStart && c != null && !c.GetComponent<TweenPosition>().enabled;
    }

    /// <summary>Throws the knife once the spot it will hit is clear, and waits for it to land.</summary>
    protected void Throw()
    {
        Until(() => Ready() && RimFreeAt(180, 16));
        Player.Tap();
        Wait(0.1f);
    }

    /// <summary>A throw, then a knife into the one just stuck when it comes round: the continue panel opens.</summary>
    protected void Lose()
    {
        Throw();
        Until(() => Ready() && At<Knife>(0, 180, 4));
        Player.Tap();
        Wait(2.5f);
    }

    /// <summary>A lose, then "No, thanks" once the game shows it: the end panel opens.</summary>
    protected void GiveUp()
    {
        Lose();
        Until(() => Shown("BtnNoThank"));
        Press("GamePlayCTl", "NoThank");
    }

    /// <summary>The store's success callback for the purchase the game just asked for, as a real store pays.</summary>
    protected static void Pay(string id, ProductType type = ProductType.NonConsumable)
    {
        Get<LormeTix.Services.IAPController>("IAP").ProcessPurchase(new PurchaseEventArgs(new Product(id, type)));
    }

    /// <summary>Buys the background in its shop, the store paying, and clicks it: it becomes the game's background.</summary>
    protected void BuyBackground(int id)
    {
        Press("MainMenu", "ShowShopBG");
        Player.Swipe("BGScroll", id - 1);
        Wait(0.3f);
        Press("BGShop", "ClickBuy");
        Pay("gamebg_099", ProductType.Consumable);
        Press("BG" + id, "Click");
        Press("MainMenu", "ShowShopBG");
    }

    /// <summary>Throws at a clear spot until the stage label changes, then lets the next circle move in.</summary>
    protected void BreakCircle()
    {
        string stage = Text("TxtStage");
        for (int i = 0; i < 20 && Text("TxtStage") == stage && !Shown("PnlBossDF"); i++)
        {
            Throw();
            Wait(0.2f);
        }
        Wait(0.5f);
    }

    public void Dispose()
    {
        Console.SetOut(original);
        try { Directory.Delete(dir, true); } catch (IOException) { }
        Assert.Empty(PlayerLoop.errors);
    }
}
