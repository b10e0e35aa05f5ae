/*
 * Category icon in the cat book, set up either as a mission category or as a diary category. Each
 * setup loads an icon from Resources by ID and clears the highlight. A click asks the popup to
 * list that category in the matching mode, and Selected toggles the highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItem_CatBook_Face : MonoBehaviour
{
	private enum Type
	{
		Mission = 0,
		Diary
	}
	
	private CatBookPopup _popup;
	
	private int _id;
	private Type _type;
	
	public Image    _icon;
	
	public GameObject _selectObj;
	
	public void SetMissionItem(CatBookPopup popup_, Transform tr, int categoryID)
	{
		this.transform.SetParent(tr);
		this.transform.localScale = new Vector3(1, 1, 1);
		_popup = popup_;

		_id = categoryID;
		_type = Type.Mission;

		// The zeros are fixed text, not padding: ID 3 loads Mission_003 but ID 12 loads
		// Mission_0012. If no asset has that name the sprite is left null.
		_icon.sprite = (Sprite)Resources.Load("Images/Atlas/Mission_00" + _id.ToString(), typeof(Sprite));
		_selectObj.SetActive(false);
	}

	public void SetDiaryItem(CatBookPopup popup_, Transform tr, int categoryID)
	{
		this.transform.SetParent(tr);
		this.transform.localScale = new Vector3(1, 1, 1);
		_popup = popup_;

		_id = categoryID;
		_type = Type.Diary;
		
		_icon.sprite = (Sprite)Resources.Load("Images/Atlas/diary_" + _id.ToString(), typeof(Sprite));
		_selectObj.SetActive(false);
	}

	public void Selected(bool selected)
	{
		_selectObj.SetActive(selected);
	}
	
	public void OnBtnClick()
	{
		switch (_type)
		{
		case Type.Mission :
			// Without a popup reference the click is ignored.
			if (_popup != null)
			{
				_popup.SetMissionList(_id);
			}
			break;
		case Type.Diary :
			if (_popup != null)
			{
				_popup.SetDiaryList(_id);
			}
			break;
		}
	}

	public int GetID()
	{
		return _id;
	}
}
