/*
 * Builds and runs the knife shop: 60 buttons on paged grids, previews of the selected knife, paid
 * random unlocks per page, pack pages, a VIP purchase and an end-of-game offer. Owned knives, the
 * equipped knife and coins live on the shared Func instance; each unlock reads
 * Func.instance.Weapon, appends to it and assigns the list back. _CurentBtnShop holds the
 * highlighted button. SetCoinMustGetWeapon must run for a page before ClickUnlockRandom, since it
 * sets the price and the pool to draw from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopKnife : MonoBehaviour
{
    public static ShopKnife _instance;
    [SerializeField] private BtnKnifeInShop _btnKnifeInShopPrefab;
    [SerializeField] private List<BtnKnifeInShop> _AllBtnKnifes;
    [SerializeField] private List<UIGrid> _AllGridParents;
    [SerializeField] private List<ID> AllKnifeShows;
    [SerializeField] private UIScrollView scrollView;
    private BtnKnifeInShop _CurentBtnShop;
    [SerializeField] private UILabel _TxtNumKnifeHave;
    [SerializeField] private Transform _Knife3dShow;
    [SerializeField] private Transform _KnifeShowInShop;
    [SerializeField] private UILabel _TxtCoin;
    [SerializeField] private Transform _TranParentRandom;
    [SerializeField] private GameObject _BoxChan;
    [SerializeField] private GamePlayCTl _gamePlayCTl;
    [SerializeField] private GameObject _BtnUnLock;
    [SerializeField] private GameObject _BtnWatchVideo;
    [SerializeField] private UILabel _TxtGetForApple;
    [SerializeField] private List<UITweener> _TweenInshopWhenKeoTab;
    [SerializeField] private GameObject _PnlShowDao;
    [SerializeField] private List<UITweener> _TweenButtonInshopWhenKeoTab;
    [SerializeField] private UIButtonMessage _BtnUnLockPack;
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private AudioClip _SoundTakeKnife;
    [SerializeField] private AudioClip _SoundSpin;

    [Space(30)]
    [Header("Unlock knife after end game")]
    [SerializeField] private Transform _ParentShowDaoEndGame;
    [SerializeField] private GameObject _PnlShowBuyEndGame;

    /// <summary>
    /// Knife ID chosen by SetKnifeShowEndGame and bought by UnlockKnifeNew; 0 means no offer.
    /// </summary>
    private int IdUnLock;
    /// <summary>
    /// Price of a random unlock on the current page. SetCoinMustGetWeapon sets it,
    /// ClickUnlockRandom checks it and _Random charges it.
    /// </summary>
    private int CoinMustPay = 250;
    private int _PageNow = -1;
    /// <summary>
    /// Random-unlock prices for the coin pages, read after SetCoinMustGetWeapon has skipped the two
    /// pack pages.
    /// </summary>
    private int[] Coin = new int[] { 250,250,500,500,1000 };
    // Start is called before the first frame update
    List<ID> _AllKnifeShowEndGame = new List<ID>();
    void Start()
    {
        _instance = this;
        CreateKnife();
    }
    /// <summary>
    /// Selects a button and updates the previews. The 3D knife and the knife bar sprite change only
    /// when the knife is owned, but the shop preview model always switches to the matching ID and
    /// takes the button's material.
    /// </summary>
    public void ShowInform(string spriteName, int id, BtnKnifeInShop btnKnifeInShop)
    {
        // The previously highlighted button is cleared first, so _CurentBtnShop must already hold
        // a button; CreateKnife sets it just before its own call.
        if(btnKnifeInShop != _CurentBtnShop)
        {
            _CurentBtnShop.ShowSpriteSelect(false);
        }
        _CurentBtnShop = btnKnifeInShop;
        if (Func.instance.Weapon.Contains(id))
        {
            for (int k = 0; k < _Knife3dShow.childCount; k++)
            {
                if(_Knife3dShow.GetChild(k).GetComponent<ID>() != null)
                {
                    int idKnife = _Knife3dShow.GetChild(k).GetComponent<ID>()._ID;
                    if (idKnife == id)
                    {
                        _Knife3dShow.GetChild(k).gameObject.SetActive(true);
                    }
                    else
                    {
                        _Knife3dShow.GetChild(k).gameObject.SetActive(false);
                    }
                }            
            }
            _gamePlayCTl.SetSpriteKnifeBar(spriteName);
        }
        for (int k = 0; k < _KnifeShowInShop.childCount; k++)
        {
            int idKnife = _KnifeShowInShop.GetChild(k).GetComponent<ID>()._ID;
            if (idKnife == id)
            {
                _KnifeShowInShop.GetChild(k).gameObject.SetActive(true);
                _KnifeShowInShop.GetChild(k).GetComponent<MeshRenderer>().material = btnKnifeInShop._Mate;
            }
            else
            {
                _KnifeShowInShop.GetChild(k).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Creates 60 buttons from data rows 1 to 60, twelve per grid. Buttons 0 to 11 go to grid 0, 12
    /// to 23 to grid 1, and so on, so five grids are needed.
    /// </summary>
    void CreateKnife()
    {
        int k = 0;
        int Number = 60;
        int t = 0;
        for (int i = 0; i < Number; i++)
        {
            BtnKnifeInShop BtnKnife = Instantiate(_btnKnifeInShopPrefab, _AllGridParents[k].transform);
            _AllBtnKnifes.Add(BtnKnife);
            var node = Func.instance.NodeWeaponShop(i + 1);
            int ID = node["ID"].AsInt;
            string NameImg = node["NameSprite"].Value;
            BtnKnife._IsVip = node["Vip"] == 1;
            BtnKnife.SetData(ID, this, NameImg, scrollView);
            // The button for the equipped weapon becomes the current one and is shown in the
            // previews.
            if (Func.instance.CurrentWeapon == ID)
            {
                _CurentBtnShop = BtnKnife;
                BtnKnife.ShowSpriteSelect(true);
                ShowInform(NameImg, ID, _CurentBtnShop);
            }
            t++;
            if (t >= 12)
            {
                k++;
                t = 0;
            }
        }
        foreach(UIGrid grid in _AllGridParents)
        {
            grid.enabled = true;
        }
        // The count label shows owned knives out of the fixed 60, for example 7/60.
        _TxtNumKnifeHave.text = Func.instance.Weapon.Count.ToString() + "/60";
    }
    /// <summary>
    /// Reverses the shop tweens to bring in the random-unlock view; the knife panel appears only
    /// when tween 1 finishes.
    /// </summary>
    public void PlayTween()
    {
        foreach (var Tween in _TweenInshopWhenKeoTab)
        {
            Tween.PlayReverse();
        }
        _TweenInshopWhenKeoTab[1].SetOnFinished(delegate
        {
            _PnlShowDao.SetActive(true);
        });
        foreach (var Button in _TweenButtonInshopWhenKeoTab)
        {
            Button.PlayReverse();
        }
    }
    /// <summary>
    /// Plays the same tweens forward, hides the panel at once and removes the finish callback so
    /// that a later finish does not reopen it.
    /// </summary>
    public void UnTween()
    {
        foreach (var Tween in _TweenInshopWhenKeoTab)
        {
            Tween.PlayForward();
        }
        _PnlShowDao.SetActive(false);
        _TweenInshopWhenKeoTab[1].onFinished.Clear();
        foreach (var Button in _TweenButtonInshopWhenKeoTab)
        {
            Button.PlayForward();
        }
    }

    /// <summary>
    /// Called with the centered page index from the scroll view. Pages 1, 2, 7 and 8 are pack
    /// pages, and every other page is a random-unlock page with a price.
    /// </summary>
    public void SetCoinMustGetWeapon(int i, Transform trans)
    {
        // Returning early on the same page stops the tweens and buttons from replaying when the
        // scroll settles on that page again.
        if(i == _PageNow)
        {
            return;
        }
        _PageNow = i;
        if (i == 1 || i == 2 || i == 7 || i == 8)
        {
            _BtnUnLock.SetActive(false);
            _BtnWatchVideo.SetActive(false);
            _TxtGetForApple.text = "Knife Pack";
            foreach (var Tween in _TweenInshopWhenKeoTab)
            {
                Tween.PlayForward();
            }
            _PnlShowDao.SetActive(false);
            _TweenInshopWhenKeoTab[1].onFinished.Clear();
            foreach (var Button in _TweenButtonInshopWhenKeoTab)
            {
                Button.PlayForward();
            }
            // The pack component is expected two levels below the page transform. The unlock
            // button's message target points at it only while the pack is not owned.
            var pack = trans.GetChild(0).GetChild(0).GetComponent<BtnPack>();
            if (!Func.instance.Pack.Contains(pack.ID))
            {
                _BtnUnLockPack.gameObject.SetActive(true);
                _BtnUnLockPack.target = pack.gameObject;
            }
            else
            {
                _BtnUnLockPack.gameObject.SetActive(false);
            }
        }
        else
        {
            // Subtracting 2 skips pack pages 1 and 2 in the price table: page 0 costs 250, page 3
            // costs 250, pages 4 and 5 cost 500 and page 6 costs 1000.
            if (i > 1)
            {
                i -= 2;
            }
            _TxtCoin.text = Coin[i].ToString();
            CoinMustPay = Coin[i];
            // The page transform becomes the pool that _Random draws from.
            _TranParentRandom = trans;
            _BtnUnLock.SetActive(true);
            _BtnWatchVideo.SetActive(true);
            _TxtGetForApple.text = "Get for apples";
            _PnlShowDao.SetActive(true);
            foreach (var Tween in _TweenInshopWhenKeoTab)
            {
                Tween.PlayReverse();
            }
            _TweenInshopWhenKeoTab[1].SetOnFinished(delegate
            {
                _PnlShowDao.SetActive(true);
            });
            foreach (var Button in _TweenButtonInshopWhenKeoTab)
            {
                Button.PlayReverse();
            }
        }
        
    }
    /// <summary>
    /// Does nothing when coins are below the page price. The coins are charged inside _Random, and
    /// only when there is a knife to give.
    /// </summary>
    public void ClickUnlockRandom()
    {
        if(Func.instance.Coin < CoinMustPay)
        {
            return;
        }
        // WaitForSeconds runs on scaled time, so timeScale is set to 1 to let the spin coroutine
        // advance.
        Time.timeScale = 1;
        StartCoroutine(_Random());
        MainMenu._instance.CheckIfEnoughMoneyToBuyKnife();
    }
    /// <summary>
    /// Picks an unowned, non-VIP knife from the current page with a short spin. It then grants,
    /// equips and previews the knife, blinks its highlight and updates the count.
    /// </summary>
    IEnumerator _Random()
    {
        float time = 1;
        int random = 0;
        List<BtnKnifeInShop> ListRandom = new List<BtnKnifeInShop>();
        for (int j = 0; j < _TranParentRandom.childCount; j++)
        {
            BtnKnifeInShop btnRandom = _TranParentRandom.GetChild(j).GetComponent<BtnKnifeInShop>();
            if (!Func.instance.Weapon.Contains(btnRandom.ID) && !btnRandom._IsVip)
            {
                ListRandom.Add(btnRandom);
            }
        }
        // With no candidate nothing is charged. StopAllCoroutines also stops any other coroutine
        // on this object.
        if(ListRandom.Count == 0)
        {
            StopAllCoroutines();
        }
        else
        {
            _BoxChan.gameObject.SetActive(true);
            MainMenu._instance.SetCoin(-CoinMustPay);
            _CurentBtnShop.ShowSpriteSelect(false);
            if(ListRandom.Count > 1)
            {
                // Time starts at 1 and drops by 0.1 after each 0.1 s wait, giving about ten ticks.
                // Each tick highlights a random candidate and plays the spin sound when Sound is
                // 1, and the last pick is the knife granted.
                while (time > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                    time -= 0.1f;
                    random = Random.Range(0, ListRandom.Count);
                    foreach (BtnKnifeInShop btn in ListRandom)
                    {
                        if (btn == ListRandom[random])
                        {
                            btn.ShowSpriteSelect(true);
                            if (Func.instance.Sound == 1)
                            {
                                _audioSource.PlayOneShot(_SoundSpin);
                            }
                        }
                        else
                        {
                            btn.ShowSpriteSelect(false);
                        }
                    }
                }
            }
            else
            {
                random = 0;
            }
            
            List<int> newUnlock = Func.instance.Weapon;
            newUnlock.Add(ListRandom[random].ID);
            Func.instance.Weapon = newUnlock;
            int ID = ListRandom[random].ID;
            // The button with the won ID is looked up in _AllBtnKnifes and becomes the current
            // selection.
            foreach (BtnKnifeInShop btnS in _AllBtnKnifes)
            {
                if (btnS.ID == ID)
                {
                    _CurentBtnShop = btnS;
                }
            }
            _CurentBtnShop.ShowSpriteSelect(true);
            Func.instance.CurrentWeapon = _CurentBtnShop.ID;
            _CurentBtnShop.SetUnlock();
            ShowInform(Func.instance.NodeWeaponShop(ID)["NameSprite"].Value, ID, ListRandom[random]);
            if (Func.instance.Sound == 1)
            {
                _audioSource.PlayOneShot(_SoundTakeKnife);
            }
            // Two off/on blinks of 0.25 s each take one second before the overlay is hidden.
            for (int i = 0; i < 2; i++)
            {
                yield return new WaitForSeconds(0.25f);
                _CurentBtnShop.ShowSpriteSelect(false);
                yield return new WaitForSeconds(0.25f);
                _CurentBtnShop.ShowSpriteSelect(true);
            }
            _BoxChan.gameObject.SetActive(false);
            _TxtNumKnifeHave.text = Func.instance.Weapon.Count.ToString() + "/60";
        }
    }
    /// <summary>
    /// Grants a knife by ID without charging or changing the equipped weapon; every button with
    /// that ID is marked unlocked.
    /// </summary>
    public void UnlockWithID(int ID)
    {
        List<int> newUnlock = Func.instance.Weapon;
        newUnlock.Add(ID);
        Func.instance.Weapon = newUnlock;
        foreach (BtnKnifeInShop btnS in _AllBtnKnifes)
        {
            if (btnS.ID == ID)
            {
                btnS.SetUnlock();
            }
        }
        _TxtNumKnifeHave.text = Func.instance.Weapon.Count.ToString() + "/60";
    }
    /// <summary>
    /// Starts the VIP purchase. In the result callback every VIP knife is unlocked, the first VIP
    /// button is equipped and previewed, the VIP flag is set and backgrounds are unlocked.
    /// </summary>
    public void UnLockVip()
    {
        UnityStringEvent stringEvent = new UnityStringEvent();
        stringEvent.AddListener(delegate (string result)
        {
            List<int> newUnlock = Func.instance.Weapon;
            bool check = false;
            _CurentBtnShop.ShowSpriteSelect(false);
            BtnKnifeInShop btnKnife = null;
            foreach (BtnKnifeInShop btn in _AllBtnKnifes)
            {
                if (btn._IsVip)
                {
                    newUnlock.Add(btn.ID);
                    btn.SetUnlock();
                    // Only the first VIP button in list order becomes the equipped, highlighted
                    // one.
                    if (!check)
                    {
                        check = true;
                        _CurentBtnShop = btn;
                        _CurentBtnShop.ShowSpriteSelect(true);
                        Func.instance.CurrentWeapon = _CurentBtnShop.ID;
                        _CurentBtnShop.SetUnlock();
                        btnKnife = btn;
                    }
                }
            }
            Func.instance.Weapon = newUnlock;
            Func.instance.IsVip = 1;
            MainMenu._instance.HidePnlVip();
            ShowInform(Func.instance.NodeWeaponShop(btnKnife.ID)["NameSprite"].Value, btnKnife.ID, btnKnife);
            _TxtNumKnifeHave.text = Func.instance.Weapon.Count.ToString() + "/60";
            List<int> newUnlockBG = Func.instance.BG;
            List<int> newUlockBGVip = Func.instance.BGVip;
            // Background IDs 1 to 14 are added when missing. Newly added IDs above 5 are also
            // recorded in BGVip, so LockVip can take back just those.
            for (int i = 1; i < 15; i++)
            {
                if (!newUnlockBG.Contains(i))
                {
                    newUnlockBG.Add(i);
                    if(i > 5)
                    {
                        newUlockBGVip.Add(i);
                    }
                }
            }
            Func.instance.BG = newUnlockBG;
            Func.instance.BGVip = newUlockBGVip;
        });
        LormeTix.Bridge.BridgeController.instance.PurchaseProduct("game_vip_599", stringEvent);
    }
    /// <summary>
    /// Reverses the VIP unlock. It removes VIP knives from the owned list, locks their buttons,
    /// clears the VIP flag and removes the backgrounds recorded in BGVip.
    /// </summary>
    public void LockVip()
    {
        List<int> newUnlock = Func.instance.Weapon;
        foreach (BtnKnifeInShop btn in _AllBtnKnifes)
        {
            if (btn._IsVip)
            {
                newUnlock.Remove(btn.ID);
                btn.Setlock();
                // If the equipped knife was a VIP one, weapon ID 1 is equipped again and the first
                // button, created from data row 1, is highlighted.
                if (Func.instance.CurrentWeapon == btn.ID)
                {
                    Func.instance.CurrentWeapon = 1;
                    ShowInform(Func.instance.NodeWeaponShop(1)["NameSprite"].Value + "Lock", 1, _AllBtnKnifes[0]);
                    _AllBtnKnifes[0].ShowSpriteSelect(true);
                }
            }
        }
        Func.instance.Weapon = newUnlock;
        Func.instance.IsVip = -1;
        MainMenu._instance.HidePnlVip();
        _TxtNumKnifeHave.text = Func.instance.Weapon.Count.ToString() + "/60";
        List<int> newUnlockBG = Func.instance.BG;
        List<int> newUlockBGVip = Func.instance.BGVip;
        foreach (int i in newUlockBGVip)
        {
            newUnlockBG.Remove(i);
        }
        Func.instance.BG = newUnlockBG;
        Func.instance.BGVip.Clear();
    }
    /// <summary>
    /// Chooses a knife to offer after a game, shows its model and stores the choice in IdUnLock.
    /// With 60 or more knives owned it returns at once and leaves IdUnLock unchanged.
    /// </summary>
    public void SetKnifeShowEndGame()
    {
        if (Func.instance.Weapon.Count >= 60)
        {
            return;
        }
        bool check = false;
        int giaNho = 0;
        bool check2 = false;
        int giaTB = 0;
        bool check3 = false;
        int giaLon = 0;
        // Owned IDs are counted in three price tiers: 1 to 24 (24 knives), 25 to 42 (18 knives)
        // and 43 to 56 (14 knives).
        for (int k = 1; k < 60; k++)
        {
            if (Func.instance.Weapon.Contains(k))
            {
                if (k <= 24)
                {
                    giaNho++;
                }
                else if (k > 24 && k <= 42)
                {
                    giaTB++;
                }
                else if (k > 42 && k <= 56)
                {
                    giaLon++;
                }
            }
        }
        // The else-if chain flags only the lowest tier that is not complete. For example, owning
        // all 24 cheap knives but only 10 of the 18 middle ones sets check2 alone.
        if (giaNho < 24)
        {
            check = true;
        }
        else if (giaTB < 18)
        {
            check2 = true;
        }
        else if (giaLon < 14)
        {
            check3 = true;
        }
        if (_AllKnifeShowEndGame.Count == 0)
        {
            for(int k = 0; k < _ParentShowDaoEndGame.childCount;k++)
            {
                global::ID idscript = _ParentShowDaoEndGame.GetChild(k).GetComponent<global::ID>();
                if (idscript != null)
                {
                    _AllKnifeShowEndGame.Add(idscript);
                }
            }
        }
        int ID = 0;
        // Random.Range excludes its upper bound, so the tiers draw from 2 to 24, 25 to 42 and 43
        // to 56, and only when coins cover that tier's price. Draws repeat until an unowned ID
        // comes up; if no condition holds, ID stays 0.
        do
        {
            if (check && Func.instance.Coin >= 250)
            {
                ID = Random.Range(2, 25);
            }
            else if (check2 && Func.instance.Coin >= 500)
            {
                ID = Random.Range(25, 43);
            }
            else if (check3 && Func.instance.Coin >= 1000)
            {
                ID = Random.Range(43, 57);
            }
        }
        while (Func.instance.Weapon.Contains(ID));
        // ID 0 hides the offer panel; otherwise only the preview with the chosen ID is shown.
        if (ID != 0)
        {
            _PnlShowBuyEndGame.SetActive(true);
            foreach (global::ID _IdKnife in _AllKnifeShowEndGame)
            {
                if (_IdKnife._ID == ID)
                {
                    _IdKnife.gameObject.SetActive(true);
                }
                else
                {
                    _IdKnife.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            _PnlShowBuyEndGame.SetActive(false);
        }
        IdUnLock = ID;
    }
    /// <summary>
    /// Buys the offered knife: charges by tier, adds it to the owned list, then equips and previews
    /// it. The coin check was made when the offer was chosen.
    /// </summary>
    public void UnlockKnifeNew()
    {
        if (IdUnLock != 0)
        {
            _PnlShowBuyEndGame.SetActive(false);
            int Price = 0;
            // Prices follow the offer's tiers: up to 24 costs 250, 25 to 42 costs 500 and above 42
            // costs 1000.
            if (IdUnLock <= 24)
            {
                Price = 250;
            }
            else if (IdUnLock > 24 && IdUnLock <= 42)
            {
                Price = 500;
            }
            else if (IdUnLock > 42)
            {
                Price = 1000;
            }
            MainMenu._instance.SetCoin(-Price);
            List<int> newUnlock = Func.instance.Weapon;
            newUnlock.Add(IdUnLock);
            Func.instance.Weapon = newUnlock;
            _CurentBtnShop.ShowSpriteSelect(false);
            foreach (BtnKnifeInShop btn in _AllBtnKnifes)
            {
                if (btn.ID == IdUnLock)
                {
                    _CurentBtnShop = btn;
                }
            }
            _CurentBtnShop.ShowSpriteSelect(true);
            Func.instance.CurrentWeapon = _CurentBtnShop.ID;
            _CurentBtnShop.SetUnlock();
            ShowInform(Func.instance.NodeWeaponShop(IdUnLock)["NameSprite"].Value, IdUnLock, _CurentBtnShop);

            _TxtNumKnifeHave.text = Func.instance.Weapon.Count.ToString() + "/60";
        }
    }
}
