/*
 * Sells one diamond shop row for real money. SetDiaItem keeps the row's ID and shows its texts.
 * The buy tap starts a coroutine that shows a waiting popup and starts the store purchase. It then
 * checks once per frame until the store answers, and after a successful sale until the server
 * answers. A failure at either step ends in an alert.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

/// <summary>
/// Diamond shop row bought with real money: the store sells the row's product, then the server
/// checks the receipt and credits the diamonds it answers.
/// </summary>
public class ScrollItem_DiaShop : MonoBehaviour
{
    private int _DBID;

    public Image _iconImage;
    public Text _nameText;
    public Text _amountText;
    public Text _priceText;

    public void SetDiaItem(Transform tr, int diaShopID)
    {
        this.transform.SetParent(tr);
        this.transform.localScale = new Vector3(1, 1, 1);

        _DBID = diaShopID;
        DIA_SHOP_DATA diaShopData = DiaShopDB.GET_DIA_SHOP_DBDATA(_DBID);
        ImageSupport.GetCostIcon(diaShopData.type, ref _iconImage);
        _nameText.text = diaShopData.name;
        _amountText.text = TextSupport.StringToAmount(diaShopData.type, diaShopData.amount);
        _priceText.text = TextSupport.StringToAmount(diaShopData.cost_type, diaShopData.cost_value);
    }

    public void OnBtnBuy()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        StartCoroutine(PurchaseCorutine());
    }

    IEnumerator PurchaseCorutine()
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        DIA_SHOP_DATA diaShopData = DiaShopDB.GET_DIA_SHOP_DBDATA(_DBID);
        // The store gets the row's product ID together with the player's uid.
        PurchaseManager.Instance.MakePurchase(diaShopData.google_productID, Service.ACCOUNT.userInfoDetail.user.uid.ToString());

        // The store answers through a native callback that sets the status.
        while (PurchaseManager.Instance.PurchaseStatus == PurchaseManager.EPurchaseStatus.NONE)
            yield return null;

        // Stays null when the store sale did not succeed, so a failed or cancelled sale also
        // reaches the failure alert.
        IService.HttpResult result = null;
        if (PurchaseManager.Instance.PurchaseStatus == PurchaseManager.EPurchaseStatus.SUCCESSED)
        {
            int requestHandle = Service.ACCOUNT.PurchaseItemAOS(PurchaseManager.Instance.Receipt);
            // PopResult gives null until the server answer for this handle arrives.
            while ((result = Service.ACCOUNT.PopResult(requestHandle)) == null)
                yield return null;
        }

        // The waiting popup is closed in every outcome, before any alert shows.
        popup.ClosePopUp();

        if (result == null || result.IsSuccess() == false)
        {
            PopupBase alert = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            (alert as AlertPopup).SetPopUp(TextManager.Instance.GetUIString("text_purchase_fail"), false);
        }
    }
}
