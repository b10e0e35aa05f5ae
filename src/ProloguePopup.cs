/*
 * Plays a prologue of five cuts. SetPopUp fills the five caption texts, and each Next press raises
 * _cutIndex by one, from 0 up to 4, firing the Animator trigger named by the new index ("1" to
 * "4"). Once the last cut is reached the button label switches to close, and the following press
 * closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProloguePopup : PopupBase
{
    int _cutIndex = 0;

    public Animator _ani;
    /// <summary>
    /// Must hold five assigned Texts, because SetText writes indexes 0 to 4 using the keys
    /// text_prologue_1 to text_prologue_5.
    /// </summary>
    public Text[] _context = new Text[5];
    public Text _btnNextText;

    // Use this for initialize
    void Start ()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.ProloguePopup;
        gameObject.transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");
        base.ClosePopUp();
    }

    public void SetText()
    {
        for( int i = 0 ; i < 5 ; i++)
        {
            _context[i].text = TextManager.Instance.GetUIString("text_prologue_" + (i + 1));
        }

        _btnNextText.text = TextManager.Instance.GetUIString("btn_next");
    }

    public void SetPopUp()
    {
        SetText();
    }

    public void OnBtnNext()
    {
        // Example: at index 3 a press moves to 4, fires trigger "4" and relabels the button; the
        // next press falls to the else branch and closes the popup.
        if( _cutIndex < 4)
        {
            ++_cutIndex;
            _ani.SetTrigger(_cutIndex.ToString());

            if( _cutIndex >= 4 )
            {
                _btnNextText.text = TextManager.Instance.GetUIString("btn_close");
            }
        }
        else
        {
            ClosePopUp();
        }
    }
}
