/*
 * Cat entry in the cat book showing icon, name and nickname. Lock overlays stay on unless the
 * account reports the cat as owned, and a click opens that cat's mission list in the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItem_CatBook_Type : MonoBehaviour
{
	private CatBookPopup _popup;
	private int _id;

	public Image    _icon;
	public Text     _name;
	public Text		_context;
	public GameObject _lockObj;
	public GameObject _lockFrame;

	public GameObject _selectObj;

	public void SetCatItem(CatBookPopup popup_, Transform tr, int catID_)
	{
		this.transform.SetParent(tr);
		this.transform.localScale = new Vector3(1, 1, 1);
		_popup = popup_;
		
		_id = catID_;
		
		CAT_DATA catDB = CatDB.GET_CAT_DBDATA(_id);
		// The icon is loaded with a fixed variant argument of 1 for every cat.
		ImageSupport.GetCatIcon(catDB.icon, 1, ref _icon);
		_name.text = catDB.name;
		_context.text = catDB.nickname;
		_selectObj.SetActive(false);
		
		// A cat with no account info is shown locked, the same as one not owned.
		if (Service.ACCOUNT.GetCatInfo(_id) != null && Service.ACCOUNT.GetCatInfo(_id).ishave == true)
		{
			_lockObj.SetActive(false);
			_lockFrame.SetActive(false);
		}
		else
		{
			_lockObj.SetActive(true);
			_lockFrame.SetActive(true);
		}
	}

	public void Selected(bool selected)
	{
		_selectObj.SetActive(selected);
	}

	public void OnBtnClick()
	{
		if (_popup != null)
		{
			_popup.SetCatMissionList(_id);
		}
	}

	public int GetID()
	{
		return _id;
	}
}
