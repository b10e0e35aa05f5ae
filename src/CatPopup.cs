/*
 * Shows one cat's detail popup: its model, profile texts, love gauge, play and depression actions,
 * and the costume and toy shops. SetPopUp must run with the cat id before the first frame, because
 * Start launches a coroutine that calls UpdateCatInfo every frame to refresh the gauge, timer and
 * play button from Service.ACCOUNT. Purchases go through a confirm panel: the Question methods
 * record the pending costume or toy, and OnBtnBuyConfirm either spends non-gem currency at once
 * or, for gems, starts a coroutine that waits on a server request. _requestHandle is shared by
 * those coroutines so gem actions start only when none is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using static ServiceData;

public class CatPopup : PopupBase
{
    /// <summary>
    /// Full size of the love gauge at 100 love; the width is scaled by love / 100, e.g. love 50
    /// gives 286 * 50 / 100 = 143 wide, while the height stays fixed.
    /// </summary>
    private const float MAX_CAT_LOVE_GAUGE_WIDTH = 286f;
    private const float MAX_CAT_LOVE_GAUGE_HEIGHT = 49f;

    GameManager _manager;
    int _catid;
    int _costumeid;
    int _toyid;
    /// <summary>
    /// Uses -1 as its "no toy pending" marker, as _toyid uses the invalid DB index.
    /// </summary>
    int _toyIndex;
    Animator _ani;
    public Animator _buyAni;

    CatModel _catModel;
    public GameObject _catObj;
    public GameObject _accItemObj;
    public GameObject _toyItemObj;
    public GameObject _accObj;
    public GameObject _toyObj;
    public Transform _accScroll;
    public Transform _toyScroll;

    public Transform _catPos;

    public Toggle _accToggle;
    public Toggle _catToyToggle;

    public Text _catTitleText;
    public Text _loveTitleText;
    public Text _actionTitleText;
    public Text _descTitleText;

    public Text _btnPlayText;
    public Text _btnAccText;
    public Text _btnToyText;

    public GameObject _btnDepression;
    public Text _btnDepressionText;
    public Text _btnDepressionCostValueText;
    public Image _btnDepressionCostTypeImage;

    public Text _catNameText;
    public Text _catDescText;

    public Text _loveDescText;

    public Text _catDataNameText;
    public Text _catDataBirthText;
    public Text _catDataTypeText;
    public Text _catDataGenderText;
    public Text _catDataGoodText;
    public Text _catDataGoodPrevText;
    public Text _catDataDescText;

    public Image _catLoveGaugeImage;
    public Text _catLoveGaugeText;

    public Image _catLoveTimer;

    public Text _playCostValueText;
    public Image _playCostTypeImage;

    public GameObject _buyObj;
    public Text _buyText;
    public Text _buyConfirmText;
    public Text _buyCancelText;

    public GameObject _touchObj;
    public Transform _touchPos;

    public Button _btnCatAni;
    public Text _catAniDescription;

    /// <summary>
    /// Handle of the gem-related server request in flight; it holds the invalid handle when none is
    /// pending, and each gem button checks it before starting another request.
    /// </summary>
    private int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

    void Start()
    {
        Initialize();
        // The refresh loop reads _catid, so the opener must call SetPopUp before this popup's
        // first frame.
        StartCoroutine(UpdatePopUp());
    }

    public override void Initialize()
    {
        Type = PopupType.CatPopup;

        // depth management
        transform.SetAsLastSibling();

        // set text
        SetText();

        // popup open effect
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_CATPOPUP_OPEN);
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");

        base.ClosePopUp();
    }

    void SetText()
    {
        _catTitleText.text = TextManager.Instance.GetUIString("title_catpopup_cat");
        _loveTitleText.text = TextManager.Instance.GetUIString("title_catpopup_love");
        _actionTitleText.text = TextManager.Instance.GetUIString("title_catpopup_action");
        _descTitleText.text = TextManager.Instance.GetUIString("title_catpopup_desc");
        _btnAccText.text = TextManager.Instance.GetUIString("btn_acc");
        _btnToyText.text = TextManager.Instance.GetUIString("btn_toy");

        _loveDescText.text = TextManager.Instance.GetUIString("desc_catpopup_love");

        _buyConfirmText.text = TextManager.Instance.GetUIString("btn_confirm");
        _buyCancelText.text = TextManager.Instance.GetUIString("btn_cancel");

        _btnDepressionText.text = TextManager.Instance.GetUIString("btn_depression");
    }

    public void SetPopUp(GameManager manager, int catid)
    {
        _manager = manager;
        _catid = catid;
        // No costume is pending when the popup opens; OnBtnBuyConfirm treats any other value as a
        // costume purchase and handles it before any toy.
        _costumeid = InvalidDefine.InvalidDBIndex();

        _buyObj.SetActive(false);

        _ani = GetComponent<Animator>();

        SetCatinfo ();
        SetToggle();
        SetAccScroll();
        SetToyScroll();

        TutoringManager.Instance.IsOpenCatPopup = true;
    }

    IEnumerator UpdatePopUp()
    {
        // No exit condition; it yields once per frame, so the shown state trails the account data
        // by at most one frame.
        while (true)
        {
            UpdateCatInfo();
            yield return null;
        }
    }

    /// <summary>
    /// Rebuilds the cat model and all profile text. With isBuyCostume true the "previous" good text
    /// is left untouched, so after a costume purchase it still shows the value from before while
    /// _catDataGoodText shows the new one; SetCatGoodPrevUpdate copies the current value across.
    /// </summary>
    void SetCatinfo(bool isBuyCostume = false)
    {
        // The old model is destroyed first so only one cat sits under _catPos; Unity carries out
        // Destroy at the end of the frame.
        foreach (Transform child in _catPos.transform)
        {
            Destroy(child.gameObject);
        }

        GameObject obj = Instantiate(_catObj);
        _catModel = obj.GetComponent<CatModel>();
        _catModel.CreateCat(_manager, _catPos, _catid);

        CatInfo catdata = Service.ACCOUNT.GetCatInfo(_catid);
        CAT_DATA dbdata = CatDB.GET_CAT_DBDATA(_catid);

        _catNameText.text = dbdata.name;
        _catDescText.text = dbdata.nickname;

        _catDataNameText.text = string.Format(TextManager.Instance.GetUIString("text_catpopup_catname"), dbdata.name);
        _catDataBirthText.text = string.Format(TextManager.Instance.GetUIString("text_catpopup_birth"), dbdata.birthday);
        _catDataTypeText.text = string.Format(TextManager.Instance.GetUIString("text_catpopup_type"), dbdata.kind);
        _catDataGenderText.text = string.Format(TextManager.Instance.GetUIString("text_catpopup_gender"), dbdata.gender);
        // The good level picks the string key by suffix, e.g. good 3 looks up
        // text_catpopup_good_3.
        _catDataGoodText.text = TextManager.Instance.GetUIString("text_catpopup_good_" + catdata.good.ToString());

        if (!isBuyCostume)
        {
            _catDataGoodPrevText.text = TextManager.Instance.GetUIString("text_catpopup_good_" + catdata.good.ToString());
        }

        _catDataDescText.text = dbdata.desc;

        _catLoveGaugeImage.rectTransform.sizeDelta = new Vector2(MAX_CAT_LOVE_GAUGE_WIDTH * 
            catdata.love / 100f, MAX_CAT_LOVE_GAUGE_HEIGHT);
        _catLoveGaugeText.text = string.Format(TextManager.Instance.GetUIString("text_percent"), catdata.love);

        // Depressed state: love below 1, unless the cat owns a toy with the CAT_NOT_DEPRESSED
        // function, which keeps it out of this state whatever its love.
        if (catdata.love < 1 && !Service.ACCOUNT.IsHaveCatToyFunctionType(catdata.id, 
            ECatToyFunctionType.CAT_NOT_DEPRESSED))
        {
            _btnPlayText.text = TextManager.Instance.GetUIString("btn_depression"); // 우울

            _playCostValueText.gameObject.SetActive(false);
            _playCostTypeImage.gameObject.SetActive(false);

            // The shown cost is derived from the DB base value by DataCalculator, the same figure
            // OnBtnDepression charges.
            _btnDepressionCostValueText.text = TextSupport.ToCommaString(DataCalculator.GetCatDepressionCost(
                _catid, dbdata.depression_cost_value_2));
            ImageSupport.GetCostIcon(dbdata.depression_cost_type_2, ref _btnDepressionCostTypeImage);
        }
        else
        {
            _playCostValueText.gameObject.SetActive(true);
            _playCostTypeImage.gameObject.SetActive(true);

            // While the play cooldown runs, the button offers a video ad instead of a paid play
            // and the cost label shows the remaining time, with the currency icon hidden.
            if (catdata.play_cooltime > 0)
            {
                _btnPlayText.text = TextManager.Instance.GetUIString("btn_advertisement");

                _playCostTypeImage.gameObject.SetActive(false);

                _playCostValueText.text = TextSupport.RemainTimeWithDate(catdata.play_cooltime);
            }
            else
            {
                _btnPlayText.text = TextManager.Instance.GetUIString("btn_play"); // 놀기

                _playCostValueText.text = TextSupport.ToCommaString(dbdata.play_cost_value);

                _playCostTypeImage.gameObject.SetActive(true);
                ImageSupport.GetCostIcon(dbdata.play_cost_type, ref _playCostTypeImage);
            }
        }

        // The cat animation button unlocks at 5 toys: 4 toys leave it disabled with the first
        // hint, 5 or more enable it.
        if (catdata.GetCatToyCount() < 5)
        {
            _catAniDescription.text = TextManager.Instance.GetUIString("ui_catpopup_catani_desc_1");
            _btnCatAni.interactable = false;
        }
        else
        {
            _catAniDescription.text = TextManager.Instance.GetUIString("ui_catpopup_catani_desc_2");
            _btnCatAni.interactable = true;
        }
    }

    /// <summary>
    /// Per-frame counterpart of SetCatinfo: repeats the gauge, good text and play button logic and
    /// adds the love timer bar, but does not rebuild the model or the name, birth and description
    /// texts.
    /// </summary>
    void UpdateCatInfo()
    {
        CatInfo catdata = Service.ACCOUNT.GetCatInfo(_catid);
        CAT_DATA dbdata = CatDB.GET_CAT_DBDATA(_catid);

        _catLoveGaugeImage.rectTransform.sizeDelta = new Vector2(MAX_CAT_LOVE_GAUGE_WIDTH * 
            catdata.love / 100f, MAX_CAT_LOVE_GAUGE_HEIGHT);
        _catLoveGaugeText.text = string.Format(TextManager.Instance.GetUIString("text_percent"), catdata.love);

        _catDataGoodText.text = TextManager.Instance.GetUIString("text_catpopup_good_" + catdata.good.ToString());

        // The bar's width scales with love_cooltime / 600, e.g. 300 gives half width and 0
        // collapses it; values above 600 stretch it past full.
        _catLoveTimer.transform.localScale = new Vector3(catdata.love_cooltime / 600f, 1, 1);

        if (catdata.love < 1 && !Service.ACCOUNT.IsHaveCatToyFunctionType(catdata.id,
            ECatToyFunctionType.CAT_NOT_DEPRESSED))
        {
            _btnPlayText.text = TextManager.Instance.GetUIString("btn_depression"); // 우울

            _playCostValueText.gameObject.SetActive(false);
            _playCostTypeImage.gameObject.SetActive(false);

            _btnDepressionCostValueText.text = TextSupport.ToCommaString(DataCalculator.GetCatDepressionCost(
                _catid, dbdata.depression_cost_value_2));
            ImageSupport.GetCostIcon(dbdata.depression_cost_type_2, ref _btnDepressionCostTypeImage);
        }
        else
        {
            _playCostValueText.gameObject.SetActive(true);
            _playCostTypeImage.gameObject.SetActive(true);

            if (catdata.play_cooltime > 0)
            {
                _btnPlayText.text = TextManager.Instance.GetUIString("btn_advertisement");

                _playCostTypeImage.gameObject.SetActive(false);

                _playCostValueText.text = TextSupport.RemainTimeWithDate(catdata.play_cooltime);
            }
            else
            {
                _btnPlayText.text = TextManager.Instance.GetUIString("btn_play"); // 놀기

                _playCostValueText.text = TextSupport.ToCommaString(dbdata.play_cost_value);

                _playCostTypeImage.gameObject.SetActive(true);
                ImageSupport.GetCostIcon(dbdata.play_cost_type, ref _playCostTypeImage);
            }
        }

        if (catdata.GetCatToyCount() < 5)
        {
			_catAniDescription.text = TextManager.Instance.GetUIString("ui_catpopup_catani_desc_1");
            _btnCatAni.interactable = false;
        }
        else
        {
			_catAniDescription.text = TextManager.Instance.GetUIString("ui_catpopup_catani_desc_2");
            _btnCatAni.interactable = true;
        }
    }

    /// <summary>
    /// Brings the "previous" good text in line with the current value, ending the before/after
    /// display set up by SetCatinfo(true).
    /// </summary>
    void SetCatGoodPrevUpdate()
    {
        CatInfo catdata = Service.ACCOUNT.GetCatInfo(_catid);
        _catDataGoodPrevText.text = TextManager.Instance.GetUIString("text_catpopup_good_" + catdata.good.ToString());
    }

    /// <summary>
    /// Shows the panel of whichever toggle is on, checking the costume toggle first; if neither is
    /// on, both panels keep their current state.
    /// </summary>
    void SetToggle()
    {
        if (_accToggle.isOn)
        {
            _accObj.SetActive(true);
            _toyObj.SetActive(false);
        }
        else if (_catToyToggle.isOn)
        {
            _accObj.SetActive(false);
            _toyObj.SetActive(true);
        }
    }

    void SetAccScroll()
    {
        // Existing items are cleared before rebuilding so repeated calls do not duplicate the
        // list.
        foreach (Transform child in _accScroll.transform)
        {
            Destroy(child.gameObject);
        }
        // Scans the whole costume table and keeps only rows for this cat, creating one item per
        // match; a cat with no costumes gets an empty list.
        ICollection<CAT_COSTUME_DATA> values = CatCostumeDB.GET_CAT_COSTUME_DB();
        foreach (CAT_COSTUME_DATA value in values)
        {
            if (value.cat_id != _catid)
                continue;
            GameObject obj = Instantiate(_accItemObj);
            ScrollItem_Costume item = obj.GetComponent<ScrollItem_Costume>();
            item.SetCostumItem(this, _accScroll, value.index);
        }
    }

    void SetToyScroll()
    {
        foreach (Transform child in _toyScroll.transform)
        {
            Destroy(child.gameObject);
        }
        // Toy slots are fixed in number rather than read from a table: one item per slot index
        // from 0 to MAX_CAT_TOY_COUNT - 1, each given the cat id and its slot.
        for (int i = 0; i < Defines.MAX_CAT_TOY_COUNT; i++)
        {
            GameObject obj = Instantiate(_accItemObj);
            ScrollItem_Costume item = obj.GetComponent<ScrollItem_Costume>();
            item.SetToyItem(this, _toyScroll, _catid, i);
        }
    }

    /// <summary>
    /// Called from a costume item; it only records the choice and opens the confirm panel, and
    /// nothing is spent until OnBtnBuyConfirm.
    /// </summary>
    public void QuestionBuyCatCostume(int costumeID)
    {
        _buyObj.SetActive(true);
        _buyText.text = TextManager.Instance.GetUIString("text_buycostume_desc");

        _costumeid = costumeID;
    }

    /// <summary>
    /// Called from a toy item with the toy id and its slot; the purchase likewise waits for
    /// confirmation.
    /// </summary>
    public void QuestionButCatToy(int toyID, int toyIndex)
    {
        _buyObj.SetActive(true);
        _buyText.text = TextManager.Instance.GetUIString("text_buytoy_desc");

        _toyid = toyID;
        _toyIndex = toyIndex;
    }

    /// <summary>
    /// Runs after the costume is recorded on the account: refreshes every costume item, rebuilds
    /// the cat with the previous good text kept, then notifies the manager and plays the purchase
    /// animation.
    /// </summary>
    public void BuyCatCostume()
    {
        foreach (Transform child in _accScroll.transform)
        {
            ScrollItem_Costume script = child.gameObject.GetComponent<ScrollItem_Costume>();
            script.UpdateItem();
        }

        SetCatinfo(true);

        _manager.BuyCatCostume();
        _ani.SetTrigger("BuyCatCostume");
    }

    /// <summary>
    /// Same refresh as a purchase, but the previous good text is set to the current value and no
    /// animation plays.
    /// </summary>
    public void EquipCatCostume()
    {
        foreach (Transform child in _accScroll.transform)
        {
            ScrollItem_Costume script = child.gameObject.GetComponent<ScrollItem_Costume>();
            script.UpdateItem();
        }

        SetCatinfo(false);
        _manager.EquipCatCostume();
    }

    /// <summary>
    /// Plays the purchase effect and refreshes every toy slot; the model and texts are left to the
    /// per-frame update.
    /// </summary>
    public void BuyCatToy()
    {
        _buyAni.SetTrigger("Play");

        foreach (Transform child in _toyScroll.transform)
        {
            ScrollItem_Costume script = child.gameObject.GetComponent<ScrollItem_Costume>();
            script.UpdateItem();
        }
    }

    /// <summary>
    /// Handles a tap on the cat. During the touch cooldown it reacts angrily and gives no reward;
    /// otherwise it looks happy and pays out gold or gems. The third animation argument is true
    /// when touch_count is a multiple of 10 (0, 10, 20 ...), read before CatTouch is called.
    /// </summary>
    public void SetCatTouch()
    {
        CAT_DATA dbdata = CatDB.GET_CAT_DBDATA(_catid);
        if (Service.ACCOUNT.GetCatInfo(_catid).touch_cooltime > 0)
        {
            // 화냄
            _catModel.PlayAnimaition(ECatAction.ANGRY, false, Service.ACCOUNT.GetCatInfo(_catid).touch_count % 10 == 0);
            Service.ACCOUNT.CatTouch(_catid);
        }
        else
        {
            _catModel.PlayAnimaition(ECatAction.HAPPY, false, Service.ACCOUNT.GetCatInfo(_catid).touch_count % 10 == 0);
            // Random.Range(0, 100) yields 0 to 99, so touch_gold_percent is the chance of gold out
            // of 100, e.g. 30 gives gold on 30 of the 100 rolls; every other happy touch gives
            // gems.
            if (Random.Range(0, 100) < dbdata.touch_gold_percent)
            {
                GameObject obj = Instantiate(_touchObj);
                TouchTouch touch = obj.GetComponent<TouchTouch>();

                // Integer Random.Range excludes its upper bound, so the amount runs from min up to
                // max - 1.
                ulong amount = (ulong)Random.Range((int)dbdata.touch_gold_value_min, (int)dbdata.touch_gold_value_max);
                touch.SetTouchTouch(_touchPos, ECostType.GOLD, amount);
                Service.ACCOUNT.CatTouch(_catid);
                // Gold is credited locally at once, while gems are requested from the server in
                // CatTouchCorutine.
                Service.ACCOUNT.GetResource(ECostType.GOLD, amount);
            }
            else
            {
                GameObject obj = Instantiate(_touchObj);
                TouchTouch touch = obj.GetComponent<TouchTouch>();
                touch.SetTouchTouch(_touchPos, ECostType.DIA, dbdata.touch_dia_value);
                Service.ACCOUNT.CatTouch(_catid);

                StartCoroutine(CatTouchCorutine(dbdata.touch_dia_value));
            }
        }
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        ClosePopUp();
    }

    /// <summary>
    /// Button handlers pass the action as an int, which is cast straight to ECatAction.
    /// </summary>
    public void OnBtnAction(int type)
    {
        _catModel.PlayAnimaition((ECatAction)type, false, true);
    }

    /// <summary>
    /// Checks four outcomes in order: a depressed cat is offered a video ad; love above 100 blocks
    /// play with an alert; a running cooldown offers a video ad; otherwise the play cost is charged
    /// and PlayCatPopup opens.
    /// </summary>
    public void OnBtnPlay()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        CatInfo catdata = Service.ACCOUNT.GetCatInfo(_catid);
        CAT_DATA dbdata = CatDB.GET_CAT_DBDATA(_catid);

        if (catdata.love < 1 && !Service.ACCOUNT.IsHaveCatToyFunctionType(catdata.id,
            ECatToyFunctionType.CAT_NOT_DEPRESSED))
        {
            // The handler subscribes before the ad starts and removes itself on its first call.
            AdManager.Instance.onVideoAdCallback += OnVideoADFineshedForDepression;
            AdManager.Instance.ShowVideoAD(EADType.VUNGLE);
        }
        else
        {
            // Checked only for a cat that is not depressed; love of exactly 100 may still play.
            if (catdata.love > 100)
            {
                PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
                AlertPopup alertpopup = (AlertPopup)popup;
                alertpopup.SetPopUp(TextManager.Instance.GetUIString("text_unable_play_overlove"), false);
                return;
            }

            if (catdata.play_cooltime > 0)
            {
                AdManager.Instance.onVideoAdCallback += OnVideoADFineshed;
                AdManager.Instance.ShowVideoAD(EADType.ADMOB);
            }
            else
            {
                if (RestrictionSupport.IsEnoughResource(dbdata.play_cost_type, dbdata.play_cost_value, string.Empty, true))
                {
                    if (dbdata.play_cost_type == ECostType.DIA)
                    {
                        // A gem play starts only when no server request is pending; otherwise the
                        // tap does nothing.
                        if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
                        {
                            // gem
                            StartCoroutine(PlayCatCorutine(dbdata.play_cost_value));
                        }
                    }
                    else
                    {
                        // Non-gem costs are deducted locally and the play popup opens at once,
                        // with no server round trip.
                        Service.ACCOUNT.UseResource(dbdata.play_cost_type, dbdata.play_cost_value);

                        PlayCatPopup popup = PopupManager.Instance.ShowPopUp(PopupType.PlayCatPopup) as PlayCatPopup;
                        popup.SetPopUp(_catid);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pays to lift depression. The cost is recomputed from the DB value on each use; gem payment
    /// goes through the server, while other currencies are handed straight to DepressionCat.
    /// </summary>
    public void OnBtnDepression()
    {
        CAT_DATA dbdata = CatDB.GET_CAT_DBDATA(_catid);

        if (RestrictionSupport.IsEnoughResource(dbdata.depression_cost_type_2, 
            DataCalculator.GetCatDepressionCost(_catid, dbdata.depression_cost_value_2), string.Empty, true))
        {
            if (dbdata.depression_cost_type_2 == ECostType.DIA)
            {
                if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
                {
                    // gem
                    StartCoroutine(DepressionCorutine(DataCalculator.GetCatDepressionCost(_catid, 
                        dbdata.depression_cost_value_2)));
                }
            }
            else
            {
                Service.ACCOUNT.DepressionCat(_catid, dbdata.depression_cost_type_2, 
                    DataCalculator.GetCatDepressionCost(_catid, dbdata.depression_cost_value_2));
            }
        }
    }

    /// <summary>
    /// Shows the indicator, starts a server cash request and polls PopResult once per frame until a
    /// result arrives. The handle is cleared before the result is used so other gem actions may
    /// start again. Gems are deducted locally and the play popup opened only on success; the
    /// indicator closes either way.
    /// </summary>
    IEnumerator PlayCatCorutine(ulong amount)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        _requestHandle = Service.ACCOUNT.UseCash(amount);
        IService.HttpResult result = null;
        while ((result = Service.ACCOUNT.PopResult(_requestHandle)) == null)
        {
            yield return null;
        }
        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
        if (result.IsSuccess())
        {
            Service.ACCOUNT.UseResource(ECostType.DIA, amount);

            PlayCatPopup playCatPopup = PopupManager.Instance.ShowPopUp(PopupType.PlayCatPopup) as PlayCatPopup;
            playCatPopup.SetPopUp(_catid);
        }
        popup.ClosePopUp();
    }

    IEnumerator DepressionCorutine(ulong amount)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        _requestHandle = Service.ACCOUNT.UseCash(amount);
        IService.HttpResult result = null;
        while ((result = Service.ACCOUNT.PopResult(_requestHandle)) == null)
        {
            yield return null;
        }
        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
        if (result.IsSuccess())
        {
            CAT_DATA dbdata = CatDB.GET_CAT_DBDATA(_catid);
            // The cat is identified here by its DB row's index, whereas the non-gem path passes
            // _catid.
            Service.ACCOUNT.DepressionCat(dbdata.index, ECostType.DIA, amount);
        }
        popup.ClosePopUp();
    }

    /// <summary>
    /// Hides the confirm panel, then applies a pending costume if one is set, otherwise a pending
    /// toy whose id and slot are both valid. Non-gem purchases complete here and clear their
    /// selection; gem purchases leave it set, because BuyCorutine reads it after the server
    /// answers.
    /// </summary>
    public void OnBtnBuyConfirm()
    {
        _buyObj.SetActive(false);

        if (_costumeid != InvalidDefine.InvalidDBIndex())
        {
            CAT_COSTUME_DATA dbdata = CatCostumeDB.GET_CAT_COSTUME_DBDATA(_costumeid);

            if (dbdata.buy_cost_type == ECostType.DIA)
            {
                // If a request is already pending, the selection stays recorded and nothing is
                // bought.
                if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
                {
                    // gem
                    StartCoroutine(BuyCorutine(dbdata.buy_cost_value));
                }
            }
            else
            {
                Service.ACCOUNT.BuyCatCostume(dbdata.cat_id, dbdata.index,
                    dbdata.buy_cost_type, dbdata.buy_cost_value);
                BuyCatCostume();

                _costumeid = InvalidDefine.InvalidDBIndex();
            }
        }
        else
        {
            if (_toyid != InvalidDefine.InvalidDBIndex() && _toyIndex != -1)
            {
                CAT_TOY_DATA dbdata = CatToyDB.GET_CAT_TOY_DBDATA(_toyid);

                if (dbdata.buy_cost_type == ECostType.DIA)
                {
                    if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
                    {
                        // gem
                        StartCoroutine(BuyCorutine(dbdata.buy_cost_value));
                    }
                }
                else
                {
                    Service.ACCOUNT.BuyCatToy(_catid, _toyIndex, dbdata.buy_cost_type, dbdata.buy_cost_value);
                    BuyCatToy();

                    _toyid = InvalidDefine.InvalidDBIndex();
                    _toyIndex = -1;
                }
            }
        }
    }

    /// <summary>
    /// Applies whichever costume or toy is still pending once the gem charge succeeds. On failure,
    /// the selection is dropped, as a cancel does.
    /// </summary>
    IEnumerator BuyCorutine(ulong amount)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        // Only the amount goes to the server; which item is applied is read from _costumeid,
        // _toyid and _toyIndex after the result arrives, not when the request starts.
        _requestHandle = Service.ACCOUNT.UseCash(amount);
        IService.HttpResult result = null;
        while ((result = Service.ACCOUNT.PopResult(_requestHandle)) == null)
        {
            yield return null;
        }
        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
        if (result.IsSuccess())
        {
            if (_costumeid != InvalidDefine.InvalidDBIndex())
            {
                CAT_COSTUME_DATA dbdata = CatCostumeDB.GET_CAT_COSTUME_DBDATA(_costumeid);

                Service.ACCOUNT.BuyCatCostume(dbdata.cat_id, dbdata.index,
                    dbdata.buy_cost_type, dbdata.buy_cost_value);
                BuyCatCostume();

                _costumeid = InvalidDefine.InvalidDBIndex();
            }
            else
            {
                if (_toyid != InvalidDefine.InvalidDBIndex() && _toyIndex != -1)
                {
                    CAT_TOY_DATA dbdata = CatToyDB.GET_CAT_TOY_DBDATA(_toyid);

                    Service.ACCOUNT.BuyCatToy(_catid, _toyIndex, dbdata.buy_cost_type, dbdata.buy_cost_value);
                    BuyCatToy();

                    _toyid = InvalidDefine.InvalidDBIndex();
                    _toyIndex = -1;
                }
            }
        }
        else
        {
            OnBtnBuyCancel();
        }
        popup.ClosePopUp();
    }

    /// <summary>
    /// Asks the server to grant the gem reward and polls each frame until a result arrives, then
    /// frees the handle; no indicator is shown.
    /// </summary>
    IEnumerator CatTouchCorutine(ulong amount)
    {
        _requestHandle = Service.ACCOUNT.GetCash(amount);
        IService.HttpResult result = null;
        while ((result = Service.ACCOUNT.PopResult(_requestHandle)) == null)
        {
            yield return null;
        }
        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
        if (result.IsSuccess())
        {
        }
    }

    /// <summary>
    /// Clears every pending selection, so a later confirm buys nothing until a new item is chosen.
    /// </summary>
    public void OnBtnBuyCancel()
    {
        _buyObj.SetActive(false);

        _costumeid = InvalidDefine.InvalidDBIndex();
        _toyid = InvalidDefine.InvalidDBIndex();
        _toyIndex = -1;
    }

    /// <summary>
    /// Opens the cat animation popup for the same cat, then closes this one.
    /// </summary>
    public void OnBtnCatAni()
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.CatAniPopup);
        CatAniPopup catanipopup = (CatAniPopup)popup;
        catanipopup.SetPopUp(_manager, _catid);

        ClosePopUp();
    }

    /// <summary>
    /// A Unity Toggle reports both switching on and off; only the toggle being switched on updates
    /// the panels.
    /// </summary>
    public void OnToggleAcc()
    {
        if (!_accToggle.isOn)
            return;

        SetToggle();
    }

    public void OnToggleCatToy()
    {
        if (!_catToyToggle.isOn)
            return;

        SetToggle();
    }

    /// <summary>
    /// Ad result for the cooldown path: a finished video clears the play cooldown, anything else
    /// shows an alert.
    /// </summary>
    private void OnVideoADFineshed(bool finished)
    {
        AdManager.Instance.onVideoAdCallback -= OnVideoADFineshed;

        if (finished)
        {
            Service.ACCOUNT.InitPlayCatCoolTime(_catid);
        }
        else
        {
            PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            AlertPopup alertpopup = (AlertPopup)popup;
            alertpopup.SetPopUp(TextManager.Instance.GetUIString("text_unable_play_videoad"), false);
        }
    }

    /// <summary>
    /// Ad result for the depressed path: a finished video lifts depression at no charge, passed as
    /// GOLD with amount 0.
    /// </summary>
    private void OnVideoADFineshedForDepression(bool finished)
    {
        AdManager.Instance.onVideoAdCallback -= OnVideoADFineshedForDepression;

        if (finished)
        {
            Service.ACCOUNT.DepressionCat(_catid, ECostType.GOLD, 0);
        }
        else
        {
            PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            AlertPopup alertpopup = (AlertPopup)popup;
            alertpopup.SetPopUp(TextManager.Instance.GetUIString("text_unable_play_videoad"), false);
        }
    }
}
