/*
 * One popup with two panels for rebirth. SetRebirthInfoPopUp shows an info panel that only
 * explains the cost. SetRebirthPopUp shows a confirm panel and stores the GameManager. Both fill
 * their texts with the gold and diamond cost read from the game settings, using the Defines values
 * when a setting is absent or zero. Confirm calls Rebirth only when a manager was stored, so in
 * info mode it does nothing but play the sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class RebirthPopup : PopupBase
{
    /// <summary>
    /// Stays null in info mode; OnBtnConfirm tests it before calling Rebirth.
    /// </summary>
    GameManager _manager;

    public GameObject _infoObj;
    public Text _infoContext;
    public Text _btnInfoConfirmText;

    public GameObject _rebirthObj;
    public Text _rebirthContext;
    public Text _btnRebirthConfirmText;
    public Text _btnrebirthCnacelText;

    // Use this for initialization
    void Start ()
    {
        Initialize();
    }

    void SetText()
    {
        int requireDia;
        int requireGold;

        // A missing key and a stored 0 are treated alike and fall back to the Defines constant.
        SystemManager.Instance.GameSetting.TryGetValue("rebirth_dia", out requireDia);
        if( requireDia == 0 )
        {
            requireDia = Defines.REBIRTH_DIA;
        }

        SystemManager.Instance.GameSetting.TryGetValue("rebirth_gold", out requireGold);
        if (requireGold == 0)
        {
            requireGold = Defines.REBIRTH_GOLD;
        }

        // Both templates take the gold cost as {0} and the diamond cost as {1}, each formatted
        // with thousands separators.
        _infoContext.text = string.Format(TextManager.Instance.GetUIString("desc_rebirthinfo"), TextSupport.ToCommaString((ulong)requireGold), TextSupport.ToCommaString((ulong)requireDia));
        _rebirthContext.text = string.Format(TextManager.Instance.GetUIString("desc_rebirth"), TextSupport.ToCommaString((ulong)requireGold), TextSupport.ToCommaString((ulong)requireDia));
        _btnInfoConfirmText.text = TextManager.Instance.GetUIString("btn_confirm");
        _btnRebirthConfirmText.text = TextManager.Instance.GetUIString("btn_confirm");
        _btnrebirthCnacelText.text = TextManager.Instance.GetUIString("btn_cancel");
    }

    public override void Initialize()
    {
        Type = PopupType.RebirthPopup;
        gameObject.transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");
        base.ClosePopUp();
    }

    public void SetRebirthInfoPopUp()
    {
        SetText();

        _infoObj.SetActive(true);
        _rebirthObj.SetActive(false);
    }

    public void SetRebirthPopUp(GameManager manager)
    {
        SetText();

        _manager = manager;
        // Exactly one of the two panels is active at a time.
        _infoObj.SetActive(false);
        _rebirthObj.SetActive(true);
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);
        ClosePopUp();
    }

    public void OnBtnConfirm()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        if (_manager != null)
        {
            // The popup is closed before Rebirth runs, so it is already gone when the rebirth
            // takes effect.
            ClosePopUp();
            _manager.Rebirth();
        }
    }
}
