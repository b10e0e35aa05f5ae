/*
 * Steps through a diary entry page by page, showing the entry's cat, background, teller icon and
 * text. SetPopUp marks the diary cleared as soon as it opens and shows the first page; each Next
 * press shows the following page until the last, where Close replaces Next.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiaryPopup : PopupBase
{
    int _diaryID;
    int _contextIndex;

    public Image _bg;
    public Image _teller;
    public Text _context;

    public Button _btnClose;
    public Button _btnNext;

    public Transform _catPos;
    public GameObject _catObj;

    void Start()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.DiaryPopup;

        // depth management
        transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");

        base.ClosePopUp();
    }

    public void SetPopUp(int diaryID)
    {
        Debug.Log("SetPopUp StoryID: " + diaryID);

        _diaryID = diaryID;
        _contextIndex = 0;

        SetContext();
        Service.ACCOUNT.ClearDiary(diaryID);
    }

    /// <summary>
    /// Renders the page at _contextIndex, then advances the index if another page follows. With
    /// three pages: opening shows page 0 and sets 1, Next shows 1 and sets 2, Next shows 2 and
    /// swaps in Close. teller_icon is indexed in step with teller_context, so it needs an entry per
    /// page.
    /// </summary>
    void SetContext()
    {
        DIARY_DATA dbdata = DiaryDB.GET_DIARY_DBDATA(_diaryID);

        // 고양이 이미지 맵핑
        foreach (Transform child in _catPos.transform)
        {
			Destroy (child.gameObject);
        }

        // Entries with the invalid cat id show no cat; the model is created without a GameManager.
        if (dbdata.cat_id != InvalidDefine.InvalidDBIndex())
        {
            GameObject obj = Instantiate(_catObj);
            CatModel catModel = obj.GetComponent<CatModel>();
            catModel.CreateCat(null, _catPos, dbdata.cat_id);
        }

        // 배경 이미지 맵핑
        if (dbdata.bg != string.Empty)
        {
            ImageSupport.GetDiaryBG(dbdata.bg, ref _bg);
        }
        else
        {
            // Once hidden, the background is not shown again by this class.
            _bg.gameObject.SetActive(false);
        }

        // 주인공 이미지 맵핑
        ImageSupport.GetDiaryTeller(dbdata.teller_icon[_contextIndex], ref _teller);

        // 다이어리 텍스트
        _context.text = dbdata.teller_context[_contextIndex];

        // 버튼
        if (dbdata.teller_context.Count > _contextIndex + 1)
        {
            _btnClose.gameObject.SetActive(false);
            _btnNext.gameObject.SetActive(true);

            _contextIndex++;
        }
        else
        {
            _btnClose.gameObject.SetActive(true);
            _btnNext.gameObject.SetActive(false);
        }
    }

    public void OnBtnNext()
    {
        SetContext();
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        ClosePopUp();
    }
}
