/*
 * Shows one mail of the mailbox. SetMailItem reads the mail from the account's mail map and fills
 * the row. The accept tap passes the stored mail ID to the popup's RecieveMail.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mail of the mailbox: the reward's type and count and the message; its button claims it.
/// </summary>
public class ScrollItem_Mail : MonoBehaviour
{
    private MailBoxPopup _popup;
    private int _mailID;

    public Image _typeImage;
    public Text _countText;
    public Text _messageText;
    public GameObject _newObj;
    public Text _btnAcceptText;

    public void SetMailItem(MailBoxPopup popup, Transform tr, int mailKey, int mailID)
    {
        this.transform.SetParent(tr);
        this.transform.localScale = new Vector3(1, 1, 1);
        _popup = popup;
        _mailID = mailID;

        // The map is read with mailKey, while the row keeps the separately passed mailID for
        // claiming.
        ServiceData.MailInfo mailInfo = Service.ACCOUNT.mailBoxInfo.mailInfoMap[mailKey];
        ImageSupport.GetCostIcon(mailInfo.type, ref _typeImage);
        _countText.text = TextSupport.ToCommaString(mailInfo.count);
        _messageText.text = mailInfo.message;
        _newObj.SetActive(mailInfo.isNew);
        _btnAcceptText.text = TextManager.Instance.GetUIString("btn_accept");
    }

    public void OnBtnAccept()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        _popup.RecieveMail(_mailID);
    }
}
