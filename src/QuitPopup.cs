/*
 * One confirm dialog serves two cases, chosen by SetPopUp's isquit flag: quitting the application,
 * or buying a piece of furniture. The flag picks the sprite and message shown. Confirm then either
 * quits the application or calls BuyFurniture on the stored GameManager with the stored furniture
 * id and closes. Cancel only closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitPopup : PopupBase
{
    GameManager _manager;

    public Image _char;
    public Text _msg;
    public Text _btnConfirmText;
    public Text _btnCancelText;

    bool _isquit;
    int _furnitureID = 0;

    // Use this for initialization
    void Start ()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.QuitPopup;
        gameObject.transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");
        base.ClosePopUp();
    }

    /// <summary>
    /// Defaults to quit mode. When isquit is false the caller must pass a non-null manager, since
    /// OnBtnConfirm calls it directly.
    /// </summary>
    public void SetPopUp(bool isquit = true, GameManager manager = null, int furnitureID = 0)
    {
        _btnConfirmText.text = TextManager.Instance.GetUIString("btn_confirm");
        _btnCancelText.text = TextManager.Instance.GetUIString("btn_cancel");

        _isquit = isquit;
        _manager = manager;
        _furnitureID = furnitureID;

        // Quit mode uses the quit image and other modes use the costume image, both loaded from
        // Resources by path.
        _char.sprite = (_isquit == true) ? Resources.Load("Images/Atlas/ui_image_quit", typeof(Sprite)) as Sprite : Resources.Load("Images/Atlas/ui_image_buycostume", typeof(Sprite)) as Sprite;
        _msg.text = (_isquit == true) ? TextManager.Instance.GetUIString("desc_quit") : TextManager.Instance.GetUIString("desc_buy_furniture");
    }

    public void OnBtnCancel()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        ClosePopUp();
    }

    public void OnBtnConfirm()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        if (_isquit== true)
        {
            // The popup is not closed here because the application is ending; in the Unity Editor
            // Application.Quit has no effect.
            Application.Quit();
        }
        else
        {
            _manager.BuyFurniture(_furnitureID);
            ClosePopUp();
        }
    }
}
