/*
 * Lists cats in a scroll view. SetPopUp stores the game manager and rebuilds the list, with one
 * ScrollItem_MyCat per row of the full cat table, not only owned cats. Initialize only sets the
 * title, so the list appears only after SetPopUp is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MyCatPopup : PopupBase 
{
    GameManager _manager;

    public Text _title;
    public Transform _catListScroll;
    public GameObject _catItemObj;

	// Use this for initialization
	void Start () 
    {
        Initialize();
    }

    void SetText()
    {
        _title.text = TextManager.Instance.GetUIString("text_mycatpopup_title");
    }
	
	public override void Initialize () 
    {
        Type = PopupType.MyCatPopup;

        transform.SetAsLastSibling();

        SetText();
	}

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");

        base.ClosePopUp();
    }

    public void SetPopUp(GameManager manager)
    {
        _manager = manager;

        SetCatList();
    }

    void SetCatList()
    {
        foreach(Transform  child in _catListScroll)
        {
            GameObject.Destroy(child.gameObject);
        }

        List<CAT_DATA> catDataList = CatDB.GET_CAT_DB();

		foreach(CAT_DATA data in catDataList)
        {
            GameObject obj = GameObject.Instantiate(_catItemObj);
            ScrollItem_MyCat item = obj.GetComponent<ScrollItem_MyCat>();
            // The scroll transform is handed to the item rather than set as its parent here.
            item.SetItem(_manager, this, _catListScroll, data.index);
        }
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        ClosePopUp();
    }
}
