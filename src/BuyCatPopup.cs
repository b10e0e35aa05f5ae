/*
 * Asks the player to confirm buying one cat. After creation, SetPopUp must be called with the
 * GameManager and cat id. It fills the name, description and icon from CatDB and spawns a preview
 * model playing the happy animation. Confirming buys through the manager; every button closes the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyCatPopup : PopupBase
{
    GameManager _manager;
    int _catID;

    public Text _titleText;

    CatModel _catModel;
    public Image _catIconImage;
    public Text _catNameText;
    public Text _catDescText;

    public Transform _catPos;
    public GameObject _catObj;

    public Text _btnConfirmText;
    public Text _btnCancelText;

    void Start()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.BuyCatPopup;
        transform.SetAsLastSibling();

        SetText();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");

        base.ClosePopUp();
    }

    #region Popup

    void SetText()
    {
        _titleText.text = TextManager.Instance.GetUIString("title_buycatpopup");
        _btnConfirmText.text = TextManager.Instance.GetUIString("btn_yes");
        _btnCancelText.text = TextManager.Instance.GetUIString("btn_no");
    }


    /// <summary>
    /// _manager and _catID are stored because OnBtnYes reads them later.
    /// </summary>
    public void SetPopUp(GameManager manager, int catID)
    {
        _manager = manager;
        _catID = catID;

        CAT_DATA catdata = CatDB.GET_CAT_DBDATA(_catID);
        ImageSupport.GetCatIcon(catdata.icon, 1, ref _catIconImage);
        _catNameText.text = catdata.name;

        _catDescText.text = catdata.desc_buy;

        // Old preview models under the anchor are destroyed first, so repeated SetPopUp calls
        // leave a single cat on screen.
        foreach (Transform child in _catPos.transform)
        {
            Destroy(child.gameObject);
        }

        GameObject obj = Instantiate(_catObj);
        _catModel = obj.GetComponent<CatModel>();

        _catModel.CreateCat(_manager, _catPos, _catID);

        _catModel.PlayAnimaition(ECatAction.HAPPY, false, true);
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        ClosePopUp();
    }

    public void OnBtnYes()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        // The purchase runs only when a manager is set and RestrictionSupport allows it; otherwise
        // the popup still closes without buying.
        if (_manager && RestrictionSupport.IsAbleBuyCat(_catID))
        {
            _manager.BuyCat(_catID);
        }

        ClosePopUp();
    }

    public void OnBtnNo()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        ClosePopUp();
    }

    #endregion

}
