/*
 * Fills one shop row's labels from the item shop table and passes clicks on to the owning
 * ShopPopup. SetItem must run first, because it stores the popup and id that Update and OnBtnClick
 * read. Update rebuilds only the title, so the cost labels stay as SetItem left them.
 */
using UnityEngine;
using UnityEngine.UI;

using System;


#region item UI
[System.Serializable]
public class ItemUI
{
    private ShopPopup _popup;
    private int _itemDBID;
	public Text _titleText;
	public Image _costTypeImage;
	public Text _costValueText;

    public ItemUI()
    {
    }

    public void SetItem( ShopPopup popup , int dbid)
    {
        _popup = popup;
        _itemDBID = dbid;

        // When the id is greater than the table count, the method returns early. The popup and id
        // are already stored at that point, and the labels are left untouched.
        if (_itemDBID > ItemShopDB.GET_ITEM_SHOP_DB().Count)
            return;

        ITEM_SHOP_DATA item = ItemShopDB.GET_ITEM_SHOP_DBDATA(_itemDBID);
        _titleText.text = item.name;
        ImageSupport.GetCostIcon(item.cost_type, ref _costTypeImage);
        _costValueText.text = TextSupport.StringToAmount(item.cost_type, item.cost_value);

        // If the account holds the item's buff, the title gets the localized format string added,
        // with the remaining buff time filled in.
        if( Service.ACCOUNT.IsHaveBuff( item.buff_id ) )
        {
            _titleText.text += string.Format(TextManager.Instance.GetUIString("text_shop_haveitem"), TextSupport.RemainTime(Service.ACCOUNT.GetBuffInfo(item.buff_id).time ) );
        }
    }
    public void Update()
    {
        ITEM_SHOP_DATA item = ItemShopDB.GET_ITEM_SHOP_DBDATA(_itemDBID);
        _titleText.text = item.name;
        if (Service.ACCOUNT.IsHaveBuff(item.buff_id))
        {
            _titleText.text += string.Format(TextManager.Instance.GetUIString("text_shop_haveitem"), TextSupport.RemainTime(Service.ACCOUNT.GetBuffInfo(item.buff_id).time));
        }

    }

    public void OnBtnClick()
    {
        _popup.GetItem(_itemDBID);
    }

    public int ItemDBID
    {
        get { return _itemDBID; }
    }

}

#endregion // item UI
