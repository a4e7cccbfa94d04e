/*
 * Shows cross-promotion content from the LormeTix Controller singleton. At Start it subscribes to
 * the banner, video, icon and metadata events and calls Init. Each handler then pulls the loaded
 * asset from Controller.instance into an NGUI sprite or the VideoPlayer. A second set of
 * listeners, added after Init, switches the matching object on. Public methods open the store page
 * and close the video panel.
 */
using UnityEngine;
using LormeTix.CrossPromotion;
using UnityEngine.Video;
using UnityEngine.UI;

public class ADsPromotion : MonoBehaviour
{
    public UI2DSprite sprIcon;
    public UI2DSprite sprBanner;
    public VideoPlayer videoPlayer;
    public GameObject _PnlVideo;
    private void Start()
    {
        // The content handlers are registered before Init, so they are already attached when
        // loading begins.
        Controller.instance.bannerReady.AddListener(ShowBanner);
        Controller.instance.videoReady.AddListener(ShowVideo);
        Controller.instance.iconReady.AddListener(ShowIcon);
        Controller.instance.metadataReady.AddListener(MetadataReady);
        Controller.instance.Init("com.lormetix.knifefruit");
        // These are added after the content handlers for the same events, so each object is
        // switched on after its content is assigned.
        Controller.instance.bannerReady.AddListener(ActiveBanner);
        Controller.instance.videoReady.AddListener(ActiveVideo);
        Controller.instance.iconReady.AddListener(ActiveIcon);
    }


    private void ActiveIcon()
    {
        sprIcon.gameObject.SetActive(true);
    }

    private void ActiveBanner()
    {
        sprBanner.gameObject.SetActive(true);
    }

    private void ActiveVideo()
    {
        _PnlVideo.gameObject.SetActive(true);
    }


    private void MetadataReady(int result)
    {
        // Stores the metadata result as an int in PlayerPrefs under the key IDDangSuDung.
        PlayerPrefs.SetInt("IDDangSuDung", result);
    }

    private void ShowIcon()
    {
        Texture2D texture = Controller.instance.GetIcon();
        if (texture == null)
        {
            Debug.Log("No Icon");
            return;
        }
        // The rect spans the whole texture, and the 0.5,0.5 pivot centres the sprite.
        var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
        sprIcon.sprite2D = sprite;
        sprIcon.MakePixelPerfect();
        // MakePixelPerfect sizes the widget to the texture, then the icon is forced to 128 by 128
        // whatever the source size. The banner keeps its native size.
        sprIcon.width = sprIcon.height = 128;
    }

    private void ShowBanner()
    {
        Texture2D texture = Controller.instance.GetBanner();
        if (texture == null)
        {
            Debug.Log("No Banner");
            return;
        }
        var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
        sprBanner.sprite2D = sprite;
        sprBanner.MakePixelPerfect();
    }

    private void ShowVideo()
    {
        string url = Controller.instance.GetVideo();
        if (string.IsNullOrEmpty(url))
        {
            Debug.Log("No Video");
            return;
        }
        videoPlayer.url = Controller.instance.GetVideo();
        videoPlayer.Play();
    }

    public void clickCrossPromotionGame()
    {
        string store = Controller.instance.GetStoreURL();
        Application.OpenURL(store);
    }

	public void CloseVideo()
    {
        _PnlVideo.SetActive(false);
        videoPlayer.Stop();
    }
}
