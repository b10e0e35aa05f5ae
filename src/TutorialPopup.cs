/*
 * Plays a nine-chapter tutorial in which each step pairs one panel with one typed-out line of
 * text. SetPopUp draws the current step through SetTutorial, which starts the PlayText coroutine.
 * While the chapter has steps left, PlayText calls OnBtnNext itself; at a chapter's last step it
 * shows the Next button instead. OnBtnNext moves the two shared indices forward and redraws. Past
 * the final step it closes the popup, or first reports the clear to the server if the account has
 * not cleared the tutorial.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialPopup : PopupBase
{
    /// <summary>
    /// Matches the nine switch cases and the nine panel and text array pairs. Changing the chapter
    /// count means editing every switch and adding arrays.
    /// </summary>
    const int MAX_TUTORIAL_COUNT = 9;


    /// <summary>
    /// Steps per chapter, in order 2, 3, 3, 6, 4, 4, 3, 3, 3. Each value bounds its chapter's panel
    /// and text arrays and the last-step checks in PlayText and OnBtnNext.
    /// </summary>
    const int MAX_TUTORIAL_SUB_1_COUNT = 2;
    const int MAX_TUTORIAL_SUB_2_COUNT = 3;
    const int MAX_TUTORIAL_SUB_3_COUNT = 3;
    const int MAX_TUTORIAL_SUB_4_COUNT = 6;
    const int MAX_TUTORIAL_SUB_5_COUNT = 4;
    const int MAX_TUTORIAL_SUB_6_COUNT = 4;
    const int MAX_TUTORIAL_SUB_7_COUNT = 3;
    const int MAX_TUTORIAL_SUB_8_COUNT = 3;
    const int MAX_TUTORIAL_SUB_9_COUNT = 3;

    /// <summary>
    /// Zero-based chapter (0 to 8) and step within it. Both start at 0, and only OnBtnNext changes
    /// them, so calling SetPopUp again on the same instance resumes at the stored step.
    /// </summary>
    int _tutorial_index;
    int _tutorial_sub_index;

    public Text _tutorial_title;
    public Button _btnNext;
    public Button _btnClose;
    /// <summary>
    /// Exit-confirmation panel, which OnBtnClose toggles for accounts that have not cleared the
    /// tutorial.
    /// </summary>
    public GameObject _forceCloseObj;
    public Text _forceCloseText;
    public Text _btnForceCloseConfirm;
    public Text _btnForceCloseCancel;

    /// <summary>
    /// The initializer sizes are only defaults; arrays serialized in the inspector replace them.
    /// Each array must hold at least its constant's count of entries, because ClearTutorial and
    /// SetTutorial index by the constants, not the array length.
    /// </summary>
    public GameObject[] _tutorial_obj_1 = new GameObject[MAX_TUTORIAL_SUB_1_COUNT];
    public GameObject[] _tutorial_obj_2 = new GameObject[MAX_TUTORIAL_SUB_2_COUNT];
    public GameObject[] _tutorial_obj_3 = new GameObject[MAX_TUTORIAL_SUB_3_COUNT];
    public GameObject[] _tutorial_obj_4 = new GameObject[MAX_TUTORIAL_SUB_4_COUNT];
    public GameObject[] _tutorial_obj_5 = new GameObject[MAX_TUTORIAL_SUB_5_COUNT];
    public GameObject[] _tutorial_obj_6 = new GameObject[MAX_TUTORIAL_SUB_6_COUNT];
    public GameObject[] _tutorial_obj_7 = new GameObject[MAX_TUTORIAL_SUB_7_COUNT];
    public GameObject[] _tutorial_obj_8 = new GameObject[MAX_TUTORIAL_SUB_8_COUNT];
    public GameObject[] _tutorial_obj_9 = new GameObject[MAX_TUTORIAL_SUB_9_COUNT];

    /// <summary>
    /// Text targets for PlayText, indexed by step in the same way as the panel arrays.
    /// </summary>
    public Text[] _tutorial_text_1 = new Text[MAX_TUTORIAL_SUB_1_COUNT];
    public Text[] _tutorial_text_2 = new Text[MAX_TUTORIAL_SUB_2_COUNT];
    public Text[] _tutorial_text_3 = new Text[MAX_TUTORIAL_SUB_3_COUNT];
    public Text[] _tutorial_text_4 = new Text[MAX_TUTORIAL_SUB_4_COUNT];
    public Text[] _tutorial_text_5 = new Text[MAX_TUTORIAL_SUB_5_COUNT];
    public Text[] _tutorial_text_6 = new Text[MAX_TUTORIAL_SUB_6_COUNT];
    public Text[] _tutorial_text_7 = new Text[MAX_TUTORIAL_SUB_7_COUNT];
    public Text[] _tutorial_text_8 = new Text[MAX_TUTORIAL_SUB_8_COUNT];
    public Text[] _tutorial_text_9 = new Text[MAX_TUTORIAL_SUB_9_COUNT];

    /// <summary>
    /// Handle of the pending tutorial-clear request. It holds the invalid handle whenever no
    /// request is waiting for a result.
    /// </summary>
    int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
    void Start()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.TutorialPopup;
        // Moving to the last sibling makes the popup render above the other children of its
        // parent.
        transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");
        base.ClosePopUp();
    }

    /// <summary>
    /// Hides the exit prompt, localizes its texts, then draws whichever step the indices point at.
    /// </summary>
    public void SetPopUp()
    {
        _forceCloseObj.SetActive(false);
        SetText();
        SetTutorial();
    }


    void SetText()
    {
        _forceCloseText.text = TextManager.Instance.GetUIString("text_tutorialexit");
        _btnForceCloseConfirm.text = TextManager.Instance.GetUIString("btn_confirm");
        _btnForceCloseCancel.text = TextManager.Instance.GetUIString("btn_cancel");
    }

    /// <summary>
    /// Hides every panel of every chapter, so only the one panel SetTutorial activates stays
    /// visible.
    /// </summary>
    void ClearTutorial()
    {
        for (int i = 0; i < MAX_TUTORIAL_SUB_1_COUNT; i++ )
        {
            _tutorial_obj_1[i].SetActive(false);
        }

        for (int i = 0; i < MAX_TUTORIAL_SUB_2_COUNT; i++)
        {
            _tutorial_obj_2[i].SetActive(false);
        }

        for (int i = 0; i < MAX_TUTORIAL_SUB_3_COUNT; i++)
        {
            _tutorial_obj_3[i].SetActive(false);
        }

        for (int i = 0; i < MAX_TUTORIAL_SUB_4_COUNT; i++)
        {
            _tutorial_obj_4[i].SetActive(false);
        }

        for (int i = 0; i < MAX_TUTORIAL_SUB_5_COUNT; i++)
        {
            _tutorial_obj_5[i].SetActive(false);
        }

        for (int i = 0; i < MAX_TUTORIAL_SUB_6_COUNT; i++)
        {
            _tutorial_obj_6[i].SetActive(false);
        }

        for (int i = 0; i < MAX_TUTORIAL_SUB_7_COUNT; i++)
        {
            _tutorial_obj_7[i].SetActive(false);
        }

        for (int i = 0; i < MAX_TUTORIAL_SUB_8_COUNT; i++)
        {
            _tutorial_obj_8[i].SetActive(false);
        }

        for (int i = 0; i < MAX_TUTORIAL_SUB_9_COUNT; i++)
        {
            _tutorial_obj_9[i].SetActive(false);
        }
    }

    void SetTutorial()
    {
        ClearTutorial();
        // Keys are one-based. Chapter index 3, step 2 reads tutorial_title_4 and
        // tutorial_context_4_3, and shows _tutorial_obj_4[2].
        _tutorial_title.text = TextManager.Instance.GetUIString("tutorial_title_" + (_tutorial_index + 1).ToString());
        // An index outside 0 to 8 matches no case and leaves only the title set. OnBtnNext never
        // moves the chapter past 8.
        switch (_tutorial_index)
        {
            case 0:
                StartCoroutine( PlayText(_tutorial_text_1[_tutorial_sub_index], (TextManager.Instance.GetUIString("tutorial_context_" + (_tutorial_index + 1).ToString() + "_" + (_tutorial_sub_index + 1).ToString()))));
                _tutorial_obj_1[_tutorial_sub_index].SetActive( true );
                break;
            case 1:
                StartCoroutine(PlayText(_tutorial_text_2[_tutorial_sub_index], (TextManager.Instance.GetUIString("tutorial_context_" + (_tutorial_index + 1).ToString() + "_" + (_tutorial_sub_index + 1).ToString()))));
                _tutorial_obj_2[_tutorial_sub_index].SetActive(true);
                break;
            case 2:
                StartCoroutine(PlayText(_tutorial_text_3[_tutorial_sub_index], (TextManager.Instance.GetUIString("tutorial_context_" + (_tutorial_index + 1).ToString() + "_" + (_tutorial_sub_index + 1).ToString()))));
                _tutorial_obj_3[_tutorial_sub_index].SetActive(true);
                break;
            case 3:
                StartCoroutine(PlayText(_tutorial_text_4[_tutorial_sub_index], (TextManager.Instance.GetUIString("tutorial_context_" + (_tutorial_index + 1).ToString() + "_" + (_tutorial_sub_index + 1).ToString()))));
                _tutorial_obj_4[_tutorial_sub_index].SetActive(true);
                break;
            case 4:
                StartCoroutine(PlayText(_tutorial_text_5[_tutorial_sub_index], (TextManager.Instance.GetUIString("tutorial_context_" + (_tutorial_index + 1).ToString() + "_" + (_tutorial_sub_index + 1).ToString()))));
                _tutorial_obj_5[_tutorial_sub_index].SetActive(true);
                break;
            case 5:
                StartCoroutine(PlayText(_tutorial_text_6[_tutorial_sub_index], (TextManager.Instance.GetUIString("tutorial_context_" + (_tutorial_index + 1).ToString() + "_" + (_tutorial_sub_index + 1).ToString()))));
                _tutorial_obj_6[_tutorial_sub_index].SetActive(true);
                break;
            case 6:
                StartCoroutine(PlayText(_tutorial_text_7[_tutorial_sub_index], (TextManager.Instance.GetUIString("tutorial_context_" + (_tutorial_index + 1).ToString() + "_" + (_tutorial_sub_index + 1).ToString()))));
                _tutorial_obj_7[_tutorial_sub_index].SetActive(true);
                break;
            case 7:
                StartCoroutine(PlayText(_tutorial_text_8[_tutorial_sub_index], (TextManager.Instance.GetUIString("tutorial_context_" + (_tutorial_index + 1).ToString() + "_" + (_tutorial_sub_index + 1).ToString()))));
                _tutorial_obj_8[_tutorial_sub_index].SetActive(true);
                break;
            case 8:
                StartCoroutine(PlayText(_tutorial_text_9[_tutorial_sub_index], (TextManager.Instance.GetUIString("tutorial_context_" + (_tutorial_index + 1).ToString() + "_" + (_tutorial_sub_index + 1).ToString()))));
                _tutorial_obj_9[_tutorial_sub_index].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Typewriter effect: clears the text and hides Next, then adds one character every 0.08
    /// seconds. A 25-character line takes 2 seconds, followed by a 1.25-second pause before the
    /// step ends.
    /// </summary>
    IEnumerator PlayText(Text txt, string story)
    {
        txt.text = string.Empty;
        _btnNext.gameObject.SetActive(false);
        foreach (char item in story)
        {
            txt.text += item;
            yield return new WaitForSeconds(0.08f);
        }
        yield return new WaitForSeconds(1.25f);

        // Inside a chapter the coroutine advances by itself through OnBtnNext, which redraws and
        // starts the next PlayText. Only at the chapter's last step does it show Next and wait for
        // the player. For example, chapter 0 has 2 steps: step 0 chains to step 1, and step 1
        // shows Next.
        switch (_tutorial_index)
        {
            case 0:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_1_COUNT)
                {
                    OnBtnNext();
                }
                else
                {
                    _btnNext.gameObject.SetActive(true);
                }
                break;
            case 1:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_2_COUNT)
                {
                    OnBtnNext();
                }
                else
                {
                    _btnNext.gameObject.SetActive(true);
                }
                break;
            case 2:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_3_COUNT)
                {
                    OnBtnNext();
                }
                else
                {
                    _btnNext.gameObject.SetActive(true);
                }
                break;
            case 3:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_4_COUNT)
                {
                    OnBtnNext();
                }
                else
                {
                    _btnNext.gameObject.SetActive(true);
                }
                break;
            case 4:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_5_COUNT)
                {
                    OnBtnNext();
                }
                else
                {
                    _btnNext.gameObject.SetActive(true);
                }
                break;
            case 5:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_6_COUNT)
                {
                    OnBtnNext();
                }
                else
                {
                    _btnNext.gameObject.SetActive(true);
                }
                break;
            case 6:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_7_COUNT)
                {
                    OnBtnNext();
                }
                else
                {
                    _btnNext.gameObject.SetActive(true);
                }
                break;
            case 7:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_8_COUNT)
                {
                    OnBtnNext();
                }
                else
                {
                    _btnNext.gameObject.SetActive(true);
                }
                break;
            case 8:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_9_COUNT)
                {
                    OnBtnNext();
                }
                else
                {
                    _btnNext.gameObject.SetActive(true);
                }
                break;
        }

        StopCoroutine("PlayText");
    }

    /// <summary>
    /// Accounts that have already cleared the tutorial close at once. Others get the exit
    /// confirmation toggled instead.
    /// </summary>
    public void OnBtnClose()
    {
        if (Service.ACCOUNT.userInfoDetail.user.tutorialClear)
        {
            SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);
            ClosePopUp();
        }
        else
        {
            // Pressing close again while the prompt is open hides it.
            _forceCloseObj.SetActive(!_forceCloseObj.activeSelf);
        }
    }

    /// <summary>
    /// Closes without sending a TutorialClear request, so an exit here reports nothing to the
    /// server.
    /// </summary>
    public void OnBtnForceCloseConfirm()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        ClosePopUp();
    }
    
    public void OnBtnForceCloseCancel()
    {
        _forceCloseObj.SetActive(false);
    }

    /// <summary>
    /// Advances one step: to the next step in the chapter, or to step 0 of the next chapter once
    /// the current one is done. For example, chapter 3 (6 steps) at step 5 moves to chapter 4, step
    /// 0.
    /// </summary>
    public void OnBtnNext()
    {
        switch (_tutorial_index)
        {
            case 0:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_1_COUNT)
                {
                    _tutorial_sub_index++;
                }
                else
                {
                    _tutorial_index++;
                    _tutorial_sub_index = 0;
                }
                break;
            case 1:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_2_COUNT)
                {
                    _tutorial_sub_index++;
                }
                else
                {
                    _tutorial_index++;
                    _tutorial_sub_index = 0;
                }
                break;
            case 2:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_3_COUNT)
                {
                    _tutorial_sub_index++;
                }
                else
                {
                    _tutorial_index++;
                    _tutorial_sub_index = 0;
                }
                break;
            case 3:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_4_COUNT)
                {
                    _tutorial_sub_index++;
                }
                else
                {
                    _tutorial_index++;
                    _tutorial_sub_index = 0;
                }
                break;
            case 4:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_5_COUNT)
                {
                    _tutorial_sub_index++;
                }
                else
                {
                    _tutorial_index++;
                    _tutorial_sub_index = 0;
                }
                break;
            case 5:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_6_COUNT)
                {
                    _tutorial_sub_index++;
                }
                else
                {
                    _tutorial_index++;
                    _tutorial_sub_index = 0;
                }
                break;
            case 6:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_7_COUNT)
                {
                    _tutorial_sub_index++;
                }
                else
                {
                    _tutorial_index++;
                    _tutorial_sub_index = 0;
                }
                break;
            case 7:
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_8_COUNT)
                {
                    _tutorial_sub_index++;
                }
                else
                {
                    _tutorial_index++;
                    _tutorial_sub_index = 0;
                }
                break;
            case 8:
                // The final step of the last chapter. A cleared account just closes; otherwise the
                // clear is sent to the server first. The indices stay on this step either way.
                if (_tutorial_sub_index + 1 < MAX_TUTORIAL_SUB_9_COUNT)
                {
                    _tutorial_sub_index++;
                }
                else
                {
                    if (Service.ACCOUNT.userInfoDetail.user.tutorialClear)
                    {
                        ClosePopUp();
                    }
                    else
                    {
                        StartCoroutine(TutorialClearCorutine());
                    }
                }
                break;
        }

        // Runs after every branch, including the final one, and redraws whatever step the indices
        // now point at.
        SetTutorial();
    }

    /// <summary>
    /// Shows a progress indicator, sends the clear request and waits for its result before acting
    /// on it.
    /// </summary>
    IEnumerator TutorialClearCorutine()
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);
        _requestHandle = Service.ACCOUNT.TutorialClear();
        IService.HttpResult result;
        // PopResult returns null until the response is ready, and yielding null rechecks once per
        // frame.
        while (null == (result = Service.ACCOUNT.PopResult(_requestHandle, false)))
            yield return null;


        // Reset as soon as a result arrives, marking that no request is pending.
        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

        // Only on success does the alert appear and the tutorial close. On failure the tutorial
        // stays open on its last step. The indicator closes in both cases.
        if (result.IsSuccess())
        {
            PopupBase alert = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            ((AlertPopup)alert).SetPopUp(TextManager.Instance.GetUIString("text_tutorialclear_success"), true);
            ClosePopUp();
        }
        popup.ClosePopUp();
    }



}
