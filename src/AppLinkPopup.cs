/*
 * Lists other apps from a JSON file downloaded when the popup opens, and lets the player claim
 * rewards for them through Service.ACCOUNT. SetPopUp localises the labels, clears and rebuilds the
 * list, and hides the reward panel. Each list item is handed this popup so it can call ShowReward
 * or ShowInstallGame. Reward requests run as coroutines that show an indicator popup, poll the
 * account service every frame, then show an AlertPopup. _requestHandle holds the pending request,
 * so only one request runs at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using JsonFx.Json;
using System.Collections.Generic;

public class AppLinkPopup : PopupBase
{
    public Text _title;

    public Text _rewardTitle;
    public Text _rewardContext;
    public Text _btnRewardConfirmText;

    public GameObject _rewardObj;

    public InputField _rewardInfutField;
    public Text _rewardPlaceholderText;
    public Button _btnReward;

    public GameObject _appLinkItemObj;
    public Transform _appLinkItemScroll;

    private string _gameid;
    private string _gamename;

    /// <summary>
    /// Holds the invalid handle when idle; any other value means a request is in flight, and new
    /// requests are ignored until it is reset.
    /// </summary>
    private int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

    void Start()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.AppLinkPopup;
        transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");
        base.ClosePopUp();
    }

    #region popup

    public void SetPopUp()
    {
        _title.text = TextManager.Instance.GetUIString("ui_applink_title");

        _rewardTitle.text = TextManager.Instance.GetUIString("ui_applink_reward_title");
        _btnRewardConfirmText.text = TextManager.Instance.GetUIString("btn_confirm");

        SetAppList();
        HideReward();
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        ClosePopUp();
    }

    #endregion

    #region setApp

    void SetAppList()
    {
        // Old items are destroyed before the download starts, so reopening the popup does not
        // duplicate entries.
        foreach (Transform child in _appLinkItemScroll)
        {
            Destroy(child.gameObject);
        }

        StartCoroutine(DownLoadAppLink());
    }

    internal IEnumerator DownLoadAppLink()
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);
        WWW www = new WWW("http://patch.example/banner/files/applink.json");
        // Waits across frames until the download finishes or fails; the indicator popup is closed
        // on both paths.
        yield return www;
        if (www.error == null)
        {
            var dic = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
            // The list is read from the "applist" key and is expected to be an object array of
            // dictionaries, one per app.
            object[] appList = (object[])(dic["applist"]);

            for (int i = 0; i < appList.Length; i++)
            {          
                ParseAppLinkeData((Dictionary<string, object>)appList[i]);
            }
        }
        else
            Debug.Log(www.error);
        popup.ClosePopUp();
    }

    void ParseAppLinkeData(Dictionary<string, object> jsonDic)
    {
        string gamename = (string)jsonDic["name"];
        // The entry named "Cat" is skipped and gets no list item.
        if (gamename != "Cat")
        {
            string storeAddress = (string)jsonDic["android"];
            string iconImage = (string)jsonDic["icon"];

            // Each kept entry becomes a new item, handed this popup, the scroll transform and the
            // entry's name, android address and icon.
            GameObject obj = Instantiate(_appLinkItemObj);
            ScrollItem_AppLink script = obj.GetComponent<ScrollItem_AppLink>();

            script.SetAppLinkItem(this, _appLinkItemScroll, gamename, storeAddress, iconImage);
        }
    }

    public void ShowReward(string name)
    {
        Debug.Log("ShowReward " + name);

        _rewardObj.SetActive(true);

        // The typed id starts empty, and the reward button stays disabled until OnEndEditGameID
        // sees a non-empty value.
        _gameid = string.Empty;
        _gamename = name;

        _rewardInfutField.text = _gameid;

        _btnReward.interactable = false;

        _rewardContext.text = string.Format(TextManager.Instance.GetUIString("ui_applink_reward_context"), name);
        _rewardPlaceholderText.text = string.Format(TextManager.Instance.GetUIString("ui_applink_reward_short_context"), name);
    }

    public void HideReward()
    {
        Debug.Log("HideReward ");

        _rewardObj.SetActive(false);
    }

    public void OnEndEditGameID(Text gameID)
    {
        _gameid = gameID.text;

        // Null or empty text disables the button, so a reward request cannot start without an id.
        if (string.IsNullOrEmpty(_gameid))
        {
            _btnReward.interactable = false;
        }
        else
        {
            _btnReward.interactable = true;
        }
    }

    public void ShowInstallGame(string gamename, string address)
    {
        Debug.Log("ShowInstallGame " + address);

        // Returns at once while another request holds the handle, so repeated taps start only one
        // request.
        if (_requestHandle != InvalidDefine.InvalidHTTPRequestHandle())
            return;

        StartCoroutine(RequestInstallReward(gamename, address));
    }

    internal IEnumerator RequestInstallReward(string gamename, string address)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        _requestHandle = Service.ACCOUNT.AppInstallReward(gamename);

        IService.HttpResult result;
        // PopResult returns null until the reply arrives; the loop yields one frame per check.
        while ((result = Service.ACCOUNT.PopResult(_requestHandle, false)) == null)
        {
            yield return null;
        }

        popup.ClosePopUp();

        // The store page opens whatever the result was, after the indicator closes.
        Application.OpenURL("market://details?id=" + address);

        // The handle is reset before any alert is shown, so a new request can start as soon as
        // this one is answered.
        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

        // Failures other than the already-installed detail show no alert.
        if (result.IsSuccess())
        {
            PopupBase alertPopup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            ((AlertPopup)alertPopup).SetPopUp(TextManager.Instance.GetUIString("ui_applink_install_reward_success"), true);
        }
        else if(result.resultDetail == IService.EResultDetail.AleadyInstall)
        {
            PopupBase alertPopup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            ((AlertPopup)alertPopup).SetPopUp(TextManager.Instance.GetErrorString("aleadyinstall"), false);
        }
    }

    public void OnBtnRequestReward()
    {
        Debug.Log("Game " + _gamename +", ID "+ _gameid);

        if (_requestHandle != InvalidDefine.InvalidHTTPRequestHandle())
            return;

        StartCoroutine(RequestReward(_gameid));
    }

    internal IEnumerator RequestReward(string gameid)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        _requestHandle = Service.ACCOUNT.AppLinkReward(_gamename, _gameid);

        IService.HttpResult result;
        while ((result = Service.ACCOUNT.PopResult(_requestHandle, false)) == null)
        {
            yield return null;
        }

        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

        if (result.IsSuccess())
        {
            PopupBase alertPopup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            ((AlertPopup)alertPopup).SetPopUp(TextManager.Instance.GetUIString("ui_applink_reward_success"), true);
        }
        else if (result.resultDetail == IService.EResultDetail.AleadyInstall)
        {
            PopupBase alertPopup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            ((AlertPopup)alertPopup).SetPopUp(TextManager.Instance.GetErrorString("aleadyinstall"), false);
        }

        // In this flow the indicator closes last, after any alert has been shown.
        popup.ClosePopUp();
    }

    #endregion
}
