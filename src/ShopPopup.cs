using UnityEngine;
using UnityEngine.UI;

#region Advertisement UI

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
        if (_adDBID > AdDB.GET_AD_DB().Count)
        {
            return;
        }

        AD_DATA data = AdDB.GET_AD_DBDATA(_adDBID);
        _titleText.text = data.name;
        _descText.text = data.desc;

        ImageSupport.GetADIcon(data.icon, ref _icon);
        if (data.reward_type == SHOP_REWARD.BUFF)
        {
            if (Service.ACCOUNT.IsHaveBuff(data.reward_value) == true)
            {
                _descText.text += string.Format(TextManager.Instance.GetUIString("text_shop_haveitem"), TextSupport.RemainTime(Service.ACCOUNT.GetBuffInfo(data.reward_value).time));
            }
        }
    }

    public void Update()
    {
        AD_DATA data = AdDB.GET_AD_DBDATA(_adDBID);
        _titleText.text = data.name;
        _descText.text = data.desc;

        if (data.reward_type == SHOP_REWARD.BUFF)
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
        AdManager.Instance.onVideoAdCallback += OnVideoADFineshed;
        AdManager.Instance.ShowVideoAD(data.ad_type);
    }

    void OnVideoADFineshed(bool finished)
    {
        AdManager.Instance.onVideoAdCallback -= OnVideoADFineshed;
        if (finished)
        {
            _popup.GetVideoReward(_adDBID);
        }
        else
        {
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
        if (_exDBID > ExchangeDB.GET_EXCHANGE_DB().Count)
        {
            return;
        }

        EXCHANGE_DATA data = ExchangeDB.GET_EXCHANGE_DBDATA(_exDBID);
        
        _titleText.text = data.name;
        _fromText.text = TextSupport.StringToAmount(data.from_cost_type, data.from_cost_value);
        _toText.text = TextSupport.StringToAmount(data.to_cost_type, data.to_cost_value);

        ImageSupport.GetCostIcon(data.from_cost_type, ref _fromIcon);
        ImageSupport.GetCostIcon(data.to_cost_type, ref _toIcon);
    }
    
    public void OnBtnClick()
    {
        _popup.ExchangeCash(_exDBID);
    }

    public int ExchangeDBID
    {
        get { return _exDBID; }
    }
}
#endregion
