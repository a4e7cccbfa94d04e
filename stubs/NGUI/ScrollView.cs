// Stand-in for NGUI's scroll view and buttons: UIGrid, UIScrollView, UIDragScrollView, UICenterOnChild and UIButtonMessage.
using System;
using UnityEngine;

/// <summary>Lays nothing out here.</summary>
public class UIGrid : MonoBehaviour { }

/// <summary>The host calls onDragStarted and onDragFinished when it swipes the view.</summary>
public class UIScrollView : MonoBehaviour
{
    public Action onDragStarted, onDragFinished;
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;
    public Action onFinished;

    /// <summary>Moves this object (the one holding the items) so that target lands on its parent, the panel's centre.</summary>
    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        transform.position += (transform.parent ? transform.parent.position : Vector3.zero) - target.position;
        onFinished?.Invoke();
    }
}

/// <summary>
/// A button: when its trigger comes (the click, or the press or release of a touch on its object, which
/// the host sends as OnPress and OnClick), it sends functionName to target.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnPress, OnRelease }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnClick() { if (trigger == Trigger.OnClick) Send(); }
    void OnPress(bool isPressed) { if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }
    void Send() { target.SendMessage(functionName); }
}
