/*
 * Runs the background shop and applies backgrounds in game. Start gathers the active BgInShop
 * children under the centring grid and labels each from its JSON node via Func.instance._BgNode.
 * It then applies the saved Func.instance.BGCurrent. Dragging or clicking recentres an item, and
 * SetButtonNow copies the centred item's data into the detail form. Owned IDs live in
 * Func.instance.BG, and a purchase through BridgeController adds the ID there. SetBG and RandomBG
 * switch the in-game background objects and set Func.instance._CoinBonus from the chosen node's
 * TinhNang value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGShop : MonoBehaviour
{
    [SerializeField]
    private List<BgInShop> _AllBgInShop = new List<BgInShop>();
    /// <summary>
    /// Static handle used by BgInShop.Click; it is assigned in Start.
    /// </summary>
    public static BGShop _instance;
    [SerializeField]
    private UIScrollView _ScrollView;
    [SerializeField]
    private UICenterOnChild _centerOnChild;
    [SerializeField]
    private UI2DSprite _BgShowInForm;
    [SerializeField]
    private UILabel _TxtCost;
    [SerializeField]
    private UILabel _TxtRandom;
    [SerializeField]
    private UILabel _TxtPercentCoin;
    [SerializeField]
    private UILabel _TxtNameBG;
    [SerializeField]
    private GameObject _BtnBuy;
    [SerializeField]
    private GameObject _Lock;
    /// <summary>
    /// In-game background objects, matched by their ID component. SetBG or RandomBG fills this
    /// lazily from _AllBGInGameParent's children.
    /// </summary>
    private List<ID> _AllBGInGame = new List<ID>();
    [SerializeField]
    private List<UI2DSprite> _AllBGGame;

    Coroutine _CoroScroll;

    [SerializeField]
    private TweenScale _TweenScaleSao;

    [SerializeField]
    private List<ParticleSystem> particleSystemsBG;

    private BgInShop _bgInShopCurrent;

    [SerializeField]
    private Transform _AllBGInGameParent;

    void Awake()
    {

    }

	void Start ()
    {
        _instance = this;
        // Default bonus, replaced a few lines later when SetBG applies the current background's
        // value.
        Func.instance._CoinBonus = 100;
        _ScrollView.onDragStarted += _StartDrag;
        _ScrollView.onDragFinished += _OnDragEnd;
        _centerOnChild.onFinished += _DoneSpring;
        // Only active children that carry a BgInShop component are kept, in hierarchy order.
        for (int i = 0; i < _centerOnChild.transform.childCount; i++)
        {
            BgInShop bg = _centerOnChild.transform.GetChild(i).GetComponent<BgInShop>();
            if(bg !=null)
            {
                if(!bg.gameObject.activeSelf)
                {
                    continue;
                }
                _AllBgInShop.Add(bg);
            }
        }
        SetBGInShop();
        SetBG(Func.instance.BGCurrent);
    }

    private void SetBGInShop()
    {
        for (int i = 0; i < _AllBgInShop.Count; i++)
        {
            SimpleJSON.JSONNode nodo = Func.instance._BgNode(_AllBgInShop[i].ID);
            _AllBgInShop[i].SetBgInGame(nodo["Cost"].Value, nodo["TinhNang"].AsFloat, nodo["NameBG"].Value);
        }
    }


    private void _StartDrag()
    {
        // Centring is switched off during a drag so it does not pull the list while the user moves
        // it.
        _centerOnChild.enabled = false;
    }

    private void _OnDragEnd()
    {
        // The form is refreshed only after Delay has switched centring back on, 0.2 s after the
        // drag ends.
        StartCoroutine(Delay());
    }

    private void _DoneSpring()
    {

    }

    public void ClickButton(Transform tran)
    {
        _centerOnChild.CenterOn(tran);
        SetButtonNow();
    }

    /// <summary>
    /// Matches shop items to the centred object by GameObject name, not by ID, and fills the form
    /// from the first match. All background particle effects are stopped first. If nothing is
    /// centred, only that stop happens.
    /// </summary>
    private void SetButtonNow()
    {
        foreach (var item in particleSystemsBG)
        {
            item.Stop();
        }
        foreach (var item in _AllBgInShop)
        {
            if (_centerOnChild.centeredObject == null)
            {
                break;
            }

            if (item.name == _centerOnChild.centeredObject.name)
            {
                _BgShowInForm.sprite2D = item._SpriteBG;

                SimpleJSON.JSONNode node = Func.instance._BgNode(item.ID);
                _TxtCost.text = node["Cost"].Value;
                _TxtRandom.text = "Random:" + node["Random"].Value+"%";
                _TxtPercentCoin.text = node["TinhNang"].Value + "%";
                // The buy button and the lock show only while the ID is missing from the owned
                // list Func.instance.BG.
                _BtnBuy.SetActive(!Func.instance.BG.Contains(item.ID));
                _Lock.SetActive(!Func.instance.BG.Contains(item.ID));
                _TweenScaleSao.ResetToBeginning();
                _TweenScaleSao.PlayForward();
                _TxtNameBG.text = node["NameBG"].Value;
                _bgInShopCurrent = item;

                // Only the selected item keeps its border. IDs 10 and 12 also start
                // particleSystemsBG[0] and [1].
                foreach (var item2 in _AllBgInShop)
                {

                    if (item2.ID == item.ID)
                    {
                        item2._Border.SetActive(true);

                        if (item2.ID == 10)//hen dom
                        {
                            particleSystemsBG[0].Play(true);
                        }
                        else if (item2.ID == 12)//flaming
                        {
                            particleSystemsBG[1].Play(true);
                        }                       
                    }
                    else
                        item2._Border.SetActive(false);
                }

                break;
            }
        }
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(.2f);
        _centerOnChild.enabled = true;
        SetButtonNow();
    }

    public void ClickBuy()
    {
        // mua hàng
        UnityStringEvent receipt = new UnityStringEvent();
        // When the receipt fires, the ID is removed from BGVip if present and appended to BG. Both
        // lists are then written back through Func.instance before the item is unlocked.
        receipt.AddListener((result) =>
        {
            List<int> BGCache = Func.instance.BG;
            List<int> BGCacheVip = Func.instance.BGVip;
            if (BGCacheVip.Contains(_bgInShopCurrent.ID))
            {
                BGCacheVip.Remove(_bgInShopCurrent.ID);

            }
            Func.instance.BGVip = BGCacheVip;
            BGCache.Add(_bgInShopCurrent.ID);
            Func.instance.BG = BGCache;
            _Lock.SetActive(false);
            _bgInShopCurrent.UnLock();
            _BtnBuy.SetActive(false);
        });
        // Every background is bought under this same product ID.
        string idProduct = "gamebg_099";
        LormeTix.Bridge.BridgeController.instance.PurchaseProduct(idProduct, receipt);
    }


    /// <summary>
    /// Picks the in-game background. With more than five owned and ISrandom set, a roll of 90 or
    /// more gives ID 1; otherwise an owned ID above 5 is drawn uniformly. Example: owned
    /// {1,2,3,4,5,7,12} and a roll of 40 gives 7 or 12. Without ISrandom, idrandom is used. With
    /// five or fewer owned, an ID from 1 to 5 is drawn.
    /// </summary>
    public void RandomBG(bool ISrandom,int idrandom = 0,bool useTween = false)
    {
        if(_AllBGInGame.Count == 0)
        {
            for (int i = 0; i < _AllBGInGameParent.childCount; i++)
            {
                ID id = _AllBGInGameParent.GetChild(i).GetComponent<ID>();
                if (id != null)
                {
                    _AllBGInGame.Add(id);
                }
            }
        }

        if (Func.instance.BG.Count > 5)
        {
            float _percent = Random.Range(0, 100f);
            int id = 0;
            if (ISrandom)
            {
                if (_percent >= 90)
                {
                    id = 1;
                }
                else
                {
                    List<int> list = Func.instance.BG;
                    List<int> _Candidates = new List<int>();
                    foreach (var item in list)
                    {
                        if (item > 5)
                        {
                            _Candidates.Add(item);
                        }
                    }

                    if (_Candidates.Count > 1)
                    {
                        id = _Candidates[Random.Range(0, _Candidates.Count)];
                    }
                    else
                    {
                        id = _Candidates[0];
                    }
                }
            }
            else
            {
                id = idrandom;
            }

            SimpleJSON.JSONNode nodo = Func.instance._BgNode(id);
            Func.instance._CoinBonus = nodo["TinhNang"].AsFloat;
            Sprite _SpriteBG = null;
            foreach (var item in _AllBGInGame)
            {
                if (id == item._ID)
                {
                    UI2DSprite _SpriteA = item.GetComponent<UI2DSprite>();
                    _SpriteBG = _SpriteA.sprite2D;
                    _SpriteA.color = Color.white;
                    // The chosen background is drawn at depth 9, under the others at 10, so a
                    // fading old background stays on top while its TweenAlpha plays.
                    _SpriteA.depth = 9;
                    item.gameObject.SetActive(true);
                }
                else
                {
                    UI2DSprite _SpriteA = item.GetComponent<UI2DSprite>();
                    _SpriteA.depth = 10;
                    // Without tweening, the other backgrounds are hidden at once. With it, only
                    // the active ones restart their alpha tween, and they stay active.
                    if (!useTween)
                    {
                       
                        item.gameObject.SetActive(false);
                    }
                    else if(item.gameObject.activeSelf)
                    {                        
                        TweenAlpha a = item.GetComponent<TweenAlpha>();
                        a.ResetToBeginning();
                        a.PlayForward();
                        
                    }
                    
                }
            }
            // The mirror sprites get the chosen sprite, or null when no object has the ID.
            for (int i = 0; i < _AllBGGame.Count; i++)
            {
                _AllBGGame[i].sprite2D = _SpriteBG;
            }
        }
        else
        {
            // Integer Random.Range excludes its upper bound, so this yields 1 to 5. This branch
            // leaves _AllBGGame unchanged.
            int id = Random.Range(1, 6);
            SimpleJSON.JSONNode nodo = Func.instance._BgNode(id);
            Func.instance._CoinBonus = nodo["TinhNang"].AsFloat;
            foreach (var item in _AllBGInGame)
            {
                if (id == item._ID)
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
        }


    }

    

    /// <summary>
    /// Makes ID the current background and saves it to Func.instance.BGCurrent. It sets the coin
    /// bonus, shows only the matching object and copies that object's sprite to _AllBGGame, or null
    /// if nothing matches.
    /// </summary>
    public void SetBG(int ID)
    {
        if (_AllBGInGame.Count == 0)
        {
            for (int i = 0; i < _AllBGInGameParent.childCount; i++)
            {
                // global:: is needed because the parameter named ID hides the ID type here.
                global::ID id = _AllBGInGameParent.GetChild(i).GetComponent<global::ID>();
                if (id != null)
                {
                    _AllBGInGame.Add(id);
                }
            }
        }
		

        Func.instance.BGCurrent = ID;
        SimpleJSON.JSONNode nodo = Func.instance._BgNode(ID);
        Func.instance._CoinBonus = nodo["TinhNang"].AsFloat;
        Sprite _SpriteBG = null;
        foreach (var item in _AllBGInGame)
        {
            if (ID == item._ID)
            {
                item.gameObject.SetActive(true);
                _SpriteBG = item.GetComponent<UI2DSprite>().sprite2D;
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < _AllBGGame.Count; i++)
        {
            _AllBGGame[i].sprite2D = _SpriteBG;
        }
    }
}
