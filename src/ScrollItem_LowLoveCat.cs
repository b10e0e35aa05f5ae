using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Icon of an owned cat whose love is low, under the love gauge of the game screen; a tap opens
/// that cat's popup.
/// </summary>
public class ScrollItem_LowLoveCat : MonoBehaviour
{
    private GameManager _manager;
    private int _catID;

    public Image _icon;

    public void SetCatIcon(GameManager manager, Transform tr, int catID)
    {
        this.transform.SetParent(tr);
        this.transform.localScale = new Vector3(1, 1, 1);
        _manager = manager;
        _catID = catID;

        CAT_DATA catData = CatDB.GET_CAT_DBDATA(_catID);
        ImageSupport.GetCatIcon(catData.icon, 1, ref _icon);
    }

    public void OnBtnClick()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        CatPopup popup = PopupManager.Instance.ShowPopUp(PopupType.CatPopup) as CatPopup;
        popup.SetPopUp(_manager, _catID);
    }
}
