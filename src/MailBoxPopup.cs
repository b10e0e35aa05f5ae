/*
 * Shows the mailbox. On first start it requests mail info from the account service, then builds a
 * scroll list with one item per entry of the account's mail map. Receiving one mail or all mail
 * uses the same coroutine pattern: poll every frame until a result arrives. _requestHandle doubles
 * as a busy flag, so only one request runs at a time. Each request shows an indicator popup, which
 * is closed once a result arrives, whether it succeeded or not.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using static ServiceData;

public class MailBoxPopup : PopupBase 
{
    GameManager _manager;
    public Text _titleText;
    public Text _descText;
    public Text _btnAllAcceptMailText;

    public Transform _mailScroll;
    public GameObject _mailObj;

    /// <summary>
    /// Holds the pending request handle, or the invalid value when idle. Every coroutine resets it
    /// as soon as a result is popped, success or failure, so a failed request does not block later
    /// ones.
    /// </summary>
    int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

    // Use this for initialization
    void Start () 
    {
        Initialize();
    }

    public override void Initialize () 
    {
        Type = PopupType.MailBoxPopup;
        
        transform.SetAsLastSibling();

        SetText();

        // Skips the fetch if a request is already pending, so calling Initialize again does not
        // start a second one.
        if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
        {
            StartCoroutine(GetMailInfoCorutine());
        }
    }

    void SetText()
    {
        _titleText.text = TextManager.Instance.GetUIString("title_mailbox");
        _descText.text = TextManager.Instance.GetUIString("desc_mailbox");
        _btnAllAcceptMailText.text = TextManager.Instance.GetUIString("btn_allacceptmail");
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");

        base.ClosePopUp();
    }

    public void SetPopUp(GameManager manager)
    {
        _manager = manager;
    }

    IEnumerator GetMailInfoCorutine()
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        _requestHandle = Service.ACCOUNT.MailInfo();
            
        while(true)
        {
            // Polls once per frame until the service returns a result for this handle.
            yield return null;

            IService.HttpResult result;

            if((result = Service.ACCOUNT.PopResult(_requestHandle, false)) != null)
            {
                _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
                    
                if(result.IsSuccess())
                {
                    // The manager is optional; if SetPopUp was never called, the game manager's
                    // mail count is simply not refreshed.
                    if(_manager)
                    {
                        _manager.SetMailCount();
                    }
                    
                    SetMailList();
                }
            
                popup.ClosePopUp();
                break;
            }
        }
    }

    void SetMailList()
    {
        // Unity's Destroy is deferred to the end of the frame, so the old items still exist while
        // the new ones are being added.
        foreach(Transform  child in _mailScroll.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach(KeyValuePair<int, MailInfo> pair in Service.ACCOUNT.mailBoxInfo.mailInfoMap)
        {
            GameObject obj = GameObject.Instantiate(_mailObj);
            obj.transform.SetParent(_mailScroll);
            obj.GetComponent<ScrollItem_Mail>().SetMailItem(this, _mailScroll, pair.Key, pair.Value.index);
        }
    }

    public void RecieveMail(int mailID)
    {
        if(_requestHandle != InvalidDefine.InvalidHTTPRequestHandle())
            return;
            
        StartCoroutine(RecieveMailCorutine(mailID)); 
    }

    public void RecieveAllMail()
    {
        if(_requestHandle != InvalidDefine.InvalidHTTPRequestHandle())
            return;

        // Mail id 0 is the value RecieveMailCorutine reads as receive all; any other id receives
        // that single mail.
        StartCoroutine(RecieveMailCorutine(0)); 
    }

    IEnumerator RecieveMailCorutine(int mailID)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        if(mailID != 0)
            _requestHandle = Service.ACCOUNT.RecieveMail(mailID);
        else
            _requestHandle = Service.ACCOUNT.RecieveAllMail();
            
        while(true)
        {
            yield return null;

            IService.HttpResult result;

            if((result = Service.ACCOUNT.PopResult(_requestHandle, false)) != null)
            {
                _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
                    
                if(result.IsSuccess())
                {
                    // Only a successful reply rebuilds the list; on failure the old items stay as
                    // they were.
                    SetMailList();
                }
            
                popup.ClosePopUp();
                break;
            }
        }
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        ClosePopUp();
    }
}
