using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's part while the game runs: 60 frames a second, the player's taps, button presses and
/// swipes, and the physics contacts of a thrown knife.
/// </summary>
public static class Player
{
    public const float Frame = 1f / 60f;
    // Half-widths, in degrees of the rim, of what a thrown knife meets there.
    const float KnifeWidth = 8f, FruitWidth = 12f;

    /// <summary>A fresh engine with the scenes registered; scene 0 (Loading) starts.</summary>
    public static void Start()
    {
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        string www = Path.Combine(AppContext.BaseDirectory, "www");
        if (Environment.GetEnvironmentVariable("WWW_ROOT") == null) Environment.SetEnvironmentVariable("WWW_ROOT", www);
        if (Environment.GetEnvironmentVariable("REMOTE_CONFIG") == null)
            Environment.SetEnvironmentVariable("REMOTE_CONFIG", Path.Combine(www, "remote-config.json"));
        PlayerLoop.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
    }

    public static void Step(bool tap = false)
    {
        PlayerLoop.Step(Frame, tap);
        Physics();
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / Frame); i > 0; i--) Step();
    }

    public static void Tap() { Step(true); }

    /// <summary>A click on the button on the screen that sends method to the object: a touch down and up on it.</summary>
    public static void Press(string objectName, string method)
    {
        GameObject button = Button(objectName, method);
        if (button == null) return;
        Touch(button, true);
        Touch(button, false);
    }

    /// <summary>The button on the screen (active in the hierarchy) whose UIButtonMessage sends method to the object; else null, said on the console.</summary>
    public static GameObject Button(string objectName, string method)
    {
        GameObject target = Find(objectName);
        if (target == null) { Console.WriteLine("no object " + objectName); return null; }
        if (!target.activeInHierarchy) { Console.WriteLine(objectName + " is not on the screen"); return null; }
        foreach (GameObject go in PlayerLoop.Objects)
            if (go.activeInHierarchy)
                foreach (UIButtonMessage message in go.GetComponents<UIButtonMessage>())
                    if (message.target == target && message.functionName == method) return go;
        Console.WriteLine("no button on the screen sends " + method + " to " + objectName);
        return null;
    }

    /// <summary>What NGUI's camera sends a button that a finger touches (down) or leaves (up, which is also a click).</summary>
    public static void Touch(GameObject button, bool down)
    {
        button.SendMessage("OnPress", down);
        if (!down) button.SendMessage("OnClick");
    }

    /// <summary>A drag on the scroll view that ends with its page-th child in the centre.</summary>
    public static void Swipe(string scrollView, int page)
    {
        GameObject go = Find(scrollView);
        UIScrollView view = go == null || !go.activeInHierarchy ? null : go.GetComponent<UIScrollView>();
        if (view == null) { Console.WriteLine("no scroll view " + scrollView); return; }
        UICenterOnChild center = go.GetComponentInChildren<UICenterOnChild>();
        if (page < 0 || page >= center.transform.childCount) { Console.WriteLine("no page " + page); return; }
        view.onDragStarted?.Invoke();
        center.CenterOn(center.transform.GetChild(page));
        view.onDragFinished?.Invoke();
    }

    /// <summary>The screen: the active panels and the text of every active label.</summary>
    public static string Show()
    {
        var panels = new List<string>();
        var text = new StringBuilder();
        foreach (GameObject go in PlayerLoop.Objects)
        {
            if (!go.activeInHierarchy) continue;
            if (go.name.StartsWith("Pnl")) panels.Add(go.name);
            UILabel label = go.GetComponent<UILabel>();
            if (label != null) text.AppendLine("  " + go.name + ": " + label.text);
            UI2DSprite fill = go.GetComponent<UI2DSprite>();
            if (fill != null && fill.fillAmount < 1) text.AppendLine("  " + go.name + ": filled " + Math.Round(fill.fillAmount * 100) + "%");
            if (go.GetComponent<UIGrid>() != null && go.transform.childCount > 0 && go.transform.GetChild(0).GetComponent<UISprite>() != null)
                text.AppendLine("  " + go.name + ": " + Shown(go.transform) + " of " + go.transform.childCount + " shown");
        }
        return "panels: " + string.Join(", ", panels) + Environment.NewLine + text;
    }

    /// <summary>How many of the grid's children are shown (a knife bar's knives).</summary>
    public static int Shown(Transform grid)
    {
        int n = 0;
        for (int i = 0; i < grid.childCount; i++) if (grid.GetChild(i).gameObject.activeSelf) n++;
        return n;
    }

    public static void Execute(string line)
    {
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float seconds;
        int page;
        if (w.Length == 0) return;
        if (w[0] == "wait" && w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Wait(seconds);
        else if (w[0] == "tap" && w.Length == 1) Tap();
        else if (w[0] == "press" && w.Length >= 3) Press(w[1], string.Join(" ", w, 2, w.Length - 2));
        else if (w[0] == "swipe" && w.Length == 3 && int.TryParse(w[2], out page)) Swipe(w[1], page);
        else if (w[0] == "show" && w.Length == 1) Console.Write(Show());
        else Console.WriteLine("unknown command: " + line);
    }

    /// <summary>An object by its name; NAME#N is the N-th object of that name, in the order they were made.</summary>
    public static GameObject Find(string name)
    {
        int n = 1, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
        foreach (GameObject go in PlayerLoop.Objects)
            if (go.name == name && --n == 0) return go;
        return null;
    }

    // ---------------------------------------------------------------- physics

    // A thrown knife flies straight on; where it reaches a circle's rim, it meets what stands there.
    static void Physics()
    {
        foreach (GameObject go in PlayerLoop.Objects)
        {
            if (go.tag != "Knife" || !go.activeInHierarchy) continue;
            Knife knife = go.GetComponent<Knife>();
            Rigidbody body = go.GetComponent<Rigidbody>();
            Collider collider = go.GetComponent<Collider>();
            if (knife == null || body.isKinematic || body.useGravity || !collider.enabled) continue;
            Vector3 from = go.transform.position, move = body.velocity * Time.deltaTime;
            int steps = Math.Max(1, (int)Math.Ceiling(move.magnitude));
            for (int i = 1; i <= steps; i++)
            {
                go.transform.position = from + move * ((float)i / steps);
                if (Contact(knife)) break;
            }
        }
    }

    static bool Contact(Knife knife)
    {
        Vector3 point = knife.transform.position;
        foreach (GameObject go in PlayerLoop.Objects)
        {
            Circle circle = go.activeInHierarchy ? go.GetComponent<Circle>() : null;
            if (circle == null) continue;
            Transform holder = circle.transform.GetChild(0), ring = circle.transform.GetChild(1);
            Collider wall = null;
            for (int i = 0; i < holder.childCount && wall == null; i++)
                if (holder.GetChild(i).tag == "Wall" && holder.GetChild(i).gameObject.activeInHierarchy) wall = holder.GetChild(i).GetComponent<Collider>();
            Vector3 local = circle.transform.InverseTransformPoint(point);
            if (wall == null || Math.Abs(local.y) > 0.05f || local.x * local.x + local.z * local.z > Scenes.Rim * Scenes.Rim) continue;
            float angle = Angle(circle, point);
            for (int i = 0; i < ring.childCount; i++)
            {
                Collider apple = ring.GetChild(i).GetComponent<Collider>();
                if (ring.GetChild(i).GetComponent<Coin>() != null && apple.enabled && Near(circle, apple, angle, FruitWidth))
                    knife.gameObject.SendMessage("OnTriggerEnter", apple);
            }
            Collider struck = wall;
            for (int i = 0; i < holder.childCount; i++)
            {
                Collider stuck = holder.GetChild(i).GetComponent<Collider>();
                if (holder.GetChild(i).GetComponent<Knife>() != null && holder.GetChild(i) != knife.transform && stuck.enabled && Near(circle, stuck, angle, KnifeWidth))
                    struck = stuck;
            }
            for (int i = 0; i < ring.childCount; i++)
            {
                Collider bomb = ring.GetChild(i).GetComponent<Collider>();
                if (ring.GetChild(i).GetComponent<Bomb>() != null && bomb.enabled && Near(circle, bomb, angle, FruitWidth))
                    struck = bomb;
            }
            knife.gameObject.SendMessage("OnCollisionEnter", new Collision(struck, point));
            return true;
        }
        return false;
    }

    /// <summary>The angle around the circle, in degrees, of a point, as the data's PosiKnife positions give it.</summary>
    public static float Angle(Circle circle, Vector3 point)
    {
        Vector3 local = circle.transform.InverseTransformPoint(point);
        return (float)(Math.Atan2(local.x, local.z) * 180 / Math.PI);
    }

    static bool Near(Circle circle, Collider other, float angle, float width)
    {
        if (!other.gameObject.activeInHierarchy) return false;
        float d = Math.Abs(Angle(circle, other.transform.position) - angle) % 360;
        return Math.Min(d, 360 - d) <= width;
    }
}
