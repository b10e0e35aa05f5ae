/*
 * Runs the shop popup with three panels: a main menu, an item menu and a diamond menu. SetPopUp
 * binds fixed slots of ad, exchange and item UIs to table ids 1 to N and creates one scroll entry
 * per diamond-shop row. Clicks reach ShopPopup through the slot objects. Diamond costs and rewards
 * go through server coroutines that share one request handle and poll each frame. Costs in other
 * resources are applied to the account at once. Update refreshes the item and ad slots every frame
 * so owned-buff timers stay current.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class ShopPopup : PopupBase
{

	public GameObject _diaItemObj;
	public Transform _diaItemScroll;
    /// <summary>
    /// Array sizes come from Defines, and SetPopUp and Update index every slot, so each slot must
    /// be filled in the Inspector.
    /// </summary>
    public AdvertisementUI[] _adUI = new AdvertisementUI[Defines.MAX_AD_UI_COUNT];
    public ExchangeUI[] _exUI = new ExchangeUI[Defines.MAX_EXCHANGE_UI_COUNT];
	public ItemUI[] _itemUI = new ItemUI[Defines.MAX_ITEM_UI_COUNT];

	public Text _titleText;
	public Text _descText;

	public Text _btnFreeDiaShopText;
	public Text _btnPayDiaShopText;
	public Text _btnDiaShopText;
	public Text _btnItemShopText;

	public Text _shortcut_1;
	public Text _shortcut_2;

	public GameObject _shopMenuObj;
	public GameObject _itemMunuObj;
	public GameObject _diaMenuObj;

    /// <summary>
    /// Shared by the three diamond coroutines; while it holds a valid handle, other diamond actions
    /// are ignored.
    /// </summary>
    int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

    void Start()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.ShopPopup;
        transform.SetAsLastSibling();
        // Unlike SettingPopup, SetText here sets only fixed strings, so it is safe at Start.
        SetText();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");
        base.ClosePopUp();
    }

    /// <summary>
    /// Runs every frame while the popup is active, rebuilding slot texts so remaining buff times
    /// count down.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < Defines.MAX_ITEM_UI_COUNT; i++ )
        {
            _itemUI[i].Update();
        }

        for (int i = 0; i < Defines.MAX_AD_UI_COUNT; i++)
        {
            _adUI[i].Update();
        }
    }

    void SetText()
    {
        _titleText.text = TextManager.Instance.GetUIString("title_shop");
        _descText.text = TextManager.Instance.GetUIString("desc_shop");

        _shortcut_1.text = TextManager.Instance.GetUIString("text_shortcut");
        _shortcut_2.text = TextManager.Instance.GetUIString("text_shortcut");

        _btnFreeDiaShopText.text = TextManager.Instance.GetUIString("btn_freedia");
        _btnPayDiaShopText.text = TextManager.Instance.GetUIString("btn_paydia");
        _btnDiaShopText.text = TextManager.Instance.GetUIString("btn_diashop");
        _btnItemShopText.text = TextManager.Instance.GetUIString("btn_itemshop");


    }

    public void SetPopUp()
    {
        for( int i = 0 ; i < Defines.MAX_AD_UI_COUNT ; i++ )
        {
            // Slot i is bound to table row i + 1, so slot 0 shows ad id 1.
            _adUI[i].SetAD( this , AdDB.GET_AD_DBDATA(i + 1).index );
        }
        for (int i = 0; i < Defines.MAX_EXCHANGE_UI_COUNT; i++)
        {
			_exUI[i].SetExchange( this , ExchangeDB.GET_EXCHANGE_DBDATA(i + 1).index );
        }
        for( int i = 0 ; i < Defines.MAX_ITEM_UI_COUNT ; i++ )
        {
			_itemUI[i].SetItem( this , ItemShopDB.GET_ITEM_SHOP_DBDATA(i + 1).index );
        }
		// One entry per diamond-shop row, with ids 1 to Count; SetDiaItem receives the scroll
		// transform it is placed under.
		for( int i = 0 ; i < DiaShopDB.GET_DIA_SHOP_DB().Count ; i++ )
		{
			GameObject diaItemObj = Instantiate(_diaItemObj);
			ScrollItem_DiaShop scrollItem = diaItemObj.GetComponent<ScrollItem_DiaShop>();
			scrollItem.SetDiaItem( _diaItemScroll , i + 1 );
		}


		// Starts on the main menu; the three menu buttons below keep exactly one panel active.
		_shopMenuObj.SetActive(true);
		_itemMunuObj.SetActive(false);
		_diaMenuObj.SetActive(false);
    }

    /// <summary>
    /// A DIA reward goes through a server cash request; a GOODS reward uses reward_value as a buff
    /// id and adds that buff to the account directly.
    /// </summary>
    public void GetVideoReward(int adID)
    {
        AD_DATA adDB = AdDB.GET_AD_DBDATA(adID);
        if (adDB.reward_type == EADRewardType.DIA)
        {
            if( _requestHandle == InvalidDefine.InvalidHTTPRequestHandle() )
            {
                StartCoroutine(GetCashCorutine((ulong)adDB.reward_value));
            }
        }
        else if (adDB.reward_type == EADRewardType.GOODS )
        {
            Service.ACCOUNT.AddBuff(adDB.reward_value);
        }
    }

    public void ExchangeCash(int exchangeID)
    {
        EXCHANGE_DATA exchangeDB = ExchangeDB.GET_EXCHANGE_DBDATA(exchangeID);
        // Affordability is checked first. A DIA cost goes through the server coroutine, and any
        // other cost is deducted and the target resource added at once.
        if( RestrictionSupport.IsEnoughResource( exchangeDB.from_cost_type , (ulong)exchangeDB.from_cost_value) )
        {
            if (exchangeDB.from_cost_type == ECostType.DIA)
            {
                if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
                {
                    StartCoroutine(ExchangeCashCorutine(exchangeDB.index));
                }
            }
            else
            {
				Service.ACCOUNT.UseResource(exchangeDB.from_cost_type, (ulong)exchangeDB.from_cost_value);
				Service.ACCOUNT.GetResource(exchangeDB.to_cost_type, (ulong)exchangeDB.to_cost_value);
            }
        }
    }

    public void GetItem(int itemID)
    {
        ITEM_SHOP_DATA itemDB = ItemShopDB.GET_ITEM_SHOP_DBDATA(itemID);
        // Same split as ExchangeCash: DIA costs go through the server, and other costs are
        // deducted locally before the buff is added.
        if( RestrictionSupport.IsEnoughResource( itemDB.cost_type , (ulong)itemDB.cost_value) )
        {
            if( itemDB.cost_type == ECostType.DIA )
            {
				if( _requestHandle == InvalidDefine.InvalidHTTPRequestHandle() )
				{
					StartCoroutine(ItemCorutine(itemDB.index));
				}
            }
            else
            {
                Service.ACCOUNT.UseResource(itemDB.cost_type, (ulong)itemDB.cost_value );
				Service.ACCOUNT.AddBuff(itemDB.buff_id);
            }
        }
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect( SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);
        ClosePopUp();
    }

    /// <summary>
    /// The index is the slot position set on the button, not a table id.
    /// </summary>
    public void OnBtnAD( int index )
    {
        SoundManager.Instance.PlayEffect( SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _adUI[index].OnBtnClick();
    }

    public void OnBtnExchange(int index)
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _exUI[index].OnBtnClick();
    }

    public void OnBtnItem(int index)
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _itemUI[index].OnBtnClick();
    }

    public void OnBtnFreeDia()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        PopupBase popUp = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
        ((AlertPopup)popUp).SetPopUp(TextManager.Instance.GetUIString("text_ready"), false);
    }
    public void OnBtnPayDia()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        PopupBase popUp = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
        ((AlertPopup)popUp).SetPopUp(TextManager.Instance.GetUIString("text_ready"), false);
    }

    IEnumerator GetCashCorutine(ulong amount)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        _requestHandle = Service.ACCOUNT.GetCash(amount);

        IService.HttpResult result;
        // Polls once per frame until a result arrives, with the indicator popup shown meanwhile.
        while (null == (result = Service.ACCOUNT.PopResult(_requestHandle, false)))
            yield return null;


        // Resets the handle so the next diamond request may start.
        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
        if (result.IsSuccess())
        {

        }

        popup.ClosePopUp();
    }
    IEnumerator ExchangeCashCorutine(int exchangeID)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);
        EXCHANGE_DATA exDB = ExchangeDB.GET_EXCHANGE_DBDATA(exchangeID);
        // The server deducts the diamond cost first; only on success is the exchange mirrored
        // locally by spending the source and adding the target resource.
        _requestHandle = Service.ACCOUNT.UseCash((ulong)exDB.from_cost_value);
        IService.HttpResult result;
        while (null == (result = Service.ACCOUNT.PopResult(_requestHandle, false)))
            yield return null;
        

        // Cleared before the result is checked, so a failed request does not block later
        // purchases.
        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
        if (result.IsSuccess())
        {
			Service.ACCOUNT.UseResource(exDB.from_cost_type, (ulong)exDB.from_cost_value);
            Service.ACCOUNT.GetResource(exDB.to_cost_type, (ulong)exDB.to_cost_value);
        }
        popup.ClosePopUp();
    }
    IEnumerator ItemCorutine(int itemID)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);
        ITEM_SHOP_DATA itemShopDB = ItemShopDB.GET_ITEM_SHOP_DBDATA(itemID);
        // On success the buff is added and the diamond cost applied locally; on failure nothing
        // changes on the client.
        _requestHandle = Service.ACCOUNT.UseCash((ulong)itemShopDB.cost_value);
        IService.HttpResult result;
        while (null == (result = Service.ACCOUNT.PopResult(_requestHandle, false)))
            yield return null;


        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
        if (result.IsSuccess())
        {
            Service.ACCOUNT.AddBuff(itemShopDB.buff_id);
            Service.ACCOUNT.UseResource(itemShopDB.cost_type, (ulong)itemShopDB.cost_value);
            
        }
        popup.ClosePopUp();
    }
    

    public void OnBtnItemShop()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _shopMenuObj.SetActive(false);
        _itemMunuObj.SetActive(true);
        _diaMenuObj.SetActive(false);
    }
    public void OnBtnDiaShop()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _shopMenuObj.SetActive(false);
        _itemMunuObj.SetActive(false);
        _diaMenuObj.SetActive(true);
    }
    public void OnBtnShop()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _shopMenuObj.SetActive(true);
        _itemMunuObj.SetActive(false);
        _diaMenuObj.SetActive(false);
    }

}

#region Advertisement UI

/// <summary>
/// Serializable so its fields are set in the Inspector as part of ShopPopup. It is not a component:
/// ShopPopup calls its SetAD, Update and OnBtnClick methods.
/// </summary>
[System.Serializable]
public class AdvertisementUI
{
    ShopPopup _popup;

    int _adDBID;

    public Text _titleText;
    public Text _descText;
    public Image _icon;
    
    public void SetAD(ShopPopup popup, int dbid)
    {
        _popup = popup;
        _adDBID = dbid;
        // An id beyond the table's row count is stored but leaves the texts untouched.
        if (_adDBID > AdDB.GET_AD_DB().Count)
        {
            return;
        }

        AD_DATA data = AdDB.GET_AD_DBDATA(_adDBID);
        _titleText.text = data.name;
        _descText.text = data.desc;

        ImageSupport.GetADIcon(data.icon, ref _icon);
        if (data.reward_type == EADRewardType.GOODS)
        {
            if (Service.ACCOUNT.IsHaveBuff(data.reward_value) == true)
            {
                // For a goods reward the player already owns, the remaining buff time is appended
                // to the description.
                _descText.text += string.Format(TextManager.Instance.GetUIString("text_shop_haveitem"), TextSupport.RemainTime(Service.ACCOUNT.GetBuffInfo(data.reward_value).time));
            }
        }
    }

    /// <summary>
    /// Rebuilds the description from the table every frame, so the appended time is replaced, not
    /// added again.
    /// </summary>
    public void Update()
    {
        AD_DATA data = AdDB.GET_AD_DBDATA(_adDBID);
        _titleText.text = data.name;
        _descText.text = data.desc;

        if (data.reward_type == EADRewardType.GOODS)
        {
            if (Service.ACCOUNT.IsHaveBuff(data.reward_value) == true)
            {
                _descText.text += string.Format(TextManager.Instance.GetUIString("text_shop_haveitem"), TextSupport.RemainTime(Service.ACCOUNT.GetBuffInfo(data.reward_value).time));
            }
        }
    }

    public void OnBtnClick()
    {
        AD_DATA data = AdDB.GET_AD_DBDATA(_adDBID);
        // The handler is attached before the video is requested and removes itself when called, so
        // each click gets one callback.
        AdManager.Instance.onVideoAdCallback += OnVideoADFineshed;
        AdManager.Instance.ShowVideoAD(data.ad_type);
    }

    void OnVideoADFineshed(bool finished)
    {
        AdManager.Instance.onVideoAdCallback -= OnVideoADFineshed;
        if (finished)
        {
            // The reward is granted by ShopPopup using this slot's table id.
            _popup.GetVideoReward(_adDBID);
        }
        else
        {
            // An unfinished or failed video shows an alert and grants no reward.
            PopupBase tempPopup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            tempPopup.GetComponent<AlertPopup>().SetPopUp(TextManager.Instance.GetUIString("text_unable_play_videoad"));
        }
    }

    public int ADDBID
    {
        get { return _adDBID; }
    }
}
#endregion

#region Exchange UI
/// <summary>
/// Serializable slot for one exchange offer, filled by SetExchange from ShopPopup and forwarding
/// its clicks back to ShopPopup.
/// </summary>
[System.Serializable]
public class ExchangeUI
{
    ShopPopup _popup;

    int _exDBID;

    public Text _titleText;
    public Image _fromIcon;
    public Text _fromText;
    public Image _toIcon;
    public Text _toText;
    
    public void SetExchange(ShopPopup popup, int dbid)
    {
        _popup = popup;
        _exDBID = dbid;
        // Ids beyond the table's row count leave the slot's texts and icons unset.
        if (_exDBID > ExchangeDB.GET_EXCHANGE_DB().Count)
        {
            return;
        }

        EXCHANGE_DATA data = ExchangeDB.GET_EXCHANGE_DBDATA(_exDBID);
        
        _titleText.text = data.name;
        // Amounts are turned into text with their cost type, and the matching cost icons are set
        // below.
        _fromText.text = TextSupport.StringToAmount(data.from_cost_type, data.from_cost_value);
        _toText.text = TextSupport.StringToAmount(data.to_cost_type, data.to_cost_value);

        ImageSupport.GetCostIcon(data.from_cost_type, ref _fromIcon);
        ImageSupport.GetCostIcon(data.to_cost_type, ref _toIcon);
    }
    
    public void OnBtnClick()
    {
        // All checks and the actual exchange happen in ShopPopup.ExchangeCash.
        _popup.ExchangeCash(_exDBID);
    }

    public int ExchangeDBID
    {
        get { return _exDBID; }
    }
}
#endregion
