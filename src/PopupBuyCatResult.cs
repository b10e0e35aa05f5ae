/*
 * Shows the result popup after a cat is obtained and offers to share that cat on Facebook.
 * SetPopUp stores the cat id and loads its share image. The Yes button logs in first if needed,
 * then shares, and each step subscribes a callback that removes itself when it runs. A successful
 * share starts a coroutine that asks the account service for 50 cash, polls for the reply each
 * frame behind an indicator popup, and then closes this popup. A failed share closes the popup at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBuyCatResult : PopupBase
{
    /// <summary>
    /// Set by SetPopUp and read by both share paths to look up the cat's name and image URL in
    /// CatDB, so SetPopUp must run before ShareFacebook.
    /// </summary>
    int _catID = 0;
    public Image _facebookImage;
    public Text _facebookText;
    public Text _btnYesText;
    public Text _btnNoText;

    /// <summary>
    /// Handle of the pending cash request, or the invalid value when none is pending; the success
    /// callback checks it so a second share result cannot start a second request.
    /// </summary>
    int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
    /// <summary>
    /// Passed unchanged to LogIn; it holds whatever the Inspector put in it.
    /// </summary>
    public System.Collections.Generic.List<string> _facebookPermissions = new System.Collections.Generic.List<string>();
    
	// Use this for initialization
	void Start ()
    {
        Initialize();
	}

    public override void Initialize()
    {
        Type = PopupType.BuyCatResultPopup;
        // Moves the popup to the end of its parent's children so it draws above its siblings.
        gameObject.transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");
        base.ClosePopUp();
    }

    void SetText()
    {
        _facebookText.text = TextManager.Instance.GetUIString("text_buycatresultpopup_facebook");
        _btnYesText.text = TextManager.Instance.GetUIString("btn_yes");
        _btnNoText.text = TextManager.Instance.GetUIString("btn_no");
    }

    public void SetPopUp(int catID)
    {
        SetText();
       
        _catID = catID;
        // 이미지 넣기
        CAT_DATA cat = CatDB.GET_CAT_DBDATA(_catID);
        // The resource name is built from the cat's table index, e.g. index 3 gives
        // "facebook_cat_3".
        ImageSupport.GetFacebookImage("facebook_cat_" + cat.index, ref _facebookImage);
    }

    public void ShareFacebook()
    {
        // When not logged in, the share is deferred: onLoginForFacebookCallback makes the same
        // Share call once login succeeds.
        if (FacebookManager.Instance.IsLoggedIn == false)
        {
            // 로그인
            FacebookManager.Instance.onLoginCallback += onLoginForFacebookCallback; ;
            // The handler is attached before LogIn is called, so a callback raised during the call
            // still reaches it.
            FacebookManager.Instance.LogIn(_facebookPermissions);
        }
        else
        {
            // 페북에 공유
            FacebookManager.Instance.onFeedShareCallback += onFeedshareForFacebookCallback; ;
            FacebookManager.Instance.Share(TextManager.Instance.GetUIString("title_game"), TextManager.Instance.GetUIString("caption_game"), string.Format(TextManager.Instance.GetUIString("desc_game"), CatDB.GET_CAT_DBDATA(_catID).name), new System.Uri("https://" + CatDB.GET_CAT_DBDATA(_catID).facebook_image));
        }
    }

    #region Button

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);
        ClosePopUp();
    }

    public void OnBtnYes()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        ShareFacebook();
    }

    public void OnBtnNo()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        ClosePopUp();
    }

    #endregion

    #region Facebook Callback

    void onLoginForFacebookCallback()
    {
        // Removing the handler first keeps each login subscription to one run, so later login
        // events do not trigger another share from this popup.
        FacebookManager.Instance.onLoginCallback -= onLoginForFacebookCallback;

        // If login ends without a session, nothing is shared and the popup stays open for another
        // try.
        if (FacebookManager.Instance.IsLoggedIn == true)
        {
            Debug.Log("logined in Facebook");

            // 페북에 공유
            FacebookManager.Instance.onFeedShareCallback += onFeedshareForFacebookCallback;
            FacebookManager.Instance.Share(TextManager.Instance.GetUIString("title_game"), TextManager.Instance.GetUIString("caption_game"), string.Format(TextManager.Instance.GetUIString("desc_game"), CatDB.GET_CAT_DBDATA(_catID).name), new System.Uri("https://" + CatDB.GET_CAT_DBDATA(_catID).facebook_image));
        }
        else
        {
            Debug.Log("not Logined in Facebook");
        }
    }

    void onFeedshareForFacebookCallback( bool isSucceed )
    {
        // Removed before acting, so each share subscription runs exactly once.
        FacebookManager.Instance.onFeedShareCallback -= onFeedshareForFacebookCallback;

        if (isSucceed == true)
        {
            // 성공했을때 연결부
            if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
            {
                StartCoroutine(GetCashCorutine(50));
            }
        }
        else
        {
            // On a failed or cancelled share the popup closes without any reward.
            ClosePopUp();
        }
    }

#endregion

    #region Net

    System.Collections.IEnumerator GetCashCorutine(ulong amount)
    {
        // The indicator stays up for the whole wait and is closed after the loop, on success and
        // failure alike.
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        _requestHandle = Service.ACCOUNT.GetCash(amount);

        while (true)
        {
            // PopResult returns null until the server reply arrives, so the loop yields one frame
            // per poll.
            IService.HttpResult result = Service.ACCOUNT.PopResult(_requestHandle);
            if (result != null)
            {
                // The handle is cleared as soon as a result arrives, so the guard in the share
                // callback allows a new request.
                _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
                if (result.IsSuccess() == true)
                {
                    // 성공
                }
                // Both success and failure leave the loop, so this popup closes whatever the
                // result.
                break;
            }

            yield return null;
        }

        popup.ClosePopUp();
        ClosePopUp();
    }

#endregion
}
