/*
 * Shows a cat model that performs animations, both on its own and on button press. SetPopUp fills
 * the labels, spawns the model for the given cat and starts AutoAction every four seconds.
 * Pressing an action button turns automatic play off for the rest of the popup's life. The my-cat
 * button swaps this popup for MyCatPopup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CatAniPopup : PopupBase
{
    GameManager _manager;
    int _catid;

    public Text _titleText;
    public Text _descText;
    public Text _btnMyCatText;

    CatModel _catModel;

    public Transform _catPos;
    public GameObject _catObj;

    public Text _btnActionNormalText;
    public Text _btnActionHappyText;
    public Text _btnActionLoveText;
    public Text _btnActionAngryText;

    bool _autoAction = true;
    float _autoActionTime = 4f;

    public Image[] _btnCatPlayImage = new Image[3];
    public Text[] _btnCatPlayText = new Text[3];
    void Start()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.CatAniPopup;
        transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");

        base.ClosePopUp();
    }

    #region Popup

    void SetText()
    {
        _titleText.text = TextManager.Instance.GetUIString("ui_catani_popup_title");
        _descText.text = TextManager.Instance.GetUIString("ui_catani_popup_desc");
        _btnMyCatText.text = TextManager.Instance.GetUIString("btn_mycat");

        _btnActionNormalText.text = TextManager.Instance.GetUIString("btn_action_normal");
        _btnActionHappyText.text = TextManager.Instance.GetUIString("btn_action_happy");
        _btnActionLoveText.text = TextManager.Instance.GetUIString("btn_action_love");
        _btnActionAngryText.text = TextManager.Instance.GetUIString("btn_action_angly");

        // Play entries 1 to 3 in CatPlayDB fill the three play buttons, so both arrays need at
        // least three slots.
        for (int i = 0; i < 3; ++i)
        {
            CAT_PLAY_DATA catdata = CatPlayDB.GET_CAT_PLAY_DBDATA(i + 1);
            ImageSupport.GetCatPlayIcon(catdata.icon, ref _btnCatPlayImage[i]);
            _btnCatPlayText[i].text = catdata.name;
        }
    }

    public void SetPopUp(GameManager manager, int catid)
    {
        SetText();
        _manager = manager;
        _catid = catid;

        GameObject obj = Instantiate(_catObj);
        _catModel = obj.GetComponent<CatModel>();

        _catModel.CreateCat(_manager, _catPos, _catid);

        _autoAction = true;
        // The first call runs at once (delay 0), then every _autoActionTime seconds; the flag is
        // set just before, so the first call animates.
        InvokeRepeating("AutoAction", 0, _autoActionTime);
    }

    void AutoAction()
    {
        if (_autoAction)
        {
            // The int overload of Random.Range excludes its upper bound, so actions 0 to 6 are
            // picked.
            _catModel.PlayAnimaition((ECatAction)UnityEngine.Random.Range(0, 7), false, true);
        }
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        ClosePopUp();
    }

    /// <summary>
    /// type is cast straight to ECatAction, so the button's value must be a valid action number.
    /// </summary>
    public void OnBtnAction(int type)
    {
        // The repeating AutoAction call keeps firing after this; it only does nothing while the
        // flag is false.
        _autoAction = false;
        _catModel.PlayAnimaition((ECatAction)type, false, true);
    }

    public void OnBtnMyCat()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.MyCatPopup);
        ((MyCatPopup)popup).SetPopUp(_manager);

        ClosePopUp();
    }
    
    #endregion

}
