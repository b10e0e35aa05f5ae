/*
 * Keeps popups in a persistent singleton. ShowPopUp loads the prefab for a PopupType from
 * Resources under Prefabs/UI/Popup, instantiates and activates it, appends it to _popupList and
 * returns its PopupBase. The list is in opening order, so its last entry is the topmost popup.
 * HidePopUp(type) destroys the oldest popup of a type and is what PopupBase.ClosePopUp uses. The
 * parameterless HidePopUp closes the newest one, with exceptions for the indicator and the
 * tutorial. IsExistPopup lets other managers, such as MissionManager, wait until the list is
 * empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour {

	private bool _isInitialized;
	private static PopupManager _instance;
	private string _tag = "<PopUp Manager> ";
	private string _path = "Prefabs/UI/Popup/";
	private List<GameObject> _popupList = new List<GameObject>();


	public static PopupManager Instance
	{ 
		get
		{
			// Creating the GameObject runs Awake, which assigns _instance, so the first call
			// returns the new manager.
			if (_instance == null) {
				GameObject popupManager = new GameObject ("PopupManager");
				popupManager.AddComponent<PopupManager> ();
			}
			return _instance;
		}
	}


	// Use this for initialization
	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		_instance = this;
		_isInitialized = false;
	}


	public void Initialize()
	{
		transform.SetAsLastSibling ();
		// Clearing only forgets tracked popups; GameObjects still in the list are not destroyed
		// here.
		_popupList.Clear ();
		Debug.Log (_tag + "initialize");
		_isInitialized = true;
	}


	public PopupBase ShowPopUp(PopupType type) {
		Debug.Log (_tag + "ShowPopUp " + type);

		GameObject popup = null;

		switch (type) {
		case PopupType.AlertPopup:
			popup = Instantiate(Resources.Load(_path + "PopupAlert")) as GameObject;
			break;		
		case PopupType.SettingPopup:
			popup = Instantiate(Resources.Load(_path + "PopupSetting")) as GameObject;
			break;
		case PopupType.ShopPopup:
			popup = Instantiate(Resources.Load(_path + "PopupShop")) as GameObject;
			break;
		case PopupType.CatPopup:
			popup = Instantiate(Resources.Load(_path + "PopupCat")) as GameObject;
			break;
		case PopupType.PlayCatPopup:
			popup = Instantiate(Resources.Load(_path + "PopupPlayCat")) as GameObject;
			break;
		case PopupType.IndicatorPopup:
			popup = Instantiate(Resources.Load(_path + "PopupIndicator")) as GameObject;
			break;
		case PopupType.MailBoxPopup:
			popup = Instantiate(Resources.Load(_path + "PopupMailBox")) as GameObject;
			break;
		case PopupType.CatCafePopup:
			popup = Instantiate(Resources.Load(_path + "PopupCatCafe")) as GameObject;
			break;
		case PopupType.MissionPopup:
			popup = Instantiate(Resources.Load(_path + "PopupMission")) as GameObject;
			break;
		case PopupType.BuyCatPopup:
			popup = Instantiate(Resources.Load(_path + "PopupBuyCat")) as GameObject;
			break;
		case PopupType.BuyCatResultPopup:
			popup = Instantiate(Resources.Load(_path + "PopupBuyCatResult")) as GameObject;
			break;
		case PopupType.TutorialPopup:
			popup = Instantiate(Resources.Load(_path + "PopupTutorial")) as GameObject;
			break;
		case PopupType.TutoringPopup:
			popup = Instantiate(Resources.Load(_path + "PopupTutoring")) as GameObject;
			break;
		case PopupType.CatBookPopup:
			popup = Instantiate(Resources.Load(_path + "PopupCatBook")) as GameObject;
			break;
		case PopupType.CatMissionPopup:
			popup = Instantiate(Resources.Load(_path + "PopupCatMission")) as GameObject;
			break;
		case PopupType.DiaryPopup:
			popup = Instantiate(Resources.Load(_path + "PopupDiary")) as GameObject;
			break;
		case PopupType.RebirthPopup:
			popup = Instantiate(Resources.Load(_path + "PopupRebirth")) as GameObject;
			break;
		case PopupType.QuitPopup:
			popup = Instantiate(Resources.Load(_path + "PopupQuit")) as GameObject;
			break;
		case PopupType.ProloguePopup:
			popup = Instantiate(Resources.Load(_path + "PopupPrologue")) as GameObject;
			break;
		case PopupType.HideFurniturePopup:
			popup = Instantiate(Resources.Load(_path + "PopupHideFurniture")) as GameObject;
			break;
		case PopupType.MyCatPopup:
			popup = Instantiate(Resources.Load(_path + "PopupMyCat")) as GameObject;
			break;
		case PopupType.AppLinkPopup:
			popup = Instantiate(Resources.Load(_path + "PopupAppLink")) as GameObject;
			break;
		case PopupType.CatAniPopup:
			popup = Instantiate(Resources.Load(_path + "PopupCatAni")) as GameObject;
			break;
		}

		// Each prefab needs a PopupBase component, since the return value and both HidePopUp
		// methods read it.
		popup.SetActive (true);

		// Appending keeps the list in opening order, which the parameterless HidePopUp relies on
		// to find the topmost popup.
		_popupList.Add (popup);

		return popup.GetComponent<PopupBase> ();
	}

	public void HidePopUp(PopupType type)
	{
		// Searches from the oldest popup and removes only the first match; the break also stops
		// the loop once RemoveAt has shifted later entries down.
		for (int i = 0; i < _popupList.Count; i++) {
			PopupBase popup = _popupList[i].GetComponent<PopupBase>();

			if(popup.Type == type) {
				Destroy(_popupList[i]);
				_popupList.RemoveAt(i);
				break;
			}
		}
	}

	public void HidePopUp()
	{
		// The last list entry is the most recently opened popup; an empty list leaves nothing to
		// close.
		int index = _popupList.Count-1;

		if(index < 0)
			return;

		// An open indicator, such as the one shown during purchase verification, blocks this close
		// and stays until its owner closes it.
		if(_popupList[index].GetComponent<PopupBase>().Type == PopupType.IndicatorPopup)
			return;

		if(_popupList[index].GetComponent<PopupBase>().Type == PopupType.TutorialPopup) {
			// A tutorial is closed through its own OnBtnClose instead; this branch does not remove
			// the list entry itself.
			TutorialPopup tutorialPopup = _popupList[index].GetComponent<PopupBase>() as TutorialPopup;
			tutorialPopup.OnBtnClose();
		} else {
			Destroy(_popupList[index]);
			_popupList.RemoveAt(index);
		}
	}

	public bool IsExistPopup()
	{
		return _popupList.Count > 0;
	}
	
	public bool IsInitialze
	{
		get
		{
			return _isInitialized;
		}
	}

	/// <summary>
	/// Returns the live list, so callers that add or remove entries change what the manager tracks.
	/// </summary>
	public List<GameObject> PopupList
	{
		get
		{
			return _popupList;
		}
	}
}
