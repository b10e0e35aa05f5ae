/*
 * Drives the settings popup: push, music and effect toggles, coupon entry, language choice, mail
 * count and links to other popups. Initialize fills the static texts, and SetPopUp, which callers
 * run after showing it, stores the GameManager and draws the state read from the account,
 * SoundManager and game config. Coupon and language are sub-panels opened inside this popup. Push
 * and coupon requests share one request handle and poll the account service each frame behind an
 * indicator popup. A language change takes effect only when the language panel is closed, by
 * saving it and reloading the login scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPopup : PopupBase
{
    /// <summary>
    /// Stored by SetPopUp and handed to the rebirth popup by OnBtnRebirth.
    /// </summary>
    GameManager _manager;

    public GameObject _btnRebirthObj;

    /// <summary>
    /// Pending language choice: SetLanguage loads the saved value, the toggles overwrite it, and
    /// CloseLanguage compares it with the saved value.
    /// </summary>
    NationCode _langaugeCode;

    public Text _titleText;
    public Text _descText;
    public Text _userID;
    public Text _clientVersion;
    public Text _btnFacebookText;
    public Text _btnRankText;
    public Text _btnAchievementText;
    public Text _btnPushText;
    public Image _btnPushImage;
    public GameObject _pushOnOffObj;
    public Text _btnSoundText;
    public Image _btnSoundImage;
    public Text _btnEffectText;
    public Image _btnEffectImage;
    public Text _btnCouponText;
    public Text _btnLanguageText;
    public Text _btnCutSceneText;
    public Text _btnMailText;
    public Text _btnRebirthText;

    public Text _pushText;
    public Text _soundText;
    public Text _effectText;
    public Text _mailCountText;

    public GameObject _couponObj;
    public Text _couponTitleText;
    public Text _couponDescText;
    public InputField _couponInfutField;
    public Text _couponPlaceholderText;
    public Button _btnCouponConfirm;
    public Text _btnCouponConfirmText;

    public GameObject _languageObj;
    public Toggle _toggleEnglish;
    public Toggle _toggleKorean;
    public Toggle _toggleJapanese;
    public Toggle _toggleChinese;
    public Text _languageTitleText;
    public Text _textEnglish;
    public Text _textKorean;
    public Text _textJapanese;
    public Text _textChinese;

    /// <summary>
    /// One handle for every request in this popup; the push and coupon buttons start a request only
    /// while it holds the invalid value.
    /// </summary>
    int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

    /// <summary>
    /// Coupon text taken from the last end-edit event, or empty after OpenCoupon.
    /// </summary>
    string _coupon = string.Empty;

    // Use this for initialization
    void Start ()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.SettingPopup;
        gameObject.transform.SetAsLastSibling();

        // Runs from Start, so the texts are filled on the first frame; the user id line reads the
        // account info, which must already be loaded.
        SetText();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");
        base.ClosePopUp();
    }

    void SetText()
    {
        _titleText.text = TextManager.Instance.GetUIString("title_setting");
        _descText.text = TextManager.Instance.GetUIString("desc_setting");
        // The "text_userid" template receives the account uid as {0}.
        _userID.text = string.Format(TextManager.Instance.GetUIString("text_userid"), Service.ACCOUNT.userInfoDetail.user.uid);
        _clientVersion.text = string.Format(TextManager.Instance.GetUIString("text_version"), Defines.CLIENT_VERION);
        _btnFacebookText.text = TextManager.Instance.GetUIString("btn_facebook");
        _btnRankText.text = TextManager.Instance.GetUIString("btn_rank");
        _btnAchievementText.text = TextManager.Instance.GetUIString("btn_achievement");
        _btnPushText.text = TextManager.Instance.GetUIString("btn_push");
        _btnSoundText.text = TextManager.Instance.GetUIString("btn_sound");
        _btnEffectText.text = TextManager.Instance.GetUIString("btn_effect");
        _btnCouponText.text = TextManager.Instance.GetUIString("btn_coupon");
        _btnLanguageText.text = TextManager.Instance.GetUIString("btn_language");
        _btnCutSceneText.text = TextManager.Instance.GetUIString("btn_guide");
        _btnMailText.text = TextManager.Instance.GetUIString("btn_mail");
        _btnRebirthText.text = TextManager.Instance.GetUIString("btn_rebirth");

        _languageTitleText.text = TextManager.Instance.GetUIString("btn_language");
        _textEnglish.text = TextManager.Instance.GetUIString("btn_eng");
        _textKorean.text = TextManager.Instance.GetUIString("btn_kor");
        _textJapanese.text = TextManager.Instance.GetUIString("btn_jpn");
        _textChinese.text = TextManager.Instance.GetUIString("btn_chn");

        _couponTitleText.text = TextManager.Instance.GetUIString("title_coupon");
        _couponPlaceholderText.text = TextManager.Instance.GetUIString("desc_coupon");
        _couponDescText.text = TextManager.Instance.GetUIString("desc_coupon");
        _btnCouponConfirmText.text = TextManager.Instance.GetUIString("btn_confirm");
    }

    /// <summary>
    /// Order does not matter among these calls; each reads its own source and redraws one part of
    /// the popup.
    /// </summary>
    public void SetPopUp(GameManager manager)
    {
        _manager = manager;

        SetPush();
        SetSound();
        SetEffect();
        SetMailCount();
        SetRebirthButton();
        SetLanguage();
    }

    void SetPush()
    {
        // Push on uses "ui_icon_push" and push off uses "ui_icon_push_off"; the sound and effect
        // icons below add "_off" when muted, the opposite sense.
        string path = "Images/Atlas/ui_icon_push" + ((Service.ACCOUNT.userInfoDetail.user.push == true) ? string.Empty : "_off");
        _btnPushImage.sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
    }

    void SetSound()
    {
        string path = "Images/Atlas/ui_icon_sound" + ((SoundManager.Instance.GetBgmMute() == true) ? "_off" : string.Empty);
        _btnSoundImage.sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
    }

    void SetEffect()
    {
        string path = "Images/Atlas/ui_icon_effect" + ((SoundManager.Instance.GetEffectMute() == true) ? "_off" : string.Empty);
        _btnEffectImage.sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
    }

    public void SetMailCount()
    {
        // Shows the account's count of new mails as a plain number.
        _mailCountText.text = Service.ACCOUNT.mailBoxInfo.newMailCount.ToString();
    }

    void SetLanguage()
    {
        // Fills the pending language field with the saved value, so a panel closed without changes
        // saves nothing.
        Singleton<GameConfigManager>.Instance.GetLanguage(out _langaugeCode);
        switch (_langaugeCode)
        {
            case NationCode.Eng:
            // Any code not listed falls to default, which shares the English branch.
            default:
                _toggleEnglish.isOn = true;
                _toggleKorean.isOn = false;
                _toggleJapanese.isOn = false;
                _toggleChinese.isOn = false;
                break;

            case NationCode.Kor:
                _toggleEnglish.isOn = false;
                _toggleKorean.isOn = true;
                _toggleJapanese.isOn = false;
                _toggleChinese.isOn = false;
                break;

            case NationCode.Jpn:
                _toggleEnglish.isOn = false;
                _toggleKorean.isOn = false;
                _toggleJapanese.isOn = true;
                _toggleChinese.isOn = false;
                break;

            case NationCode.Chn:
                _toggleEnglish.isOn = false;
                _toggleKorean.isOn = false;
                _toggleJapanese.isOn = false;
                _toggleChinese.isOn = true;
                break;
        }
    }

    #region UI

    void OpenCoupon()
    {
        _couponObj.SetActive(true);
        // Confirm stays disabled until OnEndEditCoupon sees non-empty text, and the field is
        // cleared each time the panel opens.
        _btnCouponConfirm.interactable = false;
        _coupon = string.Empty;
        _couponInfutField.text = _coupon;
    }

    void CloseCoupon()
    {
        _couponObj.SetActive(false);
    }

    public void OnEndEditCoupon(Text couponText)
    {
        // Reads the Text passed by the event binding, not _couponInfutField, and enables confirm
        // only for a non-empty value.
        _coupon = couponText.text;
        if (string.IsNullOrEmpty(_coupon))
        {
            _btnCouponConfirm.interactable = false;
        }
        else
        {
            _btnCouponConfirm.interactable = true;
        }
    }

    void OpenLanguage()
    {
        _languageObj.SetActive(true);
    }

    void CloseLanguage()
    {
        _languageObj.SetActive(false);

        // The saved value is read again so that changes made only through the toggles are detected
        // here.
        NationCode langaugeCode;
        Singleton<GameConfigManager>.Instance.GetLanguage(out langaugeCode);

        if (_langaugeCode != langaugeCode)
        {
            // The new language is saved, open popups are hidden, and the login scene is reloaded
            // so every screen is rebuilt with the new strings.
            Singleton<GameConfigManager>.Instance.SetLanguage(_langaugeCode);
            PopupManager.Instance.HidePopUp();
            SystemManager.Instance.ChangeLaguage();

            UnityEngine.SceneManagement.SceneManager.LoadScene("LoginScene");
        }
    }

    public void SetRebirthButton()
    {
        // The rebirth button is always hidden by this method, whatever the game state.
        _btnRebirthObj.SetActive(false);
    }

    #endregion

    #region Net

    System.Collections.IEnumerator SettingPushCorutine()
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        // On success SetPush redraws the icon from userInfoDetail.user.push, so the icon shows
        // whatever value the account info holds after the reply.
        _requestHandle = Service.ACCOUNT.SettingPush();
        while (true)
        {
            IService.HttpResult result = Service.ACCOUNT.PopResult(_requestHandle);
            if (result != null)
            {
                _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
                if (result.IsSuccess() == true)
                {
                    // 성공            
                    SetPush();
                }
                break;
            }

            yield return null;
        }

        popup.ClosePopUp();
    }

    System.Collections.IEnumerator GetCashCorutine()
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        // Requests a fixed amount of 500 cash.
        _requestHandle = Service.ACCOUNT.GetCash(500);
        while (true)
        {
            IService.HttpResult result = Service.ACCOUNT.PopResult(_requestHandle);
            if (result != null)
            {
                _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
                if (result.IsSuccess() == true)
                {
                    // 성공            
                }
                break;
            }

            yield return null;
        }

        popup.ClosePopUp();
    }

    System.Collections.IEnumerator CouponCorutine()
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        // Sends the stored coupon text as entered.
        _requestHandle = Service.ACCOUNT.Coupon(_coupon);
        while (true)
        {
            IService.HttpResult result = Service.ACCOUNT.PopResult(_requestHandle);
            if (result != null)
            {
                _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
                if (result.IsSuccess() == true)
                {
                    // The second argument is true on success and false on each failure branch.
                    PopupBase tempPopup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
                    tempPopup.GetComponent<AlertPopup>().SetPopUp(TextManager.Instance.GetUIString("text_coupon_success"), true);
                }
                else
                {                    
                    // InvalidCoupon and UsedCoupon each get their own message; any other failure
                    // shows the generic coupon failure text.
                    if( result.resultDetail == IService.EResultDetail.InvalidCoupon)
                    {
                        PopupBase tempPopup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
                        tempPopup.GetComponent<AlertPopup>().SetPopUp(TextManager.Instance.GetUIString("text_coupon_fail_invalidcoupon"), false);
                    }
                    else if( result.resultDetail == IService.EResultDetail.UsedCoupon)
                    {
                        PopupBase tempPopup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
                        tempPopup.GetComponent<AlertPopup>().SetPopUp(TextManager.Instance.GetUIString("text_coupon_fail_usedcoupon"), false);
                    }
                    else
                    {
                        PopupBase tempPopup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
                        tempPopup.GetComponent<AlertPopup>().SetPopUp(TextManager.Instance.GetUIString("text_coupon_fail"), false);
                    }
                }
                break;
            }

            yield return null;
        }
        
        // The indicator closes after any result, but the coupon panel stays open for another
        // entry.
        popup.ClosePopUp();
    }

    #endregion

    #region Button

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);
        ClosePopUp();
    }

    public void OnBtnFacebook()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        PopupBase tempPopup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
        // Facebook here only shows a "not ready" alert.
        tempPopup.GetComponent<AlertPopup>().SetPopUp(TextManager.Instance.GetUIString("text_ready"));
    }

    public void OnBtnRank()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        GooglePlusManager.Instance.ShowLeaderboard();
    }

    public void OnBtnAchievement()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        GooglePlusManager.Instance.ShowAchievement();
    }

    public void OnBtnPush()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        // A press is ignored while any request of this popup is still pending.
        if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
        {
            StartCoroutine(SettingPushCorutine());
        }
    }

    public void OnBtnSound()
    {
        // Reads the current mute state and stores its opposite, then redraws the icon from
        // SoundManager.
        bool isMute = !SoundManager.Instance.GetBgmMute();
        SoundManager.Instance.SetIsBgmMute(isMute);
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        SetSound();
    }

    public void OnBtnEffect()
    {
        bool isMute = !SoundManager.Instance.GetEffectMute();
        SoundManager.Instance.SetIsEffectMute(isMute);
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        SetEffect();
    }

    public void OnBtnCoupon()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        OpenCoupon();
    }

    public void OnBtnLanguage()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        OpenLanguage();
    }

    public void OnBtnCutScene()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        // The result of ShowPopUp is cast with "as", so SetPopUp assumes the returned popup is a
        // ProloguePopup.
        ProloguePopup popup = PopupManager.Instance.ShowPopUp(PopupType.ProloguePopup) as ProloguePopup;
        popup.SetPopUp();
    }

    public void OnBtnTutorial()
    {
        TutorialPopup popup = PopupManager.Instance.ShowPopUp(PopupType.TutorialPopup) as TutorialPopup;
        popup.SetPopUp();
    }

    public void OnBtnRebirth()
    {
        RebirthPopup popup = PopupManager.Instance.ShowPopUp(PopupType.RebirthPopup) as RebirthPopup;
        // The rebirth popup is opened in confirm mode with the stored manager before this popup
        // closes itself.
        popup.SetRebirthPopUp(_manager);
        ClosePopUp();
    }

    public void OnBtnCloseCoupon()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);
        CloseCoupon();
    }

    public void OnBtCouponConfirm()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        // Confirm is usable only after non-empty input, and it also waits out any pending request.
        if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
        {
            StartCoroutine(CouponCorutine());
        }
    }

    public void OnBtnCloseLanguage()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);
        CloseLanguage();
    }

    /// <summary>
    /// Each toggle's handler runs both when it is switched on and when it is switched off; only the
    /// toggle turning on updates the pending code.
    /// </summary>
    public void OnToggleKor()
    {
        if (_toggleKorean.isOn == false)
        {
            return;
        }

        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _langaugeCode = NationCode.Kor;
    }

    public void OnToggleEng()
    {
        if (_toggleEnglish.isOn == false)
        {
            return;
        }

        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _langaugeCode = NationCode.Eng;
    }

    public void OnToggleJpn()
    {
        if (_toggleJapanese.isOn == false)
        {
            return;
        }

        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _langaugeCode = NationCode.Jpn;
    }

    public void OnToggleChn()
    {
        if (_toggleChinese.isOn == false)
        {
            return;
        }

        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _langaugeCode = NationCode.Chn;
    }

    #endregion
}
