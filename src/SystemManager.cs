/*
 * Boots the game: Awake fixes a 1280x720 full-screen resolution, stops screen sleep and starts a
 * coroutine that passes Service the frame delta each frame. Init brings up the other managers in a
 * set order, resolves the stored language and starts loading text and table data. CompleteDBLoad
 * then waits until DataManager reports full progress. Only after that does it bind the tables,
 * build the game-setting map and start the mission, tutoring and hide-cat managers, which depend
 * on that data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SystemManager : MonoBehaviour {

	private static SystemManager _instance = null;

	// Variables.
	private bool _isInitialized = false;
	private Dictionary<string, int> _gameSetting = new Dictionary<string, int>() ;

	public static SystemManager Instance
	{
		get{
			if (_instance == null)
			{
				if (GameObject.Find("SystemManager") != null)
				{
					_instance = GameObject.Find("SystemManager").GetComponent<SystemManager>();
					DontDestroyOnLoad(_instance);
				}
				else
				{
					// _instance is not assigned in this branch: AddComponent runs Awake at once,
					// and Awake sets _instance, so the getter still returns the new component.
					GameObject container = new GameObject("SystemManager");
					container.AddComponent<SystemManager>();
					DontDestroyOnLoad(container);
				}
			}
			return _instance;
		}
	}
	
	void Awake()
	{
		Screen.SetResolution (1280, 720, true);
		// Each awakened SystemManager overwrites _instance, so the latest one is what Instance
		// returns.
		_instance = this;
		
		_isInitialized = false;
		StartCoroutine (UpdateManager());

		Screen.sleepTimeout = SleepTimeout.NeverSleep ;
	}

	void Update()
	{
		// 백버튼을 눌러서 출력하는 팝업창 기능.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape hides a popup when any popup is open, and opens the quit popup only when none
			// is.
			if (PopupManager.Instance.PopupList.Count > 0)
			{
				PopupManager.Instance.HidePopUp() ;
			}
			else
			{
				QuitPopup popup = PopupManager.Instance.ShowPopUp(PopupType.QuitPopup) as QuitPopup ;
				popup.SetPopUp(true, null, 0) ;
			}
		}
	}
	
	private IEnumerator UpdateManager()
	{
		while(true)
		{
			Singleton<Service>.Instance.Update(Time.deltaTime) ;

			// yield return null resumes the loop once per frame for as long as the coroutine runs
			// on this object.
			yield return null;
		}
	}

	public void Init()
	{
		// Assetbundle Manager.
		MonoSingleton<AssetBundleManager>.Instance.Init() ;

		// Purchase Manager.
		PurchaseManager.Instance.Init () ;
		
		// Facebook Manager.
		FacebookManager.Instance.Init() ;
		//GoogleManager를 project set up과 같이세션이 잡혀도 초기화 되지않아 로그인 실패.
		GooglePlusManager.Instance.Init();

		// Ad Manager
		AdManager.Instance.Init() ;

		// Service
		Singleton<Service>.Instance.Initialize () ;

		// Manager.
		MonoSingleton<MessageManager>.Instance.Initialize () ;
		SoundManager.Instance.Initialize() ;
		PushManager.Instance.Initialize() ;

		// UI.
		PopupManager.Instance.Initialize() ;

		// Achievement
		AchievementManager.Instance.Initialize() ;

		// Data.
		NationCode nation ;
		// When no language is stored, whatever GetLanguage wrote to nation is saved so that later
		// runs find it.
		if (!Singleton<GameConfigManager>.Instance.GetLanguage(out nation))
		{
			Singleton<GameConfigManager>.Instance.SetLanguage(nation) ;
		}
		DataLoad(nation) ;

		// This flag turns true while table data may still be loading; IsDataLoaded, not
		// IsInitialze, says when the tables are ready.
		_isInitialized = true;
		Debug.Log("<SystemManager> All Manager initialize") ;
	}

	public void ChangeLaguage()
	{
		// Only clears the flag that IsInitialze reports; nothing is reloaded here.
		_isInitialized = false;
	}

	private void DataLoad(NationCode nation)
	{
		// 언어
		TextManager.Instance.Initialize(nation) ;

		// UseCoroutine is set before Initialize, so loading runs over several frames and
		// CompleteDBLoad polls for its end.
		DataManager.UseCoroutine = true ;
		DataManager.Instance.Initialize() ;

		StartCoroutine (CompleteDBLoad ());
	}

	private IEnumerator CompleteDBLoad()
	{
		// Checked once per frame; if Progress never equals Defines.MAX_PERCENT, the managers below
		// are never initialized.
		while (!IsDataLoaded)
		{
			yield return null;
		}
		
		Instance.BindData () ;
		Instance.InitGameSetting ();

		MissionManager.Instance.Initialize() ;
		TutoringManager.Instance.Initialize () ;
		HideCatManager.Instance.Initialize () ;
	}

	private void BindData()
	{
		DataManager.Instance.BindData("gamesetting", new GameSettingDB ()) ;
		DataManager.Instance.BindData("job", new JobDB ()) ;
		DataManager.Instance.BindData("part_time_job", new PartTimeJobDB ()) ;
		DataManager.Instance.BindData("cat", new CatDB ()) ;
		DataManager.Instance.BindData("cat_costume", new CatCostumeDB ()) ;
		DataManager.Instance.BindData("cat_toy", new CatToyDB ()) ;
		DataManager.Instance.BindData("ad", new AdDB ()) ;
		DataManager.Instance.BindData("exchange", new ExchangeDB ()) ;
		DataManager.Instance.BindData("shop_dia", new DiaShopDB ()) ;
		DataManager.Instance.BindData("shop_item", new ItemShopDB ()) ;
		DataManager.Instance.BindData("cat_play", new CatPlayDB ()) ;
		DataManager.Instance.BindData("achievement", new AchievementDB ()) ;
		DataManager.Instance.BindData("furniture", new FurnitureDB ()) ;
		DataManager.Instance.BindData("furniture_function", new FurnitureFunctionDB ()) ;
		DataManager.Instance.BindData("cat_cafe", new CatCafeDB ()) ;
		DataManager.Instance.BindData("mission", new MissionDB ()) ;
		DataManager.Instance.BindData("mission_reward", new MissionRewardDB ()) ;
		DataManager.Instance.BindData("mission_reward_catlove", new MissionRewardCatLoveDB ()) ;
		DataManager.Instance.BindData("mission_reward_furniture", new MissionRewardFurnitureDB ()) ;
		DataManager.Instance.BindData("mission_reward_cattoy", new MissionRewardCatToyDB()) ;
		DataManager.Instance.BindData("mission_reward_catcostume", new MissionRewardCatCostumeDB()) ;
		DataManager.Instance.BindData("buff", new BuffDB()) ;
		DataManager.Instance.BindData("mission_open_condition", new MissionOpenConditionDB()) ;
		DataManager.Instance.BindData("tutorial", new TutorialDB()) ;
		DataManager.Instance.BindData("cat_mission", new CatMissionDB()) ;
		DataManager.Instance.BindData("cat_mission_reward", new CatMissionRewardDB()) ;
		DataManager.Instance.BindData("diary", new DiaryDB());
		DataManager.Instance.BindData("cat_hide", new CatHideDB());
		DataManager.Instance.BindData("applink", new AppLinkDB());
	}

	// Game Setting List
	public void InitGameSetting ()
	{
		// Clearing first lets this run again without Add throwing on names left from the previous
		// run; a name repeated within the table still throws.
		_gameSetting.Clear () ;

		List<GAMESETTING_DATA> dataList = GameSettingDB.GET_GAMESETTING_DB () ;
		foreach (GAMESETTING_DATA item in dataList)
		{
			_gameSetting.Add(item.name, item.value) ;
		}
	}

	// Property.
	public bool IsInitialze{
		get{
			return _isInitialized;
		} 
	}

	public bool IsDataLoaded
	{
		get {
			// Requires exact equality with the full-progress value.
			return DataManager.Instance.Progress == Defines.MAX_PERCENT ? true : false ;
		}
	}

	// Game setting.
	public Dictionary<string, int> GameSetting
	{
		get {
			// Returns the live dictionary, so a later InitGameSetting changes what holders of this
			// reference see.
			return _gameSetting ;
		}
	}
}
