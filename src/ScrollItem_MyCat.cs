using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cat of the table in the my-cats list: an owned cat shows its icon and good rating and opens
/// its popup on a tap; a cat not owned is drawn locked.
/// </summary>
public class ScrollItem_MyCat : MonoBehaviour
{
    private GameManager _manager;
    private int _catID;

    public Image _icon;
    public Image _goodImage;
    public Text _nameText;

    public void SetItem(GameManager manager, MyCatPopup popup, Transform tr, int catID)
    {
        this.transform.SetParent(tr);
        this.transform.localScale = new Vector3(1, 1, 1);
        _manager = manager;
        _catID = catID;

        CAT_DATA catData = CatDB.GET_CAT_DBDATA(_catID);
        _nameText.text = catData.name;

        if (Service.ACCOUNT.IsHaveCat(_catID))
        {
            ImageSupport.GetCatIcon(catData.icon, 1, ref _icon);
            ImageSupport.GetCatGoodIcon(Service.ACCOUNT.GetCatInfo(_catID).good, ref _goodImage);
            _goodImage.gameObject.SetActive(true);
        }
        else
        {
            ImageSupport.GetCatLockIcon(catData.icon, ref _icon);
            _goodImage.gameObject.SetActive(false);
        }
    }

    public void OnBtnClick()
    {
        if (Service.ACCOUNT.IsHaveCat(_catID) == false)
            return;

        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        CatPopup popup = PopupManager.Instance.ShowPopUp(PopupType.CatPopup) as CatPopup;
        popup.SetPopUp(_manager, _catID);
    }
}
