/*
 * Runs the cat cafe popup, where each of three CatCafeButton blocks stored in
 * CatCafePopup._buttons offers one cafe, with IDs 1 to 3. A button is usable once the account owns
 * enough cats. Its success percent grows with every cat owned beyond that minimum, up to the last
 * table value. A click checks the cost resource and the cooldown, then rolls a random number
 * against the percent and hands the outcome to SetResult. SetResult shows the owned cats and
 * reveals the outcome after a delay. On success it asks the server for the reward before calling
 * GoToCatCafe; on failure it calls GoToCatCafe at once. A per-frame loop shows the cooldown, and
 * watching a video ad can reset it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// File : CatCafePopup.cs
/// Desc : 캣카페
/// </summary>
[System.Serializable]
public class CatCafeButton
{
    /// <summary>
    /// Stays null until SetButton runs, which is why OnBtnClick checks it before reporting a
    /// result.
    /// </summary>
    private CatCafePopup _popup = null;
    private int _catcafeID = 0;
    /// <summary>
    /// Keeps its previous value when the button is disabled. It is 0 before the first successful
    /// setup, which gives the lowest description tier.
    /// </summary>
    private float _percent = 0f;

    [Header("Description")]
    public Text _descText;
    public Button _btnClick;

    [Header("Disable")]
    public GameObject _disableObj;
    public Text _disableText;

    public void SetButton(CatCafePopup popup_, int catcafeID_)
    {
        _popup = popup_;
        _catcafeID = catcafeID_;

        CATCAFE_DATA db = CatCafeDB.GET_CATCAFE_DBDATA(_catcafeID);

        _disableText.text = string.Format(TextManager.Instance.GetUIString("text_catcafe_disable"), db.limit_cat_count);
        // The disable text is always filled in, but it is shown only while the owned cat count is
        // below limit_cat_count.
        if (Service.ACCOUNT.GetCatCount() < db.limit_cat_count)
        {
            _btnClick.interactable = false;
            _disableObj.SetActive(true);
        }
        else
        {
            _btnClick.interactable = true;
            _disableObj.SetActive(false);

            // Each cat beyond the limit moves one step along percentage, capped at the last entry.
            // For example, with limit 3 and [40,55,70,85]: 3 cats gives index 0 (40), 5 cats gives
            // index 2 (70), and 6 or more gives the last entry (85).
            if (Service.ACCOUNT.GetCatCount() < (db.limit_cat_count + (db.percentage.Length - 1)))
            {
                _percent = db.percentage[Service.ACCOUNT.GetCatCount() - db.limit_cat_count];
            }
            else
            {
                _percent = db.percentage[db.percentage.Length - 1];
            }
        }

        string percentDesc = TextManager.Instance.GetUIString("text_percent_row");
        // These are separate ifs, not else-if, so the highest threshold reached wins. For example,
        // 80 passes 60 and 75 but not 90 and ends on "high", while anything under 60 stays "row".
        if (_percent >= 60f)
        {
            percentDesc = TextManager.Instance.GetUIString("text_percent_normal");
        }
        if (_percent >= 75f)
        {
            percentDesc = TextManager.Instance.GetUIString("text_percent_high");
        }
        if (_percent >= 90f)
        {
            percentDesc = TextManager.Instance.GetUIString("text_percent_veryhigh");
        }

        _descText.text = string.Format(TextManager.Instance.GetUIString("desc_catcafe_button"), db.name, percentDesc, db.cost_value);
    }

    public void OnBtnClick()
    {
        Debug.Log(string.Format("OnBtnClick CafeID({0})", _catcafeID));

        CATCAFE_DATA db = CatCafeDB.GET_CATCAFE_DBDATA(_catcafeID);

        if (RestrictionSupport.IsEnoughResource(db.cost_type, db.cost_value, string.Empty, true))
        {
            // While a cooldown is pending, the click only shows the remaining time; no roll
            // happens and no result is sent.
            if (Service.ACCOUNT.userInfoDetail.catcafe_cooltime > 0)
            {
                AlertPopup popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup) as AlertPopup;
                popup.SetPopUp(string.Format(TextManager.Instance.GetUIString("text_unable_catcafe_cooltime"), TextSupport.RemainTimeWithDate(Service.ACCOUNT.userInfoDetail.catcafe_cooltime)), false);
            }
            else
            {
                // Random.Range with integers excludes 100, so rand is 0 to 99. A percent of 70
                // succeeds for rand 0 to 69, which is 70 of 100 outcomes; 100 always succeeds and
                // 0 never does.
                int rand = UnityEngine.Random.Range(0, 100);
                bool success = _percent > rand;
                if (_popup)
                {
                    _popup.SetResult(success, _catcafeID);
                }
            }
        }
    }
}

public class CatCafePopup : PopupBase
{
	[Header("Title")]
	public Text _titleText;

	[Header("Description")]
	public Text _descText;

	[Header("Choice")]
	public GameObject _menuObj;
	public Text _questionText;
	public Text _btnCancelText;

	[Header("Result")]
	public GameObject _resultObj;
	public GameObject _resultMsgObj;
	public Text _resultText;
	public Transform _catList;
	public GameObject _catObj;

	/// <summary>
	/// SetCafeButtons indexes slots 0 to 2, so the inspector array needs at least three entries.
	/// </summary>
	[Header("Buttons")]
	public CatCafeButton[] _buttons = new CatCafeButton[Defines.MAX_CATCAFE_BUTTON_COUNT];

	/// <summary>
	/// Holds the pending HTTP request from GetCashCorutine and is returned to the invalid handle
	/// once its result has been popped.
	/// </summary>
	private int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

	////////////////////////////////////////////////////////////////////////////////////////
	/// Fuctions
    void Start()
    {
        Initialize();

        StartCoroutine(UpdatePopUp());
    }

    /// <summary>
    /// Each frame overwrites the question text set by SetText, showing the remaining cooldown while
    /// it is above 0 and the normal prompt otherwise.
    /// </summary>
    IEnumerator UpdatePopUp()
    {
        while (true)
        {
            if (Service.ACCOUNT.userInfoDetail.catcafe_cooltime > 0)
            {
                _questionText.text = string.Format(TextManager.Instance.GetUIString("text_catcafe_cooltime"), TextSupport.RemainTimeWithDate(Service.ACCOUNT.userInfoDetail.catcafe_cooltime));
            }
            else
            {
                _questionText.text = TextManager.Instance.GetUIString("text_catcafe_question");
            }

            yield return null;
        }
    }

	public override void Initialize()
	{
		Type = PopupType.CatCafePopup;

		// 가장 상위에 보여지도록
		this.transform.SetAsLastSibling();

		SetText();
		SetCafeButtons();
	}

	public override void ClosePopUp()
	{
		Debug.Log("ClosePopUp ");
		base.ClosePopUp();
	}

	/// <summary>
	/// Returns the popup to the choice view, hiding the result panel and its message.
	/// </summary>
	public void SetPopUp()
    {
		_menuObj.SetActive(true);
		_resultObj.SetActive(false);
		_resultMsgObj.SetActive(false);
	}

	/// <summary>
	/// Switches to the result view and rebuilds the cat list with one model for each account cat
	/// whose ishave is set. WaitingResult later animates exactly these children.
	/// </summary>
	public void SetResult(bool success, int catcafeID)
    {
		_menuObj.SetActive(false);
		_resultObj.SetActive(true);
		_resultMsgObj.SetActive(false);

		// 고양이 데이터 갱신
		foreach (Transform child in _catList)
		{
			GameObject.Destroy(child.gameObject);
		}
		for (int i = 0; i < Service.ACCOUNT.userInfoDetail.cats.Count; i++)
		{
			if (Service.ACCOUNT.userInfoDetail.cats[i].ishave)
			{
				GameObject obj = GameObject.Instantiate(_catObj);
				CatModel cat = obj.GetComponent<CatModel>();
				cat.CreateCat(null, _catList, Service.ACCOUNT.userInfoDetail.cats[i].id);
			}
		}

		StartCoroutine(WaitingResult(success, catcafeID));
	}

	// text 설정
	private void SetText()
    {
		_titleText.text = TextManager.Instance.GetUIString("title_catcafe");
		_descText.text = TextManager.Instance.GetUIString("desc_catcafe");
		_questionText.text = TextManager.Instance.GetUIString("text_catcafe_question");
		_btnCancelText.text = TextManager.Instance.GetUIString("btn_cancel");
	}

	// cat cafe button 설정
	private void SetCafeButtons()
    {
		// The post-increments pair slot 0 with cafe 1, slot 1 with cafe 2 and slot 2 with cafe 3.
		int index = 1;
		_buttons[index - 1].SetButton(this, catcafeID_: index++);
		_buttons[index - 1].SetButton(this, catcafeID_: index++);
		_buttons[index - 1].SetButton(this, catcafeID_: index);
	}

	// 고양이 카페 결과
	private IEnumerator WaitingResult(bool success, int catcafeID)
	{
		// There are two seconds before the outcome and another two before the result message
		// appears, so the message shows four seconds after SetResult.
		yield return new WaitForSeconds(2f);

		CATCAFE_DATA cafeDB = CatCafeDB.GET_CATCAFE_DBDATA(catcafeID);
		string result = string.Empty;
		if (success)
        {
			SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_SUCCESS);

			result = string.Format(TextManager.Instance.GetUIString("text_catcafe_result_success"), DataCalculator.GetCatCafeSuccessDia(cafeDB.success_reward_value));
			// The reward request runs as its own coroutine, so the cats' animations and the result
			// text do not wait on the server.
			StartCoroutine(GetCashCorutine(catcafeID));

			foreach(Transform child in _catList)
            {
				child.gameObject.GetComponent<CatModel>().PlayAnimaition(ECatAction.HAPPY, loop: false, sound: true);
			}
		}
		else
        {
			SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_FAIL);

			result = TextManager.Instance.GetUIString("text_catcafe_result_fail");
			// On failure the account update is applied right away with fail_love, with no server
			// round trip in this class.
			Service.ACCOUNT.GoToCatCafe(cafeDB.cost_type, cafeDB.cost_value, cafeDB.fail_love);

			foreach (Transform child in _catList)
			{
				child.gameObject.GetComponent<CatModel>().PlayAnimaition(ECatAction.ANGRY, loop: false, sound: true);
			}
		}

		_resultText.text = result;

		yield return new WaitForSeconds(2f);
		_resultMsgObj.SetActive(true);
	}

	// 캣카페에서 얻은 골드 갱신
	private IEnumerator GetCashCorutine(int catcafeID)
    {
		// Shows an indicator while the cash request is outstanding and closes it once a result
		// arrives.
		CATCAFE_DATA cafeDB = CatCafeDB.GET_CATCAFE_DBDATA(catcafeID);

		PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);
		_requestHandle = Service.ACCOUNT.GetCash(DataCalculator.GetCatCafeSuccessDia(cafeDB.success_reward_value));
		IService.HttpResult result = null;
		// PopResult returns null until the response is ready, so this loop polls once per frame.
		while (null == (result = Service.ACCOUNT.PopResult(_requestHandle, false)))
		{
			yield return null;
		}
		_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
		popup.ClosePopUp();

		// If the request fails, GoToCatCafe is never called for a success.
		if (result.IsSuccess())
		{
			Service.ACCOUNT.GoToCatCafe(cafeDB.cost_type, cafeDB.cost_value, cafeDB.success_love);
		}
	}

	public void OnBtnClose()
    {
		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

		ClosePopUp();
	}

	/// <summary>
	/// index is the zero-based slot in _buttons, not the cafe ID; slot 0 is cafe 1.
	/// </summary>
	public void OnBtnGoCatCafe(int index)
    {
		Debug.Log(string.Format("OnBtnGoCatCafe Index({0})", index));

		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

		_buttons[index].OnBtnClick();
    }

	public void OnBtnInitCoolTime()
    {
		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

		// 캣카페 대기 시간이 0보다 클때만 동영상 시청 후 초기화하도록
		if (Service.ACCOUNT.userInfoDetail.catcafe_cooltime <= 0)
			return;

		// The subscription is added before the ad is shown so the completion callback has a
		// handler when it fires.
		AdManager.Instance.onVideoAdCallback += OnVideoADFineshed;
		AdManager.Instance.ShowVideoAD(EADType.ADMOB);
	}

	/// <summary>
	/// Removes itself first, so each subscription made by OnBtnInitCoolTime handles a single ad
	/// result. Repeated presses do not stack handlers once they have fired.
	/// </summary>
	void OnVideoADFineshed(bool finished)
	{
		// 해제
		AdManager.Instance.onVideoAdCallback -= OnVideoADFineshed;

		if (finished)
		{
			// 캣카페 대기 시간 초기화
			Service.ACCOUNT.InitCatCafeCoolTime();
		}
		else
		{
			// 팝업 띄우기
			PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
			((AlertPopup)popup).SetPopUp(TextManager.Instance.GetUIString("text_unable_play_videoad"), false);
		}
	}
}
