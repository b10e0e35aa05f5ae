/*
 * Runs the hide-and-seek cycle for a piece of furniture a cat can hide in. Update waits in Idle
 * until the account reports a hidden cat here; SetState(Hide) then rolls how many taps are needed,
 * loads that cat's tail and head images and plays the Hide animation. Each tap in
 * OnBtnHideFurniture records a touch and plays Tail while the account's touch count is below the
 * rolled number; after that SetReward picks one of three outcomes by percentage. Diamond outcomes
 * go through a server request tracked by _requestHandle, while gold and love are applied at once
 * with a popup. FindCat plays the cat's sound and returns the state to Idle.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class HideFurniture : MonoBehaviour
{
	/// <summary>
	/// Only Idle is acted on in Update; the other states just record which animation trigger
	/// SetState last fired.
	/// </summary>
	enum State
	{
		Idle = 0,
		Hide = 1,
		Tail = 2,
		Head = 3
	}
    
    State       _state;
    /// <summary>
    /// Starts at 0, so a tap on a furniture with a hidden cat before any Hide roll goes straight to
    /// SetReward.
    /// </summary>
    int         _catHideTouchCount = 0;
    Animator    _ani;

    public GameManager  _manager;
    public int          _furnitureID;

	public Image		_tail;
	public Image		_head;

	/// <summary>
	/// Invalid while no diamond request is pending; SetReward checks it before starting
	/// GetCashCorutine.
	/// </summary>
	private int			_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

    // Use this for initialization
    void Start()
    {
        _ani = GetComponent<Animator>();
        _state = State.Idle;
    }
    
    // Update is called once per frame
    void Update()
    {
        switch(_state)
        {
            case State.Idle :
                // This check runs only in Idle, so a new tap count is rolled only after FindCat
                // has returned the state to Idle.
                if(Service.ACCOUNT.IsHideCatByFurnitureID(_furnitureID) == true)
                {
                    SetState(State.Hide);
                }
                break;
            case State.Hide :
                break;
            case State.Tail :
                break;
            case State.Head :
                break;
        }
    }

    private void SetState(State state)
    {
        _state = state;
        switch(_state)
        {
            case State.Idle :
                _ani.SetTrigger("Idle");
            break;
            case State.Hide :
			{
				// Int Range excludes the upper bound, so bounds 3 and 6 would give 3, 4 or 5 taps.
				_catHideTouchCount = Random.Range(Defines.MIN_HIDE_CAT_TOUCH_COUNT, Defines.MAX_HIDE_CAT_TOUCH_COUNT);

				CAT_DATA catDB = CatDB.GET_CAT_DBDATA(Service.ACCOUNT.GetHideCatIDByFurnitureID(_furnitureID));
				ImageSupport.GetCatTailImage(catDB.cat_tail, ref _tail);
				ImageSupport.GetCatHeadImage(catDB.cat_head, ref _head);

                _ani.SetTrigger("Hide");
            }
            break;
            case State.Head :
                _ani.SetTrigger("Head");
            break;
            case State.Tail :
                _ani.SetTrigger("Tail");
            break;
        }
    }

    /// <summary>
    /// Rolls 0 to 99 against cumulative find_percent: with 50, 30, 20 a roll of 0 to 49 picks slot
    /// 0, 50 to 79 picks slot 1, and any higher roll picks slot 2. Slot 2 takes every remaining
    /// roll whatever its own percent. The three branches differ only in the slot index.
    /// </summary>
    private void SetReward()
    {
	CAT_DATA catDB = CatDB.GET_CAT_DBDATA(Service.ACCOUNT.GetHideCatIDByFurnitureID(_furnitureID));
	int rand = Random.Range(0, 100);
	if(rand < catDB.find_percent[0])
	{
		if(catDB.find_type[0] == EFindCatType.DIA)
		{
			// While a diamond request is pending, this tap grants nothing and shows no popup.
			if(_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
			{
				StartCoroutine(GetCashCorutine(catDB.find_value[0]));
			}
		}
		else
		{
		    // The popup is shown before the gold or love is applied, and is passed this object and
		    // the hidden cat's ID.
		    HideFurniturePopup popup = (HideFurniturePopup)PopupManager.Instance.ShowPopUp(PopupType.HideFurniturePopup);
			popup.SetPopUp(this, Service.ACCOUNT.GetHideCatIDByFurnitureID(_furnitureID),
						   catDB.find_type[0], catDB.find_value[0]);
			
			if(catDB.find_type[0] == EFindCatType.GOLD)
			{
				Service.ACCOUNT.GetResource(ECostType.GOLD, catDB.find_value[0]);
			}
			else
			{
				// Any outcome that is neither DIA nor GOLD is applied as love, with the value cast
				// to int.
				Service.ACCOUNT.CatLoveByHideFurniture(catDB.index, (int)catDB.find_value[0]);
			}
		}
	}
	else if(rand < catDB.find_percent[0] + catDB.find_percent[1])
	{
		if(catDB.find_type[1] == EFindCatType.DIA)
		{
			if(_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
			{
				StartCoroutine(GetCashCorutine(catDB.find_value[1]));
			}
		}
		else
		{
		    HideFurniturePopup popup = (HideFurniturePopup)PopupManager.Instance.ShowPopUp(PopupType.HideFurniturePopup);
			popup.SetPopUp(this, Service.ACCOUNT.GetHideCatIDByFurnitureID(_furnitureID),
						   catDB.find_type[1], catDB.find_value[1]);
			
			if(catDB.find_type[1] == EFindCatType.GOLD)
			{
				Service.ACCOUNT.GetResource(ECostType.GOLD, catDB.find_value[1]);
			}
			else
			{
				Service.ACCOUNT.CatLoveByHideFurniture(catDB.index, (int)catDB.find_value[1]);
			}
		}
	}
	else
	{
		if(catDB.find_type[2] == EFindCatType.DIA)
		{
			if(_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
			{
				StartCoroutine(GetCashCorutine(catDB.find_value[2]));
			}
		}
		else
		{
		    HideFurniturePopup popup = (HideFurniturePopup)PopupManager.Instance.ShowPopUp(PopupType.HideFurniturePopup);
			popup.SetPopUp(this, Service.ACCOUNT.GetHideCatIDByFurnitureID(_furnitureID),
						   catDB.find_type[2], catDB.find_value[2]);
			
			if(catDB.find_type[2] == EFindCatType.GOLD)
			{
				Service.ACCOUNT.GetResource(ECostType.GOLD, catDB.find_value[2]);
			}
			else
			{
				Service.ACCOUNT.CatLoveByHideFurniture(catDB.index, (int)catDB.find_value[2]);
			}
		}
	}
    }

    /// <summary>
    /// Fires Hide and sets the state directly, without rolling a new tap count or reloading the
    /// tail and head images as SetState(Hide) does.
    /// </summary>
    private void SetHideAnimation()
    {
        _ani.SetTrigger("Hide");
        _state = State.Hide;
    }

	/// <summary>
	/// The diamond popup appears only after the server reports success, so a failed request shows
	/// nothing and clears the handle for another try.
	/// </summary>
	IEnumerator GetCashCorutine(ulong amount)
	{
		_requestHandle = Service.ACCOUNT.GetCash(amount);
		
		IService.HttpResult result;
		while((result = Service.ACCOUNT.PopResult(_requestHandle)) == null)
		{
			yield return null;
		}
		
		_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
		
		if(result.IsSuccess())
		{
		    HideFurniturePopup popup = (HideFurniturePopup)PopupManager.Instance.ShowPopUp(PopupType.HideFurniturePopup);

		    popup.SetPopUp(this, Service.ACCOUNT.GetHideCatIDByFurnitureID(_furnitureID),
		                 EFindCatType.DIA, amount);
		}
	}

	public void FindCat()
	{
		CAT_DATA catDB = CatDB.GET_CAT_DBDATA(Service.ACCOUNT.GetHideCatIDByFurnitureID(_furnitureID));
		SoundManager.Instance.PlayDirectEffect(catDB.sound_index + 1);
		HideCatManager.Instance.FindCat(_furnitureID);
		// Returning to Idle lets Update notice the next hidden cat and roll a fresh tap count.
		SetState(State.Idle);
	}
    public void OnBtnHideFurniture()
    {
        Debug.Log("OnBtnHideFurniture " + _furnitureID + "/" + Service.ACCOUNT.GetHideCatTouchCountByFurnitureID(_furnitureID) + "/" + _state);
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SPUND_TYPE_HIDEFURNITURE);
        if(Service.ACCOUNT.IsHideCatByFurnitureID(_furnitureID) == true)
        {
            // The account's touch count is compared with the count rolled locally in
            // SetState(Hide).
            if(Service.ACCOUNT.GetHideCatTouchCountByFurnitureID(_furnitureID) < _catHideTouchCount)
            {
                HideCatManager.Instance.HideCatTouch(_furnitureID);
                SetState(State.Tail);
            }
            else
            {
                SetReward();
            }
        }
    }
}
