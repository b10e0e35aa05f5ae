/*
 * One entry in a cat book list, in cat mission, mission or diary mode. Cat and mission modes fill
 * their text once at setup: a cleared entry shows its text, and an uncleared one is locked and
 * shows a hint (cat mission) or nothing (mission). Diary mode instead runs UpdateDiaryItem, which
 * re-reads the state every frame so the lock and new badge follow progress. The arrow's rotation
 * marks selection, and a click forwards the ID to the popup method matching the mode.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class ScrollItem_CatBook_Mission : MonoBehaviour
{
	private enum Type
	{
		Cat = 0,
		Mission,
		Diary
	}
	
	private CatBookPopup _popup;
	
	private Type _type;
	
	private int _id;
	public int ID
	{
		set {_id = value;}
		get {return _id;}
	}
	
	public Text     _missionContext;
	public GameObject _lockObj;
	public GameObject _selectObj;
	public GameObject _newObj;
	
	public Transform _arrowTr;
	
	public void SetCatItem(CatBookPopup popup, Transform tr, int missionID_)
	{
		this.transform.SetParent(tr);
		this.transform.localScale = new Vector3(1, 1, 1);
		_popup = popup;
		
		_id = missionID_;
		_type = Type.Cat;
		
		CAT_MISSION_DATA missionDB = CatMissionDB.GET_CAT_MISSION_DBDATA(_id);
		ServiceData.CatMissionInfo missionInfo = Service.ACCOUNT.GetCatMissionInfoByID(_id);
		
		_selectObj.SetActive(false);
		_newObj.SetActive(false);
		// 90 degrees about z is the unselected arrow; Selected(true) turns it to 0.
		_arrowTr.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
		
		if (missionInfo.isClear == true)
		{
			_lockObj.SetActive(false);
			_missionContext.text = missionDB.name;
		}
		else
		{
			_lockObj.SetActive(true);
			// The UI string holds a format placeholder that receives the mission's hint text.
			_missionContext.text = string.Format(TextManager.Instance.GetUIString("text_hint"), missionDB.hint_string);
		}
	}
	
	public void SetMissionItem(CatBookPopup popup, Transform tr, int missionID_)
	{
		this.transform.SetParent(tr);
		this.transform.localScale = new Vector3(1, 1, 1);
		_popup = popup;
		
		_id = missionID_;
		_type = Type.Mission;
		
		MISSION_DATA missionDB = MissionDB.GET_MISSION_DBDATA(_id);
		ServiceData.MissionInfo missionInfo = Service.ACCOUNT.GetMissionInfoByID(_id);
		
		_selectObj.SetActive(false);
		_newObj.SetActive(false);
		_arrowTr.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
		
		if (missionInfo.isClear == true)
		{
			_lockObj.SetActive(false);
			_missionContext.text = missionDB.context;
		}
		else
		{
			_lockObj.SetActive(true);
			_missionContext.text = string.Empty;
		}
	}

	public void SetDiaryItem(CatBookPopup popup, Transform tr, int diaryID_)
	{
		this.transform.SetParent(tr);
		this.transform.localScale = new Vector3(1, 1, 1);
		_popup = popup;
		
		_id = diaryID_;
		_type = Type.Diary;
		
		_selectObj.SetActive(false);
		// The new badge is not reset here, because the coroutine sets it as soon as StartCoroutine
		// runs it to its first yield.
		_arrowTr.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
		
		StartCoroutine(UpdateDiaryItem());
	}

	private IEnumerator UpdateDiaryItem()
	{
		// The loop never exits on its own; Unity stops it when the object is disabled or
		// destroyed, and it does not resume on re-enable.
		while (true)
		{
			DIARY_DATA diaryDB = DiaryDB.GET_DIARY_DBDATA(_id);
			ServiceData.DiaryInfo diaryInfo = Service.ACCOUNT.GetDiaryInfoByID(_id);
			
			if(diaryInfo.isClear == true)
			{
				_newObj.SetActive(false);
				_lockObj.SetActive(false);
				_missionContext.text = diaryDB.name;
			}
			else if(MissionManager.Instance.CheckDiary(_id) == true)
			{
				_newObj.SetActive(true);
				_lockObj.SetActive(false);
				_missionContext.text = diaryDB.name;
			}
			else
			{
				_newObj.SetActive(false);
				_lockObj.SetActive(true);
				_missionContext.text = string.Empty;
			}

			yield return null;
		}
	}
	
	public void Selected(bool selected)
	{
		_selectObj.SetActive(selected);
		if(selected == true)
		{
			_arrowTr.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}
		else
		{
			_arrowTr.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
		}
	}
	
	public void OnBtnClick()
	{
		switch (_type)
		{
		case Type.Cat :
			if (_popup)
			{
				_popup.SelectCatMissionItem(_id);
			}
			break;
		case Type.Mission :
			if (_popup)
			{
				_popup.SelectMissionItem(_id);
			}
			break;
		case Type.Diary :
			if (_popup)
			{
				_popup.SelectDiaryItem(_id);
			}
			break;
		}
	}
}
