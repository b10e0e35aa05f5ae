/*
 * Drives one cat character built from a Spine skeleton. SetCat places it in the room and starts
 * repeating timers that pick its idle animation and emotion bubble from the account's love and
 * touch cooldown, show the gem and mission buttons, and hide the cat when the account marks it
 * hidden. CreateCat builds a static copy for a popup with no timers and its buttons off. Taps
 * reward gold or gems; gem grants go out as a request whose handle, kept in _requestHandle, holds
 * back a new automatic grant while one is pending. One of the two setup methods must run first,
 * since the other members read _catID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
public class CatModel : MonoBehaviour
{
	/// <summary>
	/// Assets load from Resources at this folder plus the cat's model name plus one of the two
	/// suffixes below.
	/// </summary>
	private const string	CAT_RESOURCE_PATH = "Images/Cat/";
	private const string	CAT_DATA_ASSET = "_data";
	private const string	CAT_DATA_MATERIAL = "_Material";

	/// <summary>
	/// Animation names inside the skeleton data; PlayAnimaition maps each ECatAction to one of
	/// these.
	/// </summary>
	private const string	CAT_ANI_IDLE_NORMAL = "01";
	private const string	CAT_ANI_IDLE_ANGRY = "02";
	private const string	CAT_ANI_IDLE_LOVE = "03";
	private const string	CAT_ANI_IDLE_HAPPY = "04";
	private const string	CAT_ANI_IDLE_PLAY_BALL = "05";
	private const string	CAT_ANI_IDLE_PLAY_FLY = "06";
	private const string	CAT_ANI_IDLE_PLAY_SUN = "07";

	private GameManager		_manager;
	private int			_catID;
	/// <summary>
	/// Mission whose button is showing, or 0 when none; OnBtnCatMission hands it to the popup.
	/// </summary>
	private int		_missionID = 0;
	private Type		_type = Type.Room;
	/// <summary>
	/// True for 1.5 s after a tap reaction starts, so taps within that time do not restart the
	/// reaction.
	/// </summary>
	private bool		_playing = false;

	public SkeletonGraphic	_cat;
	public Button	_btn_cat;
	public Button	_btn_dia;
	public Button	_btn_mission;
	/// <summary>
	/// Gem button's resting local position, so UpdateHeart can put the button back after it has
	/// flown off.
	/// </summary>
	private	Vector3	_diaStartPos;
	public GameObject	_touchObj;
	public Transform	_touchPos;
	public Animator 	_emotionAni;
	public GameObject	_happyObj;
	public GameObject	_angryObj;
	public GameObject	_touchAngryObj;

	private	enum	Type
	{
		Room,
		Popup,
	}

	/// <summary>
	/// Defaults for the random timer periods in seconds; SetCat overwrites them from the game
	/// settings.
	/// </summary>
	private int CatActionCoolTimeMin = Defines.MIN_CAT_ANI_COOLTIME;
	private int CatActionCoolTimeMax = Defines.MAX_CAT_ANI_COOLTIME;
	private int CatEmotionCoolTimeMin = Defines.MIN_CAT_EMO_COOLTIME;
	private int CatEmotionCoolTimeMax = Defines.MAX_CAT_EMO_COOLTIME;
	/// <summary>
	/// Handle of the pending gem request, or the invalid handle when none is pending.
	/// </summary>
	private int	_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

	/// <summary>
	/// Room setup, and the only path that starts the repeating timers; calling it again on the same
	/// object adds another set of InvokeRepeating calls.
	/// </summary>
	public void	SetCat(GameManager manager, Transform tr, int catID)
	{
		_manager = manager;
		_type = Type.Room;
		_playing = false;

		transform.SetParent(tr);
		transform.position = tr.position;
		transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_catID = catID;
		_btn_cat.interactable = true;
		// Read before any tween has moved the button, so it holds the layout position.
		_diaStartPos = _btn_dia.transform.localPosition;

		CAT_DATA	catData = CatDB.GET_CAT_DBDATA(_catID);

		_cat.skeletonDataAsset = Resources.Load(CAT_RESOURCE_PATH + catData.model + CAT_DATA_ASSET) as SkeletonDataAsset;
		_cat.material = Resources.Load(CAT_RESOURCE_PATH + catData.model + CAT_DATA_MATERIAL) as Material;

		// The skin comes from the account's costume list at the selected costume_index, looked up
		// in the costume table.
		CAT_COSTUME_DATA catCostume = CatCostumeDB.GET_CAT_COSTUME_DBDATA(Service.ACCOUNT.GetCatInfo(_catID).costumes[Service.ACCOUNT.GetCatInfo(_catID).costume_index].costumid);
		_cat.initialSkinName = catCostume.skin;

		_cat.gameObject.transform.localScale = new Vector3(catData.size, catData.size, catData.size);

		// Initialize(true) rebuilds the skeleton so the new data asset and skin take effect.
		_cat.Initialize(true);

		// A result of 0, whether stored or left by a failed lookup, falls back to the Defines
		// value; the same holds for the three settings below.
		SystemManager.Instance.GameSetting.TryGetValue("cat_action_cooltime_min", out CatActionCoolTimeMin);
		if(CatActionCoolTimeMin == 0)
		{
			CatActionCoolTimeMin = Defines.MIN_CAT_ANI_COOLTIME;
		}

		SystemManager.Instance.GameSetting.TryGetValue("cat_action_cooltime_max", out CatActionCoolTimeMax);
		if(CatActionCoolTimeMax == 0)
		{
			CatActionCoolTimeMax = Defines.MAX_CAT_ANI_COOLTIME;
		}

		SystemManager.Instance.GameSetting.TryGetValue("cat_emotion_cooltime_min", out CatEmotionCoolTimeMin);
		if(CatEmotionCoolTimeMin == 0)
		{
			CatEmotionCoolTimeMin = Defines.MIN_CAT_EMO_COOLTIME;
		}

		SystemManager.Instance.GameSetting.TryGetValue("cat_emotion_cooltime_max", out CatEmotionCoolTimeMax);
		if(CatEmotionCoolTimeMax == 0)
		{
			CatEmotionCoolTimeMax = Defines.MAX_CAT_EMO_COOLTIME;
		}

		// Unity's int Random.Range excludes the maximum, so min 5 and max 10 give a whole period
		// of 5 to 9 seconds, chosen once here and kept for the timers' lifetime.
		float catAction = Random.Range(CatActionCoolTimeMin, CatActionCoolTimeMax);
		float emotion = Random.Range(CatEmotionCoolTimeMin, CatEmotionCoolTimeMax);

		// First calls run at once; state and emotion repeat at the random periods, the heart,
		// mission and hide checks every 0.1 s.
		InvokeRepeating("UpdateState", 0.0f, catAction);
		InvokeRepeating("UpdateEmotion", 0.0f, emotion);
		InvokeRepeating("UpdateHeart", 0.0f, 0.1f);
		InvokeRepeating("UpdateMission", 0.0f, 0.1f);
		InvokeRepeating("UpdateHideCat", 0.0f, 0.1f);

		_happyObj.SetActive(false);
		_angryObj.SetActive(false);
		_touchAngryObj.SetActive(false);
	}

	/// <summary>
	/// Popup setup: same model loading as SetCat, but placed at the parent's origin, with the cat
	/// button disabled, gem and mission buttons hidden and no timers.
	/// </summary>
	public void CreateCat(GameManager manager, Transform tr, int catID)
	{
		_manager = manager;
		_type = Type.Popup;
		_playing = false;

		transform.SetParent(tr);
		transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_catID = catID;
		_btn_cat.interactable = false;
		_btn_dia.gameObject.SetActive(false);
		_btn_mission.gameObject.SetActive(false);

		CAT_DATA	catData = CatDB.GET_CAT_DBDATA(_catID);

		_cat.skeletonDataAsset = Resources.Load(CAT_RESOURCE_PATH + catData.model + CAT_DATA_ASSET) as SkeletonDataAsset;
		_cat.material = Resources.Load(CAT_RESOURCE_PATH + catData.model + CAT_DATA_MATERIAL) as Material;

		CAT_COSTUME_DATA catCostume = CatCostumeDB.GET_CAT_COSTUME_DBDATA(Service.ACCOUNT.GetCatInfo(_catID).costumes[Service.ACCOUNT.GetCatInfo(_catID).costume_index].costumid);
		_cat.initialSkinName = catCostume.skin;

		_cat.gameObject.transform.localScale = new Vector3(catData.size, catData.size, catData.size);

		_cat.Initialize(true);

		_happyObj.SetActive(false);
		_angryObj.SetActive(false);
		_touchAngryObj.SetActive(false);
	}

	/// <summary>
	/// A running touch cooldown or love below 1 gives ANGRY, below 61 LOVE, below 81 NORMAL,
	/// otherwise HAPPY; love 70 gives NORMAL. The default sound argument plays the action's sound
	/// on each call.
	/// </summary>
	private void	UpdateState()
	{
		if(Service.ACCOUNT.GetCatInfo(_catID).touch_cooltime > 0)
		{
			PlayAnimaition(ECatAction.ANGRY);
		}
		else if(Service.ACCOUNT.GetCatInfo(_catID).love < 1)
		{
			PlayAnimaition(ECatAction.ANGRY);
		}
		else if(Service.ACCOUNT.GetCatInfo(_catID).love < 61)
		{
			PlayAnimaition(ECatAction.LOVE);
		}
		else if(Service.ACCOUNT.GetCatInfo(_catID).love < 81)
		{
			PlayAnimaition(ECatAction.NORMAL);
		}
		else
		{
			PlayAnimaition(ECatAction.HAPPY);
		}
	}

	/// <summary>
	/// Skipped during the touch cooldown so the bubble OnBtnCat set stays; otherwise love below 61
	/// shows the angry bubble, below 81 none, and from 81 the happy one.
	/// </summary>
	private void	UpdateEmotion()
	{
		if(Service.ACCOUNT.GetCatInfo(_catID).touch_cooltime > 0)
		{
			return;
		}

		_emotionAni.SetTrigger("PlayEmotion");

		if(Service.ACCOUNT.GetCatInfo(_catID).love < 1)
		{
			_happyObj.SetActive(false);
			_angryObj.SetActive(true);
			_touchAngryObj.SetActive(false);
		}
		else if(Service.ACCOUNT.GetCatInfo(_catID).love < 61)
		{
			_happyObj.SetActive(false);
			_angryObj.SetActive(true);
			_touchAngryObj.SetActive(false);
		}
		else if(Service.ACCOUNT.GetCatInfo(_catID).love < 81)
		{
			_happyObj.SetActive(false);
			_angryObj.SetActive(false);
			_touchAngryObj.SetActive(false);
		}
		else
		{
			_happyObj.SetActive(true);
			_angryObj.SetActive(false);
			_touchAngryObj.SetActive(false);
		}
	}

	/// <summary>
	/// The gem button shows only when the gem cooldown has run out and the cat has at least 1 love.
	/// With auto-collect on, it flies off by itself, once: not while it flies or its request waits.
	/// </summary>
	private void	UpdateHeart()
	{
		if(Service.ACCOUNT.GetCatInfo(_catID).dia_cooltime <= 0 &&
		   Service.ACCOUNT.GetCatInfo(_catID).love >= 1)
		{
			_btn_dia.gameObject.SetActive(true);

			// OnBtnCatDia does nothing without a manager, so then auto-collect only shows the
			// button.
			if(Service.ACCOUNT.IsGetDiaAuto() == true && _btn_dia.gameObject.GetComponent<iTween>() == null &&
			   _requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
			{
				OnBtnCatDia();
			}
		}
		else
		{
			// Puts a flown button back at its resting spot so it reappears there when the next gem
			// is ready.
			_btn_dia.transform.localPosition = _diaStartPos;
			_btn_dia.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The first uncleared mission of this cat that MissionManager reports ready shows the button
	/// and ends the scan, while each of this cat's missions examined before it hides the button and
	/// clears _missionID. A cat with no missions in the list keeps its button state.
	/// </summary>
	private void	UpdateMission()
	{
		for(int i = 0; i < Service.ACCOUNT.userInfoDetail.catmissionInfo.Count; i++)
		{
			if(CatMissionDB.GET_CAT_MISSION_DBDATA(Service.ACCOUNT.userInfoDetail.catmissionInfo[i].mid).cat_id == _catID)
			{
				if(Service.ACCOUNT.userInfoDetail.catmissionInfo[i].isClear == false)
				{
					if(MissionManager.Instance.CheckCatMission(Service.ACCOUNT.userInfoDetail.catmissionInfo[i].mid) == true)
					{
						_btn_mission.gameObject.SetActive(true);
						_missionID = Service.ACCOUNT.userInfoDetail.catmissionInfo[i].mid;
						break;
					}
				}

				_btn_mission.gameObject.SetActive(false);
				_missionID = 0;
			}
		}
	}

	private void UpdateHideCat()
	{
		if(Service.ACCOUNT.IsHideCat(_catID) == true)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Replaces the skeleton's starting animation and reinitializes it, so the clip starts from the
	/// beginning; loop defaults to false. NORMAL, HAPPY, LOVE and ANGRY play sound_index plus 0, 1,
	/// 2 or 3; the play actions are silent.
	/// </summary>
	public void	PlayAnimaition(ECatAction action, bool loop = false, bool sound = true)
	{
		string		ani = string.Empty;
		CAT_DATA	data = CatDB.GET_CAT_DBDATA(_catID);

		switch(action)
		{
			case ECatAction.NORMAL:
			{
				ani = CAT_ANI_IDLE_NORMAL;
				if(sound == true) SoundManager.Instance.PlayDirectEffect(data.sound_index);
				break;
			}
			case ECatAction.HAPPY:
			{
				ani = CAT_ANI_IDLE_HAPPY;
				if(sound == true) SoundManager.Instance.PlayDirectEffect(data.sound_index + 1);
				break;
			}
			case ECatAction.LOVE:
			{
				ani = CAT_ANI_IDLE_LOVE;
				if(sound == true) SoundManager.Instance.PlayDirectEffect(data.sound_index + 2);
				break;
			}
			case ECatAction.ANGRY:
			{
				ani = CAT_ANI_IDLE_ANGRY;
				if(sound == true) SoundManager.Instance.PlayDirectEffect(data.sound_index + 3);
				break;
			}
			case ECatAction.PLAYBALL:
			{
				ani = CAT_ANI_IDLE_PLAY_BALL;
				break;
			}
			case ECatAction.PLAYFLY:
			{
				ani = CAT_ANI_IDLE_PLAY_FLY;
				break;
			}
			case ECatAction.PLAYSUN:
			{
				ani = CAT_ANI_IDLE_PLAY_SUN;
				break;
			}
			// NONE and unknown values clear the animation and force looping off.
			case ECatAction.NONE:
			default:
			{
				ani = string.Empty;
				loop = false;
				break;
			}
		}

        _cat.startingAnimation = ani;
        _cat.startingLoop = loop;
		_cat.Initialize(true);
	}

	/// <summary>
	/// Clears only the stored id; the next UpdateMission pass sets the id and the button again.
	/// </summary>
	public void	ClearCatMission()
	{
		_missionID = 0;
	}

	#region ONTOUCH
	/// <summary>
	/// Taps below 1 love are ignored. During the touch cooldown a tap shows the angry reaction and
	/// still reports the touch but grants nothing; otherwise it shows the happy reaction and grants
	/// gold or gems. The _playing check only guards the reaction, so each tap still pays out.
	/// </summary>
	public void	OnBtnCat()
	{
		Debug.Log("CatModel OnBtnCat: " + _catID);

		if(Service.ACCOUNT.GetCatInfo(_catID).love < 1)
		{
			return;
		}

		if(Service.ACCOUNT.GetCatInfo(_catID).touch_cooltime > 0)
		{
			if(_playing == false)
			{
				_emotionAni.SetTrigger("PlayEmotion");
				_touchAngryObj.SetActive(true);
				_happyObj.SetActive(false);
				_angryObj.SetActive(false);
				PlayAnimaition(ECatAction.ANGRY);
				StartCoroutine(CatTouchAnimation());
			}

			Service.ACCOUNT.CatTouch(_catID);
			return;
		}
		else
		{
			if(_playing == false)
			{
				PlayAnimaition(ECatAction.HAPPY);
				StartCoroutine(CatTouchAnimation());
			}
		}

		CAT_DATA	data = CatDB.GET_CAT_DBDATA(_catID);

		// Range(0, 100) yields 0 to 99, so touch_gold_percent 30 gives gold on 30 of 100 rolls;
		// the rest grant touch_dia_value gems.
		if(Random.Range(0, 100) < data.touch_gold_percent)
		{
			GameObject	touchObj = Instantiate(_touchObj);
			TouchTouch	touchTouch = touchObj.GetComponent<TouchTouch>();
			// The int Range excludes its maximum, so min 10 and max 20 pay 10 to 19 gold.
			ulong	value = (ulong)Random.Range((int)data.touch_gold_value_min, (int)data.touch_gold_value_max);
			touchTouch.SetTouchTouch(_touchPos, ECostType.GOLD, value);
			Service.ACCOUNT.CatTouch(_catID);
			Service.ACCOUNT.GetResource(ECostType.GOLD, value);
		}
		else
		{
			GameObject	touchObj = Instantiate(_touchObj);
			TouchTouch	touchTouch = touchObj.GetComponent<TouchTouch>();
			touchTouch.SetTouchTouch(_touchPos, ECostType.DIA, data.touch_dia_value);
			Service.ACCOUNT.CatTouch(_catID);
			// Gems are granted through a server request, while the gold above is added to the
			// account straight away.
			StartCoroutine(GetCashCorutine(data.touch_dia_value, false));
		}
	}

	/// <summary>
	/// Flies the gem button to the manager's gem position with iTween; when it lands the tween
	/// calls OnDiaAniEnd on this object.
	/// </summary>
	public void OnBtnCatDia()
	{
		Debug.Log("CatModel OnBtnCatDia: " + _catID);

		if(_manager != null)
		{
			Hashtable	hash = new Hashtable();
			hash.Add("position", _manager._diaPos.transform.position);
			hash.Add("easetype", iTween.EaseType.easeInCubic);
			hash.Add("oncomplete", "OnDiaAniEnd");
			hash.Add("oncompleteTarget", gameObject);
			iTween.MoveTo(_btn_dia.gameObject, hash);
			SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_GAIN_DIA);
		}
	}

	public void OnDiaAniEnd()
	{
		Debug.Log("OnDiaAniEnd");

		// A landing while a request is pending requests nothing more.
		if(_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
		{
			StartCoroutine(GetCashCorutine(1));
		}
	}

	public void OnBtnCatMission()
	{
		// Opens the popup for the mission UpdateMission last found ready, or 0 if none.
		CatMissionPopup	popup = PopupManager.Instance.ShowPopUp(PopupType.CatMissionPopup) as CatMissionPopup;
		popup.SetPopUp(_manager, this, _missionID);
	}
	#endregion

	#region UTIL
	/// <summary>
	/// Polls the request once per frame until a result arrives. The cat's gem state is updated only
	/// after a successful response for that gem, not for a touch's gems.
	/// </summary>
	private IEnumerator GetCashCorutine(ulong amount, bool isCatDia = true)
	{
		_requestHandle = Service.ACCOUNT.GetCash(amount);
		// Another request may take _requestHandle meanwhile; this one waits for its own.
		int requestHandle = _requestHandle;
		IService.HttpResult result = null;
		while ((result = Service.ACCOUNT.PopResult(requestHandle, false)) == null)
		{
			yield return null;
		}

		// Cleared only if no later request replaced it, so a newer pending handle still holds back
		// an automatic grant.
		if(_requestHandle == requestHandle)
			_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
		if(result.IsSuccess() == true && isCatDia)
		{
			Service.ACCOUNT.GetCatDia(_catID);
		}
	}
	#endregion

	/// <summary>
	/// Holds _playing for a fixed 1.5 s, independent of the animation's own length.
	/// </summary>
	private IEnumerator	CatTouchAnimation()
	{
		_playing = true;
		yield return new WaitForSeconds(1.5f);
		_playing = false;
	}

	public int	GetCatID()
	{
		return _catID;
	}
}
