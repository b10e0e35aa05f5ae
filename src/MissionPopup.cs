/*
 * Runs one mission dialogue. SetPopUp fills the character, question and up to
 * MAX_MISSION_REPLY_COUNT reply buttons from the mission table. The first reply the player picks
 * goes to SetResult, and the reward button then calls SetReward. SetResult marks the mission
 * cleared and applies the chosen reply's reward at once: locally for most types, through a server
 * request for diamonds. SetReward only writes the reward text. _selectIndex starts invalid and is
 * set once, which locks the choice for the rest of the popup's life.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MissionButton
{
    int _index;
    public GameObject		_btnObj;
    public Text				_btnText;

    public void SetButton(int index,  bool isActive, string text = "")
    {
        _index = index;
        _btnObj.SetActive(isActive);
        _btnText.text = text;
    }
}

public class MissionPopup : PopupBase 
{
    /// <summary>
    /// Invalid until a reply is chosen. OnBtnSelect tests it to accept only the first choice, and
    /// SetResult and SetReward use it to index reward_id, reply_result_string and
    /// reply_reward_string.
    /// </summary>
    private int 		_selectIndex = InvalidDefine.InvalidInt32();
    /// <summary>
    /// Pending diamond request handle, or invalid when idle. A diamond reward is skipped rather
    /// than queued if a request is already in flight.
    /// </summary>
    int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

    int 				_mID;
	public Image        _characterImage;
    public Image 		_characterImage2;
    public GameObject	_menuObj;
    public Text			_nameText;
    public Text         _questionText;

    public GameObject	_resultObj;
    public GameObject   _resultAniObj;
    public GameObject   _resultNoAniObj;
    public Text			_resultAniText;
    public Text			_resultNoAniText;
    public Image 		_catImage;

    public GameObject	_btnReward;
    public GameObject	_btnConfirm;
    public Text			_btnRewardText;
    public Text			_btnConfirmText;
    public MissionButton[] _btnMission = new MissionButton[Defines.MAX_MISSION_REPLY_COUNT];

	// Use this for initialization
	void Start () 
    {
        Initialize();

        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_MISSION_OPEN);
	}

    public override void Initialize()
    {
        Type = PopupType.MissionPopup;
    
        transform.SetAsLastSibling();

        SetText();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");

        base.ClosePopUp();
    }

    void SetText()
    {
        _btnRewardText.text = TextManager.Instance.GetUIString("btn_next");
        _btnConfirmText.text = TextManager.Instance.GetUIString("btn_confirm");
    }

    public void SetPopUp(int mID)
    {
        _mID = mID;

        _menuObj.SetActive(true);
        _resultObj.SetActive(false);

        MISSION_DATA data = MissionDB.GET_MISSION_DBDATA(_mID);

        ImageSupport.GetMissionImage(data.character_image, ref _characterImage);
        ImageSupport.GetMissionImage(data.character_image, ref _characterImage2);
        _nameText.text = data.character_name;
        _questionText.text = data.context;

        // Every slot reads reply_string[i], hidden ones too, so the row's reply_string must have
        // at least MAX_MISSION_REPLY_COUNT entries. For example, with four slots and reply_count
        // 2, slots 0 and 1 are shown and slots 2 and 3 are hidden but still get their text.
        for(int i = 0; i < Defines.MAX_MISSION_REPLY_COUNT; ++i)
        {
            if(i < data.reply_count)
                _btnMission[i].SetButton(i, true, data.reply_string[i]);
            else
                _btnMission[i].SetButton(i, false, data.reply_string[i]);
        }
    }

    public void SetResult(int index)
    {
        _menuObj.SetActive(false);
        _resultObj.SetActive(true);

        // Shows the reward button and hides confirm; SetReward later swaps them.
        _btnReward.SetActive(true);
        _btnConfirm.SetActive(false);

        _selectIndex = index;

        // The mission is cleared with the chosen reply index before the reward is applied.
        MissionManager.Instance.ClearMission(_mID, _selectIndex);

        MISSION_DATA data = MissionDB.GET_MISSION_DBDATA(_mID);
        // reward_id is indexed by reply, so each reply of a mission can carry a different reward.
        MISSION_REWARD_DATA rewardData = MissionRewardDB.GET_MISSION_REWARD_DBDATA(data.reward_id[_selectIndex]);

        if(rewardData.ani == true)
        {
            _resultAniObj.SetActive(true);
            _resultNoAniObj.SetActive(false);
            _catImage.gameObject.SetActive(true);

            // The cat sprite is loaded only for an owned cat; otherwise the image object is shown
            // with whatever sprite it already has.
            if(Service.ACCOUNT.GetCatInfo(rewardData.cat1_id).ishave)
            {
                CAT_DATA catData = CatDB.GET_CAT_DBDATA(rewardData.cat1_id);
                ImageSupport.GetCatImage(catData.image, ref _catImage);
            }
        }
        else
        {
            _resultAniObj.SetActive(false);
            _resultNoAniObj.SetActive(true);
            _catImage.gameObject.SetActive(false);
        }
        
        // Both text fields get the result string; only the object for the chosen layout is
        // visible.
        _resultAniText.text = data.reply_result_string[_selectIndex];
        _resultNoAniText.text = data.reply_result_string[_selectIndex];

        switch(rewardData.type)
        {
        case EMissionRewardType.CAT_LOVE:
            {
                // A cat-love reward may target several cats. Each target gets the same love
                // amount, as a percentage when ispercent is set.
                MISSION_REWARD_CATLOVE_DATA lovedata = MissionRewardCatLoveDB.GET_MISSION_REWARD_CATLOVE_DBDATA(rewardData.value);

                for(int i = 0; i < lovedata.targetlist.Count; ++i)
                    Service.ACCOUNT.CatLoveByMission(lovedata.targetlist[i], lovedata.love, lovedata.ispercent);
            }
            break;
        case EMissionRewardType.GAIN_GOLD:
            // Gold changes are applied locally with no server round trip, unlike the diamond cases
            // below.
            Service.ACCOUNT.GetResource(ECostType.GOLD, (ulong)rewardData.value);
            break;
        case EMissionRewardType.LOST_GOLD:
            Service.ACCOUNT.UseResource(ECostType.GOLD, (ulong)rewardData.value);
            break;   
        case EMissionRewardType.BUFF:
            Service.ACCOUNT.BuffByMission(rewardData.value);
            break;
        case EMissionRewardType.FURNITURE:
            {
                MISSION_REWARD_FURNITURE_DATA furnitureData = MissionRewardFurnitureDB.GET_MISSION_REWARD_FURNITURE_DBDATA(rewardData.value);

                // A granted furniture piece that is already owned is turned into its replacement
                // value instead. Only the gold replacement type is handled; other types give
                // nothing. In every other case, including isget being false, the furniture change
                // is passed to the account.
                if(furnitureData.isget == true && Service.ACCOUNT.IsHaveFurniture(furnitureData.furniture_id))
                {
                    switch(furnitureData.replace_type)
                    {
                    case EReplaceType.TYPE_GOLD:
                        Service.ACCOUNT.GetResource(ECostType.GOLD, furnitureData.replace_value);
                        break;
                    }
                }
                else
                {
                    Service.ACCOUNT.FurnitureByMission(furnitureData.furniture_id, furnitureData.isget);
                }

                // The room is refreshed for every furniture reward, replaced or not, through the
                // scene object named GameManager.
                GameManager manager = GameObject.Find("GameManager").GetComponent<GameManager>();
                if(manager != null)
                {
                    manager.UpdateUserRoomForMission();
                }
            }
            break;
        case EMissionRewardType.GAIN_DIA:
            // Diamond rewards go through the server; if a request is already pending, this reward
            // is not applied.
            if(_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
            {
                StartCoroutine(GetCashCorutine((ulong)rewardData.value));
            }
            break;
        case EMissionRewardType.LOST_DIA:
            if(_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
            {
                StartCoroutine(UseCashCorutine((ulong)rewardData.value));
            }
            break;
        case EMissionRewardType.CAT_GOOD:
            Service.ACCOUNT.CatGoodByMission(rewardData.value);
            break;
        case EMissionRewardType.CAT_TOY:
        case EMissionRewardType.CAT_COSTUME:
        case EMissionRewardType.NONE:
        default:
            break;
        }
    }

    IEnumerator GetCashCorutine(ulong amount)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        _requestHandle = Service.ACCOUNT.GetCash(amount);
            
        while(true)
        {
            yield return null;

            IService.HttpResult result;

            if((result = Service.ACCOUNT.PopResult(_requestHandle, false)) != null)
            {
                _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

                // Nothing is changed locally on success here, whereas UseCashCorutine also calls
                // UseResource for DIA.
                if(result.IsSuccess())
                {
                    
                }
                
                
            
                popup.ClosePopUp();
                break;
            }
        }
    }

    IEnumerator UseCashCorutine(ulong amount)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        _requestHandle = Service.ACCOUNT.UseCash(amount);
            
        while(true)
        {
            yield return null;

            IService.HttpResult result;

            if((result = Service.ACCOUNT.PopResult(_requestHandle, false)) != null)
            {
                _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
                    
                if(result.IsSuccess())
                {
                    // The local diamond balance is lowered only after the server confirms the
                    // spend.
                    Service.ACCOUNT.UseResource(ECostType.DIA, amount);
                }
                
                
            
                popup.ClosePopUp();
                break;
            }
        }
    }

    public void SetReward(int index)
    {
        _menuObj.SetActive(false);
        _resultObj.SetActive(true);

        _btnReward.SetActive(false);
        _btnConfirm.SetActive(true);

        MISSION_DATA data = MissionDB.GET_MISSION_DBDATA(_mID);
        // Reads the stored _selectIndex set by SetResult, so SetResult must have run first.
        MISSION_REWARD_DATA rewardData = MissionRewardDB.GET_MISSION_REWARD_DBDATA(data.reward_id[_selectIndex]);

        _resultAniText.fontSize = 30;
        _resultNoAniText.fontSize = 30;

        switch(rewardData.type)
        {
        case EMissionRewardType.CAT_LOVE:
            {
                MISSION_REWARD_CATLOVE_DATA lovedata = MissionRewardCatLoveDB.GET_MISSION_REWARD_CATLOVE_DBDATA(rewardData.value);

                // reply_reward_string entries are format strings, and {0} takes the love amount
                // here; for example, a love of 5 in "Love +{0}" gives "Love +5".
                _resultAniText.text = string.Format(data.reply_reward_string[_selectIndex], lovedata.love);
                _resultNoAniText.text = string.Format(data.reply_reward_string[_selectIndex], lovedata.love);
            }
            break;
        case EMissionRewardType.GAIN_GOLD:
            _resultAniText.text = string.Format(data.reply_reward_string[_selectIndex], rewardData.value);
            _resultNoAniText.text = string.Format(data.reply_reward_string[_selectIndex], rewardData.value);
            break;
        case EMissionRewardType.LOST_GOLD:
            _resultAniText.text = string.Format(data.reply_reward_string[_selectIndex], rewardData.value);
            _resultNoAniText.text = string.Format(data.reply_reward_string[_selectIndex], rewardData.value);
            break;
        case EMissionRewardType.BUFF:
            {
                BUFF_DATA buffdata = BuffDB.GET_BUFF_DBDATA(rewardData.value);
                // The buff time is in seconds, and only the hours component is shown: 7200 gives
                // 2, while 90000 (25 hours) gives 1 because whole days are dropped. {1} takes the
                // buff value.
                System.TimeSpan time = System.TimeSpan.FromSeconds(buffdata.time);

                _resultAniText.text = string.Format(data.reply_reward_string[_selectIndex], time.Hours.ToString(), buffdata.value);
                _resultNoAniText.text = string.Format(data.reply_reward_string[_selectIndex], time.Hours.ToString(), buffdata.value);
            }
            break;
        case EMissionRewardType.FURNITURE:
            {
                MISSION_REWARD_FURNITURE_DATA furnitureData = MissionRewardFurnitureDB.GET_MISSION_REWARD_FURNITURE_DBDATA(rewardData.value);

                // The furniture line shows replace_value even when the furniture itself was
                // granted.
                _resultAniText.text = string.Format(data.reply_reward_string[_selectIndex], furnitureData.replace_value);
                _resultNoAniText.text = string.Format(data.reply_reward_string[_selectIndex], furnitureData.replace_value);
            }
            break;
        case EMissionRewardType.GAIN_DIA:
            _resultAniText.text = string.Format(data.reply_reward_string[_selectIndex], rewardData.value);
            _resultNoAniText.text = string.Format(data.reply_reward_string[_selectIndex], rewardData.value);
            break;
        case EMissionRewardType.LOST_DIA:
            _resultAniText.text = string.Format(data.reply_reward_string[_selectIndex], rewardData.value);
            _resultNoAniText.text = string.Format(data.reply_reward_string[_selectIndex], rewardData.value);
            break;
        case EMissionRewardType.CAT_GOOD:
            // CAT_GOOD always shows 1, whatever rewardData.value is.
            _resultAniText.text = string.Format(data.reply_reward_string[_selectIndex], 1);
            _resultNoAniText.text = string.Format(data.reply_reward_string[_selectIndex], 1);
            break;
        case EMissionRewardType.CAT_TOY:
        case EMissionRewardType.CAT_COSTUME:
        case EMissionRewardType.NONE:
        default:
            // Types with no argument show the reward string as it is.
            _resultAniText.text = data.reply_reward_string[_selectIndex];
            _resultNoAniText.text = data.reply_reward_string[_selectIndex];
            break;
        }
    }

    public void OnBtnSelect(int index)
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        Debug.Log(string.Format("OnBtnSelect ({0})", index));

        // Later taps are ignored because SetResult leaves _selectIndex set.
        if(_selectIndex == InvalidDefine.InvalidInt32())
        {
            SetResult(index);
        }
    }

    public void OnBtnReward()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        SetReward(_selectIndex);
    }

    public void OnBtnClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        // Tells MissionManager the mission ended before the popup closes.
        MissionManager.Instance.CloseMission();
        ClosePopUp();
    }
}
