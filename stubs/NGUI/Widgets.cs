// Stand-in for NGUI's widgets: UILabel, UISprite and UI2DSprite keep their state; nothing is drawn.
using UnityEngine;

/// <summary>What the widgets share: the colour, whose a is the widget's alpha (TweenAlpha and TweenColor drive it).</summary>
public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text;
}

public class UISprite : UIWidget
{
    public string spriteName;
    /// <summary>No atlas here, so there is no native size to take.</summary>
    public void MakePixelPerfect() { }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
    public float fillAmount = 1f;
    public int depth, width, height;

    /// <summary>Takes the size of the sprite's rect, when there is a sprite.</summary>
    public void MakePixelPerfect()
    {
        if (sprite2D == null) return;
        width = (int)System.Math.Round(sprite2D.rect.width);
        height = (int)System.Math.Round(sprite2D.rect.height);
    }
}
