/*
 * Runs a cat mission dialogue popup in four stages: paging through the mission's context lines,
 * picking one reply, applying that reply's reward, then showing the reward text before closing.
 * SetPopUp must run first to store the manager, the model and the mission id, because every later
 * step reloads the mission record from CatMissionDB by _mID. Each stage switches _nextObj,
 * _selectObj, _rewardObj and _btnClose so that exactly one of them is active. _selectIndex holds
 * the chosen reply and is later passed to SetReward and to MissionManager. Diamond rewards run as
 * coroutines that poll for an HTTP result, with _requestHandle marking a request in flight.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CatMissionPopup : PopupBase
{
	private GameManager		_manager;
	private CatModel		_model;
	private int				_mID;
	private int				_contextIndex;
	/// <summary>
	/// Stays at the invalid sentinel until SetResult stores a choice; OnBtnSelect only acts while
	/// it still holds the sentinel, and SetPopUp does not reset it.
	/// </summary>
	private int 			_selectIndex = InvalidDefine.InvalidInt32();
	public	Image			_catImage;
	public	Text			_context;
	
	public	GameObject		_nextObj;
	
	public	GameObject		_selectObj;
	/// <summary>
	/// SetSelectButtons touches every slot up to MAX_CAT_MISSION_REPLY_COUNT, so both arrays need
	/// at least that many assigned entries.
	/// </summary>
	public	GameObject[]	_btnSelect = new GameObject[Defines.MAX_CAT_MISSION_REPLY_COUNT];
	public	Text[]			_btnSelectText = new Text[Defines.MAX_CAT_MISSION_REPLY_COUNT];
	public	GameObject		_rewardObj;
	
	public	Text 			_btnNextText;
	public	Text 			_btnRewardText;
	
	public GameObject		_btnClose;
	public Text				_btnCloseText;	
	
	/// <summary>
	/// Holds the invalid handle whenever no cash request is pending; the diamond cases only start a
	/// coroutine while it is invalid.
	/// </summary>
	int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

	void Start()
	{
		Initialize();
	}

	public override void Initialize()
	{
		Type = PopupType.CatMissionPopup;
		// Moving the popup to the last sibling draws it above the other children of its parent.
		this.transform.SetAsLastSibling();

		SetText();
	}

    /// <summary>
    /// If the popup closes before a choice, _selectIndex is still the invalid sentinel. After a
    /// choice, this repeats the CloseCatMission call that SetResult already made, with the same
    /// values.
    /// </summary>
    public override void ClosePopUp()
    {
		Debug.Log("ClosePopUp ");

        base.ClosePopUp();
		MissionManager.Instance.CloseCatMission(_mID, _selectIndex);
    }

	void SetText()
	{	
		_btnNextText.text			= TextManager.Instance.GetUIString("btn_next");
		// The reward button reuses the "btn_next" key, so it shows the same label as the next
		// button.
		_btnRewardText.text			= TextManager.Instance.GetUIString("btn_next");
		_btnCloseText.text			= TextManager.Instance.GetUIString("btn_confirm");
	}

	/// <summary>
	/// SetText runs here as well, so the labels are filled even if this runs before Start.
	/// _contextIndex must be reset before SetContext, which reads it and then advances it.
	/// </summary>
	public void SetPopUp(GameManager manager, CatModel model, int mID)
	{		
		_manager = manager;
		_model = model;
		_mID = mID;
		_contextIndex = 0;		

		SetText();

		SetContext();
		SetCatModel(); 
		SetSelectButtons();
	}

	/// <summary>
	/// Shows the current line, then advances. For example, with context_count 3 the first two calls
	/// leave the next button active, and after the third call the index is 3, which is not below 3,
	/// so the reply buttons appear.
	/// </summary>
	void SetContext()
	{
		CAT_MISSION_DATA data = CatMissionDB.GET_CAT_MISSION_DBDATA(_mID);
		
		_context.text = data.context[_contextIndex];
		_contextIndex++;

		if (data.context_count > _contextIndex)
		{
			_nextObj.SetActive(true);
			_selectObj.SetActive(false);
			_rewardObj.SetActive(false);
			_btnClose.SetActive(false);		
		}
		else
		{	
			_nextObj.SetActive(false);
			_selectObj.SetActive(true);
			_rewardObj.SetActive(false);
			_btnClose.SetActive(false);
		}
	}

	void SetCatModel()
	{
		CAT_MISSION_DATA data = CatMissionDB.GET_CAT_MISSION_DBDATA(_mID);

		// The cat record comes from the mission's cat_id, and its image key is passed together
		// with the Image field by ref.
		ImageSupport.GetCatImage(CatDB.GET_CAT_DBDATA(data.cat_id).image, ref _catImage);		
	}

	/// <summary>
	/// For example, if the maximum were 3 and reply_count 2, slots 0 and 1 show reply_string[0] and
	/// reply_string[1], and slot 2 is hidden.
	/// </summary>
	void SetSelectButtons()
	{
		CAT_MISSION_DATA data = CatMissionDB.GET_CAT_MISSION_DBDATA(_mID);
		
		for (int i = 0; i < Defines.MAX_CAT_MISSION_REPLY_COUNT; i++)
		{
			if (data.reply_count > i)
			{
				_btnSelect[i].SetActive(true);
				_btnSelectText[i].text = data.reply_string[i];
			}
			else
			{
				_btnSelect[i].SetActive(false);			
			}
		}
	}

	/// <summary>
	/// Order: record the choice, show the reward stage, clear the model's cached mission, report
	/// the choice to MissionManager, then apply the reward. index selects reward_id,
	/// reply_result_string and later reply_reward_string, so it must be below reply_count.
	/// </summary>
	public void SetResult(int index)
	{
		_selectIndex = index;		

		_nextObj.SetActive(false);
		_selectObj.SetActive(false);
		_rewardObj.SetActive(true);	
		_btnClose.SetActive(false);		

		// 미션 캐시지우기
		// 모델
		if (_model != null) 
		{
			_model.ClearCatMission();
		}
		// 미션 서버상
		MissionManager.Instance.CloseCatMission(_mID, _selectIndex);

		// 보상 받기
		CAT_MISSION_DATA mission		= CatMissionDB.GET_CAT_MISSION_DBDATA(_mID);
		CAT_MISSION_REWARD_DATA data	= CatMissionRewardDB.GET_CAT_MISSION_REWARD_DBDATA(mission.reward_id[index]);
		

		_context.text = mission.reply_result_string[index];

		// Depending on the type, data.value is either a direct amount or an id into that type's
		// reward table.
		switch (data.type)
		{	
		case EMissionRewardType.CAT_LOVE:
			{				
				MISSION_REWARD_CATLOVE_DATA    RewardData = MissionRewardCatLoveDB.GET_MISSION_REWARD_CATLOVE_DBDATA(data.value);

				// The same love amount and percent flag go to each cat id in targetlist.
				for(int i = 0; i < RewardData.targetlist.Count; ++i)
				{
					int id = RewardData.targetlist[i];
					Service.ACCOUNT.CatLoveByMission(id, RewardData.love, RewardData.ispercent);
				}
			}				 
			break;
		case EMissionRewardType.GAIN_GOLD:			
			{
				Service.ACCOUNT.GetResource(ECostType.GOLD, (ulong)data.value);
			}			
			break;
		case EMissionRewardType.LOST_GOLD:
			{
				Service.ACCOUNT.UseResource(ECostType.GOLD, (ulong)data.value);
			}
			break;
		case EMissionRewardType.BUFF:
			{				
				Service.ACCOUNT.BuffByMission(data.value);
			}			
			break;
		case EMissionRewardType.FURNITURE:
			{
				MISSION_REWARD_FURNITURE_DATA DropData = MissionRewardFurnitureDB.GET_MISSION_REWARD_FURNITURE_DBDATA(data.value);

				// When the item is granted but already owned, it turns into the replace value
				// instead. Only TYPE_GOLD pays anything; other replace types give nothing.
				if(DropData.isget == true && Service.ACCOUNT.IsHaveFurniture(DropData.furniture_id) == true)
				{
					switch (DropData.replace_type)
					{
					case EReplaceType.TYPE_GOLD:
						{
							Service.ACCOUNT.GetResource(ECostType.GOLD, DropData.replace_value);
						}
						break;
					}
				}
				else
				{
					Service.ACCOUNT.FurnitureByMission(DropData.furniture_id, DropData.isget);
				}

				_manager.UpdateUserRoomForMission();
			}			
			break;
		case EMissionRewardType.GAIN_DIA:
			{
				// If a cash request is already pending, this reward is skipped, with no retry.
				if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
					StartCoroutine(GetCashCorutine((ulong)data.value));
			}			
			break;
		case EMissionRewardType.LOST_DIA:
			{
				if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
					StartCoroutine(UseCashCorutine((ulong)data.value));
			}			
			break;		
		case EMissionRewardType.CAT_GOOD:
			{				
				Service.ACCOUNT.CatGoodByMission(data.value);
			}			
			break;
		case EMissionRewardType.CAT_TOY:
			{
				MISSION_REWARD_CATTOY_DATA DropData = MissionRewardCatToyDB.GET_MISSION_REWARD_CATTOY_DBDATA(data.value);

				// Ownership of toys is checked per cat, using the mission's cat_id.
				if (DropData.isget == true && Service.ACCOUNT.IsHaveCatToyByToyID(mission.cat_id, DropData.cattoy_id) == true)
				{
					switch (DropData.replace_type)
					{
					case EReplaceType.TYPE_GOLD:
						{
							Service.ACCOUNT.GetResource(ECostType.GOLD, DropData.replace_value);
						}
						break;
					}
				}
				else
				{
					Service.ACCOUNT.CatToyByMission(mission.cat_id, DropData.cattoy_id, DropData.isget);
				}
			}
			break;
		case EMissionRewardType.CAT_COSTUME:
			{
				MISSION_REWARD_CATCOSTUME_DATA DropData = MissionRewardCatCostumeDB.GET_MISSION_REWARD_CATCOSTUME_DBDATA(data.value);

				// A null costume info counts as not owned, so the costume is granted through
				// CatCostumeByMission.
				if (DropData.isget == true && Service.ACCOUNT.GetCatCostumeInfo(mission.cat_id, DropData.costume_id) != null && Service.ACCOUNT.GetCatCostumeInfo(mission.cat_id, DropData.costume_id).ishave == true)
				{
					switch (DropData.replace_type)
					{
					case EReplaceType.TYPE_GOLD:
						{
							Service.ACCOUNT.GetResource(ECostType.GOLD, DropData.replace_value);
						}
						break;
					}
				}
				else
				{
					Service.ACCOUNT.CatCostumeByMission(mission.cat_id, DropData.costume_id, DropData.isget);
				}

				if(_manager != null)
					_manager.BuyCatCostume();
			}
			break;
		// NONE and any unlisted type change nothing on the account.
		case EMissionRewardType.NONE:
		default :
			{
			}
			break;
		}
	}

	/// <summary>
	/// Expects SetResult to have run already, because index comes from _selectIndex through
	/// OnBtnReward. This only builds the display text and changes no account state.
	/// </summary>
	public void SetReward(int index)
	{
		_nextObj.SetActive(false);
		_selectObj.SetActive(false);
		_rewardObj.SetActive(false);				
		_btnClose.SetActive(true);		

		CAT_MISSION_DATA mission		= CatMissionDB.GET_CAT_MISSION_DBDATA(_mID);
		CAT_MISSION_REWARD_DATA data	= CatMissionRewardDB.GET_CAT_MISSION_REWARD_DBDATA(mission.reward_id[index]);

		_context.fontSize = 30;

		switch (data.type)
		{	
		
		case EMissionRewardType.CAT_LOVE:
			{				
				MISSION_REWARD_CATLOVE_DATA    RewardData = MissionRewardCatLoveDB.GET_MISSION_REWARD_CATLOVE_DBDATA(data.value);

				_context.text = string.Format(mission.reply_reward_string[index], RewardData.love.ToString());
			}				
			break;
		case EMissionRewardType.GAIN_GOLD:		
		case EMissionRewardType.LOST_GOLD:							
			{
				_context.text = string.Format(mission.reply_reward_string[index], data.value);				
			}
			break;		
		case EMissionRewardType.BUFF:
			{
				BUFF_DATA      	    buffdata = BuffDB.GET_BUFF_DBDATA(data.value);
				// The whole hours are shown, days included. For example, 90000 seconds shows as "25".
				System.TimeSpan timespan = System.TimeSpan.FromSeconds(buffdata.time);

				// The reply text is formatted with the whole hours first and the buff value
				// second.
				_context.text = string.Format(mission.reply_reward_string[index], ((int)timespan.TotalHours).ToString(), buffdata.value);
			}
			break;
		case EMissionRewardType.FURNITURE:
			{
				MISSION_REWARD_FURNITURE_DATA     RewardData = MissionRewardFurnitureDB.GET_MISSION_REWARD_FURNITURE_DBDATA(data.value);

				// Furniture, toy and costume texts show replace_value even when the item was newly
				// granted rather than converted.
				_context.text = string.Format(mission.reply_reward_string[index], RewardData.replace_value);

			}
			break;
		case EMissionRewardType.GAIN_DIA:
		case EMissionRewardType.LOST_DIA:
			 {
				 _context.text = string.Format(mission.reply_reward_string[index], data.value);
			 }
			 break;		
		case EMissionRewardType.CAT_GOOD:
			{				
				// CAT_GOOD always formats the text with a count of 1.
				_context.text = string.Format( mission.reply_reward_string[index], 1);
			}			
			break;
		case EMissionRewardType.CAT_TOY:
			{
				MISSION_REWARD_CATTOY_DATA     RewardData = MissionRewardCatToyDB.GET_MISSION_REWARD_CATTOY_DBDATA(data.value);

				_context.text = string.Format( mission.reply_reward_string[index], RewardData.replace_value);
			}
			break;
		case EMissionRewardType.CAT_COSTUME:
			{
				MISSION_REWARD_CATCOSTUME_DATA     RewardData = MissionRewardCatCostumeDB.GET_MISSION_REWARD_CATCOSTUME_DBDATA(data.value);

				_context.text = string.Format( mission.reply_reward_string[index], RewardData.replace_value);
			}
			break;
		case EMissionRewardType.NONE:
		default :
			{
				_context.text = mission.reply_reward_string[index];
			}
			break;
		}
	}

	/// <summary>
	/// Opens an indicator popup, sends the request, then polls PopResult once per frame until it
	/// returns a result, and closes the indicator at the end. On success nothing is changed locally
	/// here, unlike UseCashCorutine.
	/// </summary>
	IEnumerator GetCashCorutine(ulong amount)
	{
		PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

		_requestHandle = Service.ACCOUNT.GetCash(amount);

		IService.HttpResult result;
		while ((result = Service.ACCOUNT.PopResult(_requestHandle, false)) == null)
		{
			yield return null;
		}

		// Clears the handle once the result arrives so another cash request can start.
		_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

		if (result.IsSuccess())
		{
			// 성공
		}

		popup.ClosePopUp();
	}


	IEnumerator UseCashCorutine(ulong amount)
	{
		PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

		_requestHandle = Service.ACCOUNT.UseCash(amount);

		IService.HttpResult result;
		while ((result = Service.ACCOUNT.PopResult(_requestHandle, false)) == null)
		{
			yield return null;
		}

		_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

		// The local diamond count goes down only after the server reports success.
		if (result.IsSuccess())
		{
			// 성공
			Service.ACCOUNT.UseResource(ECostType.DIA, amount);
		}

		popup.ClosePopUp();
	}

	public void OnBtnNext()
	{
		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
		// The next button is only active while context lines remain, which keeps _contextIndex
		// inside context_count.
		SetContext();
	}
	
	public void OnBtnSelect(int index)
	{
		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
		Debug.Log("OnBtnSelect: " + index);
		// Clicks after the first choice are ignored, so the reward is applied only once.
		if (_selectIndex == InvalidDefine.InvalidInt32())
			SetResult(index);
	}

	public void OnBtnReward()
	{
		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
		// The reward button only appears after SetResult, so by then _selectIndex holds a real
		// reply index.
		SetReward(_selectIndex);
	}


	public void OnBtnClose()
	{
		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);
		// Closing goes through ClosePopUp, which also reports the mission and the choice to
		// MissionManager.
		ClosePopUp();
	}

}
