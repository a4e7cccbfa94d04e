/*
 * Drives one on/off toggle in the settings panel: sound, vibration or left-hand mode, picked by
 * the serialized button type. Start reads the stored flag from the shared Func instance and sets
 * the sprite and knob position without animating. Each click flips the flag, swaps the sprite and
 * animates the knob, and the left-hand toggle also notifies the gameplay controller.
 */
using UnityEngine;

public class SettingButton : MonoBehaviour
{
    [SerializeField] private TypeButton _typeButton;
    [SerializeField] private UISprite _ImgOnOff;
    [SerializeField] private TweenPosition _TweenMoveImg;
    private void Start()
    {
        switch (_typeButton)
        {
            case TypeButton.Sound:
                // A stored -1 means off. The knob is snapped straight to the tween's end point
                // instead of playing the tween, so it sits where PlayForward would leave it and a
                // later PlayReverse moves it back.
                if (Func.instance.Sound == -1)
                {
                    _ImgOnOff.spriteName = "Off";
                    _ImgOnOff.transform.localPosition = _TweenMoveImg.to;
                }
                else
                {
                    _ImgOnOff.spriteName = "On";
                }
                break;
            case TypeButton.Vibration:
                if (Func.instance.Vibration == -1)
                {
                    _ImgOnOff.spriteName = "Off";
                    _ImgOnOff.transform.localPosition = _TweenMoveImg.to;
                }
                else
                {
                    _ImgOnOff.spriteName = "On";
                }
                break;
            case TypeButton.LeftHand:
                if (Func.instance.LeftHand == -1)
                {
                    _ImgOnOff.spriteName = "Off";
                    _ImgOnOff.transform.localPosition = _TweenMoveImg.to;
                }
                else
                {
                    _ImgOnOff.spriteName = "On";
                }
                break;
            default:
                break;
        }
    }
    public void click()
    {
        switch (_typeButton)
        {
            case TypeButton.Sound:
                // A value of 1 means the setting is on now, so the click turns it off by playing
                // the knob forward; any other value plays the knob in reverse toward the on
                // position.
                if (Func.instance.Sound == 1)
                {
                    _ImgOnOff.spriteName = "Off";
                    _TweenMoveImg.PlayForward();        
                }
                else
                {
                    _ImgOnOff.spriteName = "On";
                    _TweenMoveImg.PlayReverse();
                }
                // The flags are kept as 1 or -1, so multiplying by -1 swaps them. The sprite was
                // already chosen above from the old value.
                Func.instance.Sound *= -1;
                break;
            case TypeButton.Vibration:
                if (Func.instance.Vibration == 1)
                {
                    _ImgOnOff.spriteName = "Off";
                    _TweenMoveImg.PlayForward();
                }
                else
                {
                    _ImgOnOff.spriteName = "On";
                    _TweenMoveImg.PlayReverse();
                }
                Func.instance.Vibration *= -1;
                break;
            case TypeButton.LeftHand:
                if (Func.instance.LeftHand == 1)
                {
                    _ImgOnOff.spriteName = "Off";
                    _TweenMoveImg.PlayForward();
                }
                else
                {
                    _ImgOnOff.spriteName = "On";
                    _TweenMoveImg.PlayReverse();
                }
                Func.instance.LeftHand *= -1;
                // This call comes after the flag is flipped, so any read of LeftHand inside
                // ClickHand gets the new value.
                GamePlayCTl._instance.ClickHand();
                break;
            default:
                break;
        }
    }
    private enum TypeButton
    {
        Sound, Vibration, LeftHand
    }
}
