/*
 * Shows a diamond pickup button on a piece of furniture and turns a tap, or auto-collect, into a
 * server grant. Update polls the account's furniture info every frame and shows the button only
 * for DIA furniture whose cooldown has reached zero. OnBtnDia flies the button toward the
 * manager's diamond position, and iTween calls OnDiaAniEnd when the move ends. OnDiaAniEnd starts
 * GetCashCorutine, which holds _requestHandle while the request is pending. Tapping the furniture
 * itself is separate and spawns a gold reward effect.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class Furniture : MonoBehaviour
{
    public GameManager _manager;
    public int _furnitureID;
    public Button _btnDia;
    public GameObject _touchObj;
    public Transform _touchPos;
	/// <summary>
	/// Holds the invalid handle while no diamond request is pending; GetCashCorutine sets it and
	/// resets it once a result arrives, and both Update and OnDiaAniEnd check it before starting
	/// another request.
	/// </summary>
	private int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

	/// <summary>
	/// The tween leaves the button at the target, so this position from Start is used to put it
	/// back.
	/// </summary>
	private Vector3 _diaStartPos;

	// Use this for initialization
	void Start()
	{
		_diaStartPos = _btnDia.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update()
	{
		ServiceData.FurnitureInfo info = Service.ACCOUNT.GetFurnitureInfo(_furnitureID);
		if (info != null && info.function == EFurnitureFunctionType.DIA)
		{
			if (info.cooltime > 0)
			{
				// On cooldown the button is moved back from where the last fly-off left it, so it
				// reappears in place when the cooldown reaches zero.
				_btnDia.transform.localPosition = _diaStartPos;
				_btnDia.gameObject.SetActive(false);
			}
			else
			{
				_btnDia.gameObject.SetActive(true);

				// With auto-collect on, the button flies off by itself, once: not while it flies or
				// its request waits.
				if (Service.ACCOUNT.IsGetDiaAuto() == true && _btnDia.gameObject.GetComponent<iTween>() == null &&
					_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
				{
					OnBtnDia();
				}
			}
		}
		else
		{
			_btnDia.gameObject.SetActive(false);
		}
	}

    public void OnBtnDia()
    {
        Debug.Log("Furniture OnBtnDia: " + _furnitureID);
        // Without a manager there is no target, so nothing moves and OnDiaAniEnd is never called.
        if (_manager)
        {
            Hashtable hash = new Hashtable();
            hash.Add("position", _manager._diaPos.transform.position);
            hash.Add("easetype", iTween.EaseType.easeInCubic);
            // iTween calls the method with this name on oncompleteTarget when the move ends, so
            // renaming OnDiaAniEnd stops collection.
            hash.Add("oncomplete", "OnDiaAniEnd");
            hash.Add("oncompleteTarget", this.gameObject);

            iTween.MoveTo(_btnDia.gameObject, hash);

            SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_GAIN_DIA);
        }
    }

    public void OnDiaAniEnd()
    {
        Debug.Log("OnDiaAniEnd");

		// A pending request blocks a second one, so an extra animation end cannot claim twice.
		if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
		{
			FURNITURE_DATA furnitureDB = FurnitureDB.GET_FURNITURE_DBDATA(_furnitureID);
			if (furnitureDB.function_type == EFurnitureFunctionType.DIA)
			{
				FURNITURE_FUNCTION_DATA function = FurnitureFunctionDB.GET_FURNITURE_FUNCTION_DBDATA(furnitureDB.function_id);
				if (function.type == ECostType.DIA)
				{
					// The server is asked only when the furniture's function row pays in DIA; any
					// other cost type ends here with nothing granted.
					StartCoroutine(GetCashCorutine(function.amount));
				}
			}
		}
    }

	public void OnBtnTouch()
	{
		FURNITURE_DATA furnitureDB = FurnitureDB.GET_FURNITURE_DBDATA(_furnitureID);
		if (furnitureDB.touchable == true)
		{
			GameObject touchInstant = GameObject.Instantiate(_touchObj);
			TouchTouch touhcTouch = touchInstant.GetComponent<TouchTouch>();

			// Float Range includes both ends and the cast to ulong truncates, so min 10 and max 20
			// can roll 15.7 and pay 15; 20 comes only from an exact float 20.
			ulong reward = (ulong)Random.Range((float)furnitureDB.touch_reward_value_min, (float)furnitureDB.touch_reward_value_max);

			touhcTouch.SetTouchTouch(_touchPos, ECostType.GOLD, reward);

			// Gold is credited right after the effect is spawned, with no request handle or
			// waiting.
			Service.ACCOUNT.GetResource(ECostType.GOLD, reward);
		}
	}

	IEnumerator GetCashCorutine(ulong amount)
	{
		_requestHandle = Service.ACCOUNT.GetCash(amount);
		
		IService.HttpResult result;
		// PopResult stays null until the response arrives, so the loop checks once per frame.
		while((result = Service.ACCOUNT.PopResult(_requestHandle)) == null)
		{
			yield return null;
		}
		
		// The handle is cleared before the success check, so a failed request also frees the
		// button for another try.
		_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
		
		if(result.IsSuccess())
		{
			Service.ACCOUNT.GetFurnitureDia(_furnitureID);
		}
	}
}
