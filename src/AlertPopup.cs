/*
 * Shows an alert popup with one message. SetPopUp writes the text and picks the character image
 * from Resources: a positive sprite when isPositive is true, otherwise a negative one. Initialize
 * sets the popup type and moves the popup in front of its siblings.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertPopup : PopupBase
{
    public Text _msg;
    public Image _charImg;

    void Start()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.AlertPopup;
        transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");
        base.ClosePopUp();
    }

    #region

    public void SetPopUp(string description, bool isPositive = false)
    {
        Debug.Log("SetPopUp " + description);
        _msg.text = description;

        if (isPositive)
        {
            _charImg.sprite = (Sprite)Resources.Load("Images/Atlas/alert_positive", typeof(Sprite));
        }
        else
        {
            _charImg.sprite = (Sprite)Resources.Load("Images/Atlas/alert_negative", typeof(Sprite));
        }

    }

    #endregion
}
