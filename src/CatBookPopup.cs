/*
 * Shows a three-tab collection popup for cat missions, missions and diary entries, using one
 * shared pair of scroll lists. SetPopUp or a toggle handler picks the tab. That tab's Set*Type
 * method destroys and rebuilds the category items in _typeListScroll, then calls its Set*List
 * method with category 1. Set*List highlights the matching category, rebuilds the entries in
 * _missionListScroll and rewrites _countText. The popup passes itself to every item it creates,
 * and the Select*Item methods rebuild the entry list with the chosen entry marked. A per-frame
 * coroutine keeps the diary "new" badge in step with MissionManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// File : CatBookPopup.cs
/// Desc : 고양이 & 미션 도감
/// </summary>
public class CatBookPopup : PopupBase
{
    [Header("Toggle")]
    public Text _tgCatText;
    public Text _tgMissionText;
    public Toggle _tgCat;
    public Toggle _tgMission;
    public Toggle _tgDiary;

    [Header("Obj")]
    public Text _countText;

    [Header("Cat")]
    public Transform _typeListScroll;
    /// <summary>
    /// _typeItemObj is the category prefab for the cat tab only; _faceItemObj is the category
    /// prefab for both the mission and diary tabs.
    /// </summary>
    public GameObject _typeItemObj;
    public GameObject _faceItemObj;

    [Header("Mission")]
    public ScrollRect _missionScrollRect;
    public Transform _missionListScroll;
    /// <summary>
    /// _missionItemObj is the entry prefab for all three tabs; _replyItemObj is used only for the
    /// dialogue lines added under a selected cat-mission or mission entry.
    /// </summary>
    public GameObject _missionItemObj;
    public GameObject _replyItemObj;

    /// <summary>
    /// _diaryNewObj is the badge whose visibility UpdateNewDiary overwrites every frame.
    /// </summary>
    [Header("Diary")]
    public GameObject _diaryNewObj;

    void Start()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.CatBookPopup;

        // 가장 상위에 보여지도록
        this.transform.SetAsLastSibling();

        SetText();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");
        base.ClosePopUp();
    }

    private void SetText()
    {
        _tgCatText.text = TextManager.Instance.GetUIString("btn_catmission");
        _tgMissionText.text = TextManager.Instance.GetUIString("btn_mission");
    }

    /// <summary>
    /// Builds whichever tab is currently on and starts the badge loop. Toggles are checked in cat,
    /// mission, diary order, so if none is on, the lists keep their current children.
    /// </summary>
    public void SetPopUp()
    {
        _diaryNewObj.SetActive(false);

        if(_tgCat.isOn)
        {
            SetCatMissionType();
        }
        else if(_tgMission.isOn)
        {
            SetMissionType();
        }
        else if(_tgDiary.isOn)
        {
            SetDiaryType();
        }

        StartCoroutine(UpdateNewDiary());

        // 첫 도감팝업 여부
        TutoringManager.Instance.IsOpenBookPopup = true;
    }

    /// <summary>
    /// The loop body runs once immediately when started and then once per frame. It keeps running
    /// until the popup's GameObject is disabled or destroyed, because it has no exit of its own.
    /// </summary>
    IEnumerator UpdateNewDiary()
    {
        while(true)
        {
            _diaryNewObj.SetActive(MissionManager.Instance.IsNewDiary());
            yield return null;
        }
    }

    /************************* Cat *************************/
    private void SetCatMissionType()
    {
        // 유형 생성
        foreach (Transform child in _typeListScroll)
        {
            // Unity defers Destroy until the end of the frame, so removing children here does not
            // disturb the transform enumeration.
            GameObject.Destroy(child.gameObject);
        }

        // Creates one type item per CatDB row, keyed by db.index, and hands it this popup and the
        // list parent.
        foreach (var db in CatDB.GET_CAT_DB())
        {
            GameObject obj = GameObject.Instantiate(_typeItemObj);
            ScrollItem_CatBook_Type item = obj.GetComponent<ScrollItem_CatBook_Type>();
            item.SetCatItem(this, _typeListScroll, db.index);
        }

        // 데이터 세팅
        SetCatMissionList(1);
    }

    /// <summary>
    /// Re-highlights the type item whose GetID equals catID and rebuilds the entry list with only
    /// that cat's missions. Children without a ScrollItem_CatBook_Type component are skipped by the
    /// null check.
    /// </summary>
    public void SetCatMissionList(int catID)
    {
        foreach (Transform child in _typeListScroll)
        {
            ScrollItem_CatBook_Type item = child.gameObject.GetComponent<ScrollItem_CatBook_Type>();
            if (item != null)
            {
                item.Selected(catID == item.GetID());
            }
        }

        foreach (Transform child in _missionListScroll)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach(var db in CatMissionDB.GET_CAT_MISSION_DB())
        {
            if (db.cat_id != catID)
                continue;

            // 미션별 아이템 생성
            GameObject obj = GameObject.Instantiate(_missionItemObj);
            ScrollItem_CatBook_Mission mission = obj.GetComponent<ScrollItem_CatBook_Mission>();
            mission.SetCatItem(this, _missionListScroll, db.index);
        }

        // The numerator counts cleared missions across every cat, and the denominator is the whole
        // CatMissionDB. For example, 4 cleared of 30 rows with a format of "{0}/{1}" would read as
        // the button label followed by "4/30", whichever cat is selected.
        _countText.text = TextManager.Instance.GetUIString("btn_catmission") + " " + string.Format(TextManager.Instance.GetUIString("text_mission_count"), GetCatMissionClearCount(), CatMissionDB.GET_CAT_MISSION_DB().Count);
    }

    /// <summary>
    /// Looks up the cat that owns mission id and rebuilds that cat's full entry list, so the
    /// neighbouring entries stay visible with only id marked as selected.
    /// </summary>
    public void SelectCatMissionItem(int id)
    {
        foreach (Transform child in _missionListScroll)
        {
            GameObject.Destroy(child.gameObject);
        }

        int catID = CatMissionDB.GET_CAT_MISSION_DBDATA(id).cat_id;
        foreach (var db in CatMissionDB.GET_CAT_MISSION_DB())
        {
            if (db.cat_id != catID)
                continue;

            // 미션별 아이템 생성
            GameObject obj = GameObject.Instantiate(_missionItemObj);
            ScrollItem_CatBook_Mission item = obj.GetComponent<ScrollItem_CatBook_Mission>();
            item.SetCatItem(this, _missionListScroll, db.index);
            item.Selected(item.ID == id);

            // 선택된 녀석만 대사 보여지도록
            if (item.ID == id)
            {
                // Reply items are created inside the loop right after the selected entry and get
                // the same parent. In creation order, reply_count lines, indexed 0 to
                // reply_count−1, follow that entry.
                for (int i = 0; i < db.reply_count; i++)
                {
                    GameObject replyObj = GameObject.Instantiate(_replyItemObj);
                    ScrollItem_CatBook_Reply reply = replyObj.GetComponent<ScrollItem_CatBook_Reply>();
                    reply.SetCatMissionReply(_missionListScroll, id, i);
                }
            }
        }
    }

    /************************* Mission *************************/
    private void SetMissionType()
    {
        // 유형 생성
        foreach (Transform child in _typeListScroll)
        {
            GameObject.Destroy(child.gameObject);
        }

        // Category IDs are 1-based, so with MAX_MISSION_CATEGORY of 5 the face items get IDs 1 to
        // 5.
        for (int i = 0; i < Defines.MAX_MISSION_CATEGORY; i++)
        {
            GameObject obj = GameObject.Instantiate(_faceItemObj);
            ScrollItem_CatBook_Face item = obj.GetComponent<ScrollItem_CatBook_Face>();
            item.SetMissionItem(this, _typeListScroll, i + 1);
        }

        // 데이터 세팅
        SetMissionList(1);
    }

    /// <summary>
    /// Mirrors SetCatMissionList, but filters MissionDB by category and counts from the account's
    /// missionInfo list.
    /// </summary>
    public void SetMissionList(int categoryID)
    {
        foreach (Transform child in _typeListScroll)
        {
            ScrollItem_CatBook_Face item = child.gameObject.GetComponent<ScrollItem_CatBook_Face>();
            if (item != null)
            {
                item.Selected(categoryID == item.GetID());
            }
        }

        foreach (Transform child in _missionListScroll)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach (var db in MissionDB.GET_MISSION_DB())
        {
            if (db.category != categoryID)
                continue;

            // 미션별 아이템 생성
            GameObject obj = GameObject.Instantiate(_missionItemObj);
            ScrollItem_CatBook_Mission mission = obj.GetComponent<ScrollItem_CatBook_Mission>();
            mission.SetMissionItem(this, _missionListScroll, db.index);
        }

        _countText.text = TextManager.Instance.GetUIString("btn_mission") + " " + string.Format(TextManager.Instance.GetUIString("text_mission_count"), GetMissionClearCount(), MissionDB.GET_MISSION_DB().Count);
    }

    /// <summary>
    /// Same rebuild-and-expand pattern as SelectCatMissionItem, using the mission's category to
    /// choose which entries to rebuild.
    /// </summary>
    public void SelectMissionItem(int id)
    {
        foreach (Transform child in _missionListScroll)
        {
            GameObject.Destroy(child.gameObject);
        }

        int category = MissionDB.GET_MISSION_DBDATA(id).category;
        foreach (var db in MissionDB.GET_MISSION_DB())
        {
            if (db.category != category)
                continue;

            // 미션별 아이템 생성
            GameObject obj = GameObject.Instantiate(_missionItemObj);
            ScrollItem_CatBook_Mission item = obj.GetComponent<ScrollItem_CatBook_Mission>();
            item.SetMissionItem(this, _missionListScroll, db.index);

            item.Selected(item.ID == id);

            if (item.ID == id)
            {
                for (int i = 0; i < db.reply_count; i++)
                {
                    GameObject replyObj = GameObject.Instantiate(_replyItemObj);
                    ScrollItem_CatBook_Reply reply = replyObj.GetComponent<ScrollItem_CatBook_Reply>();
                    reply.SetMissionReply(_missionListScroll, id, i);
                }
            }
        }
    }

    /***********************************************************/
    // 다이어리
    private void SetDiaryType()
    {
        // 유형 생성
        foreach (Transform child in _typeListScroll)
        {
            GameObject.Destroy(child.gameObject);
        }

        // Diary categories are also 1-based and reuse the face prefab through SetDiaryItem.
        for (int i = 0; i < Defines.MAX_DIARY_CATEGORY_COUNT; i++)
        {
            GameObject obj = GameObject.Instantiate(_faceItemObj);
            ScrollItem_CatBook_Face item = obj.GetComponent<ScrollItem_CatBook_Face>();
            item.SetDiaryItem(this, _typeListScroll, i + 1);
        }

        // 데이터 세팅
        SetDiaryList(1);
    }

    public void SetDiaryList(int categoryID)
    {
        foreach (Transform child in _typeListScroll)
        {
            ScrollItem_CatBook_Face item = child.gameObject.GetComponent<ScrollItem_CatBook_Face>();
            if (item != null)
            {
                item.Selected(categoryID == item.GetID());
            }
        }

        foreach (Transform child in _missionListScroll)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach (var db in DiaryDB.GET_DIARY_DB())
        {
            if (db.category == categoryID)
            {
                // 미션별 아이템 생성
                GameObject obj = GameObject.Instantiate(_missionItemObj);
                ScrollItem_CatBook_Mission mission = obj.GetComponent<ScrollItem_CatBook_Mission>();
                mission.SetDiaryItem(this, _missionListScroll, db.index);
            }  
        }

        // Counts cleared diary entries across all categories, shown against the full DiaryDB size.
        _countText.text = TextManager.Instance.GetUIString("btn_diary") + " " + string.Format(TextManager.Instance.GetUIString("text_mission_count"), GetDiaryClearCount(), DiaryDB.GET_DIARY_DB().Count);
    }

    /// <summary>
    /// A diary entry opens a separate DiaryPopup for id and leaves this popup's lists unchanged.
    /// </summary>
    public void SelectDiaryItem(int id)
    {
        DiaryPopup popup = PopupManager.Instance.ShowPopUp(PopupType.DiaryPopup) as DiaryPopup;
        popup.SetPopUp(id);
    }

    /// <summary>
    /// Each of the three counters loops over one account list and counts its isClear flags. An
    /// empty list yields 0.
    /// </summary>
    private int GetCatMissionClearCount()
    {
        int clearCount = 0;

        List<ServiceData.CatMissionInfo> list = Service.ACCOUNT.userInfoDetail.catmissionInfo;
        foreach (var item in list)
        {
            if (item.isClear)
                clearCount++;
        }

        return clearCount;
    }

    private int GetMissionClearCount()
    {
        int clearCount = 0;

        List<ServiceData.MissionInfo> list = Service.ACCOUNT.userInfoDetail.missionInfo;
        foreach (var item in list)
        {
            if (item.isClear)
                clearCount++;
        }

        return clearCount;
    }

    private int GetDiaryClearCount()
    {
        int clearCount = 0;

        List<ServiceData.DiaryInfo> list = Service.ACCOUNT.userInfoDetail.diaryInfo;
        foreach (var item in list)
        {
            if (item.isClear)
                clearCount++;
        }

        return clearCount;
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        ClosePopUp();
    }

    /// <summary>
    /// A toggle group raises value-changed on the toggle switching off as well as the one switching
    /// on. This guard makes only the newly active tab rebuild.
    /// </summary>
    public void OnToggleCat()
    {
        if (false == _tgCat.isOn)
            return;

        SetCatMissionType();
    }

    public void OnToggleMission()
    {
        if (false == _tgMission.isOn)
            return;

        SetMissionType();
    }

    public void OnToggleDiary()
    {
        if (false == _tgDiary.isOn)
            return;

        SetDiaryType();
    }
}
