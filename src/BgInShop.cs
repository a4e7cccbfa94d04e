/*
 * One background tile in the shop. It holds its ID and coin-bonus value, greys itself out while
 * not owned, and rescales every frame by its horizontal distance from a reference transform.
 */
using UnityEngine;

public class BgInShop : MonoBehaviour
{
    public int ID;
    [HideInInspector]
    public Sprite _SpriteBG;
    [SerializeField]
    private UILabel _TxtCost;
    [SerializeField]
    private UILabel _TxtNameBg;


    [HideInInspector]
    public float _PercentXCoin;
    [SerializeField]
    private UILabel _TxtPercentXCoin;
    [SerializeField]
    public GameObject _BGden;
    [SerializeField]
    public GameObject _Border;
    public Transform _TransCheck;
    public float scaledistance = 0.25f;
    public float _min = 0.25f;
    public float _max = 0.5f;

    public void Click()
    {
        // Centres this item in the list; an owned one is then applied as the in-game background.
        BGShop._instance.ClickButton(transform);
        if (Func.instance.BG.Contains(ID))
        {
            BGShop._instance.SetBG(ID);
        }
    }

    public void UnLock()
    {
        // Restores the white tint that SetBgInGame replaces with grey for unowned tiles.
        GetComponent<UI2DSprite>().color = Color.white;
    }


    public void SetBgInGame(string cost, float percentXCoin, string nameBG)
    {
        _TxtCost.text = cost;
        // Caches the tile's own sprite; BGShop shows it in the detail form.
        _SpriteBG = GetComponent<UI2DSprite>().sprite2D;
        _PercentXCoin = percentXCoin;
        _TxtNameBg.text = nameBG;
        if (!Func.instance.BG.Contains(ID))
        {
            GetComponent<UI2DSprite>().color =  new Color32(90,90,90,255);
        }
    }

    void Update()
    {
        if(_TransCheck == null)
        {
            return;
        }

        // Scale is inversely proportional to the clamped distance. With the defaults, a distance
        // up to 0.25 gives 1, 0.4 gives 0.625, and 0.5 or more gives 0.5.
        float distance = Mathf.Abs(_TransCheck.position.x - transform.position.x);
        float clampedDistance = Mathf.Clamp(distance, _min, _max);
        float newScale = scaledistance / clampedDistance;
        transform.localScale = Vector3.one * newScale;
    }


}
