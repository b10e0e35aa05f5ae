/*
 * Runs a short cat-play game. Each round shows a random play type, the player taps one of three
 * play buttons, and the tap is scored as success, draw or fail against that play's success_id and
 * draw_id. Each result adds diamonds and love to running totals. The OnCallBack methods and
 * animator triggers move rounds through the State values. On close, the diamond total is sent to
 * the server and, on success, the love total is applied. A watched video ad starts new rounds on
 * the same totals.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class PlayCatButton
{
    int _catid;
    int _playid;
    public Image _iconImage;
    public Text _nameText;
    public Button _btnPlayCat;

    public int PlayID
    {
        get
        {
            return _playid;
        }
    }


    /// <summary>
    /// The button is enabled only if the account says this cat can play now; UpdateButton repeats
    /// that check later.
    /// </summary>
    public void SetButton(int catid, int playid)
    {
        _catid = catid;
        _playid = playid;

        Debug.Log(string.Format("PlayCatButton Cat({0}), PlayID({1})", _catid, _playid));

        CAT_PLAY_DATA data = CatPlayDB.GET_CAT_PLAY_DBDATA(_playid);

        ImageSupport.GetCatPlayIcon(data.icon, ref _iconImage);
        _nameText.text = data.name;

        if(Service.ACCOUNT.IsAblePlayCat(_catid))
            _btnPlayCat.interactable = true;
        else
            _btnPlayCat.interactable = false;
    }

    public void UpdateButton()
    {
        if(Service.ACCOUNT.IsAblePlayCat(_catid))
            _btnPlayCat.interactable = true;
        else
            _btnPlayCat.interactable = false;
    }

    public void OnBtnClick(CatModel model)
    {
        // Play ids 1, 2 and 3 map to the ball, fly and sun actions; any other id plays nothing.
        switch(PlayID)
        {
        case 1:
            model.PlayAnimaition(ECatAction.PLAYBALL, false, true);
            break;
        case 2:
            model.PlayAnimaition(ECatAction.PLAYFLY, false, true);
            break;
        case 3:
            model.PlayAnimaition(ECatAction.PLAYSUN, false, true);
            break;
        }
    }
}

public class PlayCatPopup : PopupBase 
{
    enum State
    {
        Start,
        Select,
        Result,
        End,
    }
    /// <summary>
    /// Button taps are accepted only in the Select state.
    /// </summary>
    State _state;
    int _catid;

    CatModel _catModel;
    public GameObject _catObj;
    public Animator _ani;
    
    /// <summary>
    /// The player's choice for the current round: 0 means none, otherwise a 1-based button index.
    /// </summary>
    int _selectIndex;
    ulong _dia;
    int _love;

    public Text _titleText;
    public Text _descText;
    public Text _reGameText;
    public Text _countText;
    public Transform _catPos;

    /// <summary>
    /// Index into _selectList of the round being played.
    /// </summary>
    int _selectPlayIndex;
    public Image _selectPlayImage;
    public Text _resultText;
    public Image _resultImage;
    public Text _diaValueText;
    public Text _loveValueText;

    public PlayCatButton[] _playButtons = new PlayCatButton[3];

    int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
    /// <summary>
    /// Play ids for the rounds, each drawn from 1 to 3, since Random.Range with ints excludes its
    /// upper bound.
    /// </summary>
    List<int> _selectList = new List<int>();

	// Use this for initialization
	void Start () 
    {
        Initialize();
    }

    public override void Initialize () 
    {
        Type = PopupType.PlayCatPopup;

        transform.SetAsLastSibling();

        SetText();

        AdManager.Instance.ShowAdMobBanner();

        _selectList.Clear();

        // Initialize reads _catid, so SetPopUp must run before Start. With this toy, one round
        // counts as already won: its success diamonds and love are added up front and only two
        // rounds are drawn.
        if(Service.ACCOUNT.IsHaveCatToyFunctionType(_catid, ECatToyFunctionType.CAT_PLAY_DELETE_BALL) == true)
        {
            CAT_DATA catdata = CatDB.GET_CAT_DBDATA(_catid);
            _dia += DataCalculator.GetCatPlaySuccessDia(_catid, catdata.play_success_dia);
            _love += catdata.play_success_love;
            _diaValueText.text = TextSupport.ToCommaString(_dia);
            _loveValueText.text = TextSupport.ToCommaString(_love);

            for(int i = 1; i < 3; ++i)
            {
                _selectList.Add(Random.Range(1, 4));
            }
        }
        else
        {
            for(int i = 0; i < 3; ++i)
            {
                 _selectList.Add(Random.Range(1, 4));
            }
        }

        // Play waits until any tutorial is closed.
        if(TutoringManager.Instance.IsShownTutoring == false)
        {
            SetReady();
        }
        else
            StartCoroutine(WaitingTutoring());

        // Shows rounds left over total, for example 3/3 at the start, then 2/3 after the first
        // result.
        _countText.text = TextSupport.ToCommaString(_selectList.Count - _selectPlayIndex) + "/" + TextSupport.ToCommaString(_selectList.Count);
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");

        base.ClosePopUp();

        AdManager.Instance.HideAdMobBanner();
    }

    void SetText()
    {
        _titleText.text = TextManager.Instance.GetUIString("title_catplaypopup");
        _descText.text = TextManager.Instance.GetUIString("desc_catplaypopup");
        _reGameText.text = TextManager.Instance.GetUIString("text_regame_catplaypopup");
    }

    public void SetPopUp(int catid)
    {
        _catid = catid;

        // 고양이 타입. 
        GameObject catobj = GameObject.Instantiate(_catObj);
        _catModel = catobj.GetComponent<CatModel>();
        // Builds the cat model at _catPos; winning rounds play their animations on it.
        _catModel.CreateCat(null, _catPos, _catid);

        for(int i = 0; i < 3; ++i)
        {
            // Button i shows play id i+1, matching the 1-based choice index used in SetResult.
            _playButtons[i].SetButton(_catid, CatPlayDB.GET_CAT_PLAY_DBDATA(i + 1).index);
        }

        _diaValueText.text = TextSupport.ToCommaString(_dia);
        _loveValueText.text = TextSupport.ToCommaString(_love);

        TutoringManager.Instance.IsOpenPlayPopup = true;
    }

    IEnumerator WaitingTutoring()
    {
        while(TutoringManager.Instance.IsShownTutoring == true)
        {
            yield return null;
        }

        SetReady();
    }

    void SetReady()
    {
        CAT_PLAY_DATA data = CatPlayDB.GET_CAT_PLAY_DBDATA(_selectList[_selectPlayIndex]);

        ImageSupport.GetCatPlayIcon(data.icon, ref _selectPlayImage);

        _ani.SetTrigger("Idle");
        _state = State.Start;

        // Clears the choice so the new round can accept a tap.
        _selectIndex = 0;
    }

    void OnCallBackStartAni()
    {
        SetStart();
    }

    void SetStart()
    {
        _ani.SetTrigger("Select");
        _state = State.Select;
    }

    void OnCallBackSelectAni()
    {
        SetResult(false);
    }

    void SetResult(bool isSelect)
    {
        CAT_PLAY_DATA data = CatPlayDB.GET_CAT_PLAY_DBDATA(_selectList[_selectPlayIndex]);
        CAT_DATA catdata = CatDB.GET_CAT_DBDATA(_catid);

        // The checks run in order, so if success_id and draw_id were equal, a match would count as
        // success. A round with no tap still has _selectIndex 0 and is compared to both ids as 0.
        if(data.success_id == _selectIndex)
        {
            _dia += DataCalculator.GetCatPlaySuccessDia(_catid, catdata.play_success_dia);
            _love += catdata.play_success_love;
            _resultText.text = "Success";
            _resultImage.sprite = (Sprite)Resources.Load("Images/Atlas/success", typeof(Sprite));

            // _selectIndex is 1-based, so choice 1 plays button 0's animation.
            _playButtons[_selectIndex - 1].OnBtnClick(_catModel);
            SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_SUCCESS);
        }
        else if(data.draw_id == _selectIndex)
        {
            // A draw adds the cat's raw draw values, while success diamonds and fail love go
            // through DataCalculator.
            _dia += catdata.play_draw_dia;
            _love += catdata.play_draw_love;
            _resultText.text = "Draw";
            _resultImage.sprite = (Sprite)Resources.Load("Images/Atlas/fail", typeof(Sprite));
        }
        else
        {
            _dia += catdata.play_fail_dia;
            _love += DataCalculator.GetCatPlayFailLove(_catid, catdata.play_fail_love);
            _resultText.text = "Fail";
            _resultImage.sprite = (Sprite)Resources.Load("Images/Atlas/fail", typeof(Sprite));
            SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_FAIL);

        }

        _diaValueText.text = TextSupport.ToCommaString(_dia);
        _loveValueText.text = TextSupport.ToCommaString(_love);

        // UserChoice follows a tap; Result follows a round that ended without one.
        if(isSelect)
            _ani.SetTrigger("UserChoice");
        else
            _ani.SetTrigger("Result");
        
        _state = State.Result;
    }

    void OnCallBackResultAni()
    {
        _selectPlayIndex++;

        _countText.text = TextSupport.ToCommaString(_selectList.Count - _selectPlayIndex) + "/" + TextSupport.ToCommaString(_selectList.Count);

        // After the last round the state stays End, and further taps are ignored.
        if(_selectPlayIndex < _selectList.Count)
        {
            SetReady();
        }
        else
        {
            _state = State.End;
        }
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        // Closing only starts the diamond request. The popup closes when the server succeeds; on
        // failure it stays open with the handle reset, so close can be tried again.
        if(_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
        {
            StartCoroutine(GetCashCorutine());
        }
    }

    public void OnBtnClick(int index)
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        if(_state != State.Select)
            return;

        Debug.Log("OnBtnClick " + index);

        if(_selectIndex == 0)
        {
            _selectIndex = index;
            SetResult(true);
        }
    }

    IEnumerator GetCashCorutine()
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        // The whole diamond total is sent in one request.
        _requestHandle = Service.ACCOUNT.GetCash(_dia);
            
        while(true)
        {
            yield return null;

            IService.HttpResult result;

            if((result = Service.ACCOUNT.PopResult(_requestHandle, false)) != null)
            {
                _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
            
                popup.ClosePopUp();

                if(result.IsSuccess())
                {
                    // Love is applied only after the diamond request succeeds.
                    Service.ACCOUNT.PlayCat(_catid, _love);
                    ClosePopUp();
                }
                
                
                break;
            }
        }
    }

    public void OnBtnReGame()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        // Subscribes before showing the ad; the handler unsubscribes first, so it runs once per
        // request.
        AdManager.Instance.onVideoAdCallback += OnVideoADFineshed;
        AdManager.Instance.ShowVideoAD(EADType.ADMOB);
    }

    void OnVideoADFineshed(bool finished)
    {
        AdManager.Instance.onVideoAdCallback -= OnVideoADFineshed;

        if(finished)
        {
            // Draws three fresh rounds but keeps _dia and _love, so a second game adds to the
            // first game's totals.
            _selectList.Clear();

            for(int i = 0; i < 3; ++i)
            {
                 _selectList.Add(Random.Range(1, 4));
            }

            _selectPlayIndex = 0;
            _countText.text = TextSupport.ToCommaString(_selectList.Count - _selectPlayIndex) + "/" + TextSupport.ToCommaString(_selectList.Count);

            SetReady();
        }
        else
        {
            // If the ad was not finished, the rounds stay as they were and an alert is shown.
            PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            ((AlertPopup)popup).SetPopUp(TextManager.Instance.GetUIString("text_unable_play_videoad"), false);
        }
    }
}
