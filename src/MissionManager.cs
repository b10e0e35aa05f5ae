/*
 * Decides when missions, cat missions, diary entries and rebirth become available by testing
 * account state against open-condition rows from the mission tables, and opens the matching
 * popups. Update polls every frame. Once the player is logged in, the active scene is GameScene
 * and no popup is open, it shows the first uncleared mission whose conditions pass. ShowMission
 * and CloseMission bracket that popup through _isShownMission and swap the background music, so
 * Update stays idle between them. The Check methods share one pattern: look up the entry, fetch
 * its open-condition row, then test each condition slot in turn.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MissionManager : MonoBehaviour {

	private static MissionManager _instance;
	private bool _isInitialized;
	/// <summary>
	/// Set by ShowMission and cleared by CloseMission; while true, Update does not look for another
	/// mission.
	/// </summary>
	private bool _isShownMission;
	private bool _isShownRebirth;
	private string _tag = "<MissionManager>";


	/// <summary>
	/// When no instance exists, a new GameObject gets the component; Unity runs Awake during
	/// AddComponent, which assigns _instance, so the same call returns the new manager.
	/// </summary>
	public static MissionManager Instance
	{ 
		get
		{
			if (_instance == null) {
				GameObject missionManager = new GameObject ("MissionManager");
				missionManager.AddComponent<MissionManager> ();
			}
			return _instance;
		}
	}


	// Use this for initialization
	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		_instance = this;
		_isInitialized = false;
	}

	void Update()
	{
		if (!Service.ACCOUNT.userInfoDetail.user.login || _isShownMission)
			return;

		if (SceneManager.GetActiveScene().name != "GameScene")
			return;

		// Any open popup postpones missions to a later frame, which keeps the mission popup from
		// stacking on another popup.
		if (PopupManager.Instance.IsExistPopup())
			return;


		// Missions are tried in list order, and the first uncleared one whose conditions pass is
		// shown before the loop stops. If missions 0 and 1 are both ready, only mission 0 appears
		// now, and mission 1 waits until the popup is closed.
		for (int i = 0; i < Service.ACCOUNT.userInfoDetail.missionInfo.Count; i++) {
			if (Service.ACCOUNT.GetMissionInfoByIndex(i).isClear == true)
				continue;

			if (CheckMission (Service.ACCOUNT.GetMissionInfoByIndex(i).mid)) {
				ShowMission (Service.ACCOUNT.GetMissionInfoByIndex(i).mid);
				break;
			}
		}
	}


	public void Initialize()
	{
		Debug.Log (_tag + "initialize");
		_isInitialized = true;
	}

	/// <summary>
	/// Looks up the mission row, then its open-condition row, and returns false at the first slot
	/// whose check fails; the remaining slots are not evaluated.
	/// </summary>
	public bool CheckMission(int missionID)
	{
		MISSION_DATA missionData = MissionDB.GET_MISSION_DBDATA (missionID);
		MISSION_OPEN_CONDITION_DATA conditionData = MissionOpenConditionDB.GET_MISSION_OPEN_CONDITION_DBDATA (missionData.open_condition);

		// Every slot index up to the fixed maximum is visited. A slot whose type has no case below
		// is skipped and cannot block the mission, so a row with no matching types returns true.
		for (int i = 0; i < Defines.MAX_MISSION_OPEN_CONDITION_COUNT; i++) {
			switch (conditionData.type[i]) {
			case EMisstionOpenConditionType.GOLD:
				// A GOLD slot with value 500 passes only if IsEnoughResource(GOLD, 500) is true;
				// the stored int is widened to ulong for the resource check.
				if (RestrictionSupport.IsEnoughResource (ECostType.GOLD, (ulong)conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.DIA:
				if (RestrictionSupport.IsEnoughResource (ECostType.DIA, (ulong)conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.CAT:
				if (Service.ACCOUNT.IsHaveCat (conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.CURRENT_JOB:
				if (Service.ACCOUNT.IsCurrentJob (conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.JOB:
				// JOB and PTJOB are thresholds on an ID: a latest job ID of 3 against a value of 4
				// fails, while 4 or higher passes.
				if (Service.ACCOUNT.GetLatestJobID () < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.PTJOB:
				if (Service.ACCOUNT.GetCurrentPTJobID () < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.FURNITURE:
				if (Service.ACCOUNT.IsHaveFurniture (conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.CAT_COUNT:
				if (Service.ACCOUNT.GetCatCount () < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.PLAY_TIME_COUNT:
				if (Service.ACCOUNT.GetPlayTime () < (ulong)conditionData.value[i])
					return false;
				break;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Same slot walk as CheckMission over the cat-mission table, with extra condition types that
	/// look at the mission's own cat (cat_id) or at job, part-time job and love levels.
	/// </summary>
	public bool CheckCatMission(int missionID)
	{
		CAT_MISSION_DATA missionData = CatMissionDB.GET_CAT_MISSION_DBDATA (missionID);
		MISSION_OPEN_CONDITION_DATA conditionData = MissionOpenConditionDB.GET_MISSION_OPEN_CONDITION_DBDATA (missionData.open_condition);
		
		for (int i = 0; i < Defines.MAX_MISSION_OPEN_CONDITION_COUNT; i++) {
			switch (conditionData.type[i]) {
			case EMisstionOpenConditionType.GOLD:
				if (RestrictionSupport.IsEnoughResource (ECostType.GOLD, (ulong)conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.DIA:
				if (RestrictionSupport.IsEnoughResource (ECostType.DIA, (ulong)conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.CAT:
				if (Service.ACCOUNT.IsHaveCat (conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.CURRENT_JOB:
				if (Service.ACCOUNT.IsCurrentJob (conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.JOB:
				if (Service.ACCOUNT.GetLatestJobID () < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.PTJOB:
				if (Service.ACCOUNT.GetCurrentPTJobID () < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.FURNITURE:
				if (Service.ACCOUNT.IsHaveFurniture (conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.CAT_COUNT:
				if (Service.ACCOUNT.GetCatCount () < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.PLAY_TIME_COUNT:
				if (Service.ACCOUNT.GetPlayTime () < (ulong)conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.CAT_COSTUME:
				ServiceData.CatCostumeInfo catcostume = Service.ACCOUNT.GetCatCostumeInfo(missionData.cat_id, conditionData.value[i]);
				if (catcostume == null || !catcostume.ishave)
					return false;
				break;
			case EMisstionOpenConditionType.CAT_TOY:
				ServiceData.CatInfo toycat = Service.ACCOUNT.GetCatInfo(missionData.cat_id);
				if (toycat != null) {
					// GetToyIndex returning -1 means the toy is not listed for that cat; otherwise
					// the index selects that cat's owned flag in toy.
					int toyIndex = Service.ACCOUNT.GetToyIndex(toycat.id, conditionData.value[i]);
					if (toyIndex == -1 || !toycat.toy[toyIndex])
						return false;
				} else {
					return false;
				}
				
				break;
			case EMisstionOpenConditionType.JOB_LEVEL_5:
				// Here the slot value names the job whose level must be at least 5, unlike JOB,
				// where the value is itself the threshold.
				if(Service.ACCOUNT.GetJobLevel(conditionData.value[i]) < 5)
					return false;
				break;
			case EMisstionOpenConditionType.JOB_LEVEL_MAX:
				if(Service.ACCOUNT.GetJobLevel(conditionData.value[i]) < Defines.MAX_JOB_LEVEL)
					return false;
				break;
			case EMisstionOpenConditionType.PTJOB_LEVEL_MAX:
				if(Service.ACCOUNT.GetPTJobLevel(conditionData.value[i]) < Defines.MAX_PTJOB_LEVEL)
					return false;
				break;
			case EMisstionOpenConditionType.CAT_LOVE_MAX:
				ServiceData.CatInfo favoriteCat = Service.ACCOUNT.GetCatInfo(conditionData.value[i]);
				// The slot value names the cat, which must be owned with love of at least 100, so
				// love 99 fails.
				if(favoriteCat == null || !favoriteCat.ishave || favoriteCat.love < 100)
					return false;
				break;
			case EMisstionOpenConditionType.CAT_PLAY_COUNT:
				ServiceData.CatInfo playCat = Service.ACCOUNT.GetCatInfo(missionData.cat_id);
				// Compares the play count of the mission's own cat, not of a cat named by the
				// value, against the slot value.
				if (playCat == null || !playCat.ishave || playCat.play < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.CAT_PLAY_TOTAL_COUNT:
				if(Service.ACCOUNT.GetCatPlayTotalCount() < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.CAT_ALLPLAY_COUNT:
				if(Service.ACCOUNT.userInfoDetail.catallplaycount < conditionData.value[i])
					return false;
				break;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Same slot walk over the diary table; besides the shared types it supports account-wide cat
	/// checks and the cat mission point total.
	/// </summary>
	public bool CheckDiary(int missionID)
	{
		DIARY_DATA diaryData = DiaryDB.GET_DIARY_DBDATA (missionID);
		MISSION_OPEN_CONDITION_DATA conditionData = MissionOpenConditionDB.GET_MISSION_OPEN_CONDITION_DBDATA (diaryData.open_condition);
		
		for (int i = 0; i < Defines.MAX_MISSION_OPEN_CONDITION_COUNT; i++) {
			switch (conditionData.type[i]) {
			case EMisstionOpenConditionType.GOLD:
				if (RestrictionSupport.IsEnoughResource (ECostType.GOLD, (ulong)conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.DIA:
				if (RestrictionSupport.IsEnoughResource (ECostType.DIA, (ulong)conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.CAT:
				if (Service.ACCOUNT.IsHaveCat (conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.CURRENT_JOB:
				if (Service.ACCOUNT.IsCurrentJob (conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.JOB:
				if (Service.ACCOUNT.GetLatestJobID () < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.PTJOB:
				if (Service.ACCOUNT.GetCurrentPTJobID () < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.FURNITURE:
				if (Service.ACCOUNT.IsHaveFurniture (conditionData.value[i]) == false)
					return false;
				break;
			case EMisstionOpenConditionType.CAT_COUNT:
				if (Service.ACCOUNT.GetCatCount () < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.PLAY_TIME_COUNT:
				if (Service.ACCOUNT.GetPlayTime () < (ulong)conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.CAT_MISSION_POINT:
				// The point total is recomputed on each such slot, walking all cat missions and
				// their replies.
				if(GetCatMissionPoint() < conditionData.value[i])
					return false;
				break;
			case EMisstionOpenConditionType.CAT_ALL_COSTUME:
				if(!IsCatAllCostume())
					return false;
				break;
			case EMisstionOpenConditionType.CAT_ALL_GOOD:
				if(!IsCatAllGood(conditionData.value[i]))
					return false;
				break;
			case EMisstionOpenConditionType.CAT_COSTUME:
				ServiceData.CatCostumeInfo catcostume = Service.ACCOUNT.GetCatCostumeInfo(diaryData.cat_id, conditionData.value[i]);
				if (catcostume == null || !catcostume.ishave)
					return false;
				break;
			case EMisstionOpenConditionType.CAT_TOY:
				ServiceData.CatInfo toycat = Service.ACCOUNT.GetCatInfo(diaryData.cat_id);
				if (toycat != null) {
					int toyIndex = Service.ACCOUNT.GetToyIndex(toycat.id, conditionData.value[i]);
					if (toyIndex == -1 || !toycat.toy[toyIndex])
						return false;
				} else {
					return false;
				}
				
				break;
			}
		}
		
		return true;
	}


	public bool CheckRebirth()
	{
		// Rebirth needs all three account-wide conditions at once; each helper stops at the first
		// cat that fails.
		if(!IsCatAllCostume() || 
		   !IsAllCat() || 
		   !IsCatAllToy())
			return false;
			
		return true;
	}


	/// <summary>
	/// Sums points over cleared cat missions, taking one reward per true reply flag, where reply
	/// index i selects reward_id[i] of that mission.
	/// </summary>
	private int GetCatMissionPoint()
	{
		int point = 0;

		foreach (ServiceData.CatMissionInfo catMission in Service.ACCOUNT.userInfoDetail.catmissionInfo) {
			if(!catMission.isClear)
				continue;

			for(int i = 0; i < catMission.replys.Length; i++) {
				if(!catMission.replys[i])
					continue;

				// For a cleared mission with replys [true, false, true], the points of
				// reward_id[0] and reward_id[2] are added; the table row is fetched again for each
				// true reply.
				CAT_MISSION_DATA catMissionData = CatMissionDB.GET_CAT_MISSION_DBDATA(catMission.mid);
				CAT_MISSION_REWARD_DATA catMissionRewardData = CatMissionRewardDB.GET_CAT_MISSION_REWARD_DBDATA(catMissionData.reward_id[i]);
				point += catMissionRewardData.cat_mission_point;
			}
		}

		return point;
	}
	
	/// <summary>
	/// Requires every entry in the account's cat list to be present and owned, with all its
	/// costumes owned; an empty cat list returns true.
	/// </summary>
	private bool IsCatAllCostume()
	{
		foreach (ServiceData.CatInfo cat in Service.ACCOUNT.userInfoDetail.cats) {
			if(cat == null || !cat.ishave)
				return false;
			
			foreach(ServiceData.CatCostumeInfo costume in cat.costumes) {
				if(costume == null || !costume.ishave)
					return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Fails on the first cat that is missing, not owned or below the threshold; with a threshold
	/// of 3, a cat at 2 makes it false.
	/// </summary>
	private bool IsCatAllGood(int good)
	{
		foreach (ServiceData.CatInfo cat in Service.ACCOUNT.userInfoDetail.cats) {
			if(cat == null || !cat.ishave)
				return false;

			if(cat.good < good)
				return false;
		}
		
		return true;
	}

	private bool IsAllCat()
	{
		foreach (ServiceData.CatInfo cat in Service.ACCOUNT.userInfoDetail.cats) {
			if(cat == null || !cat.ishave)
				return false;
		}
		
		return true;
	}
	
	private bool IsCatAllToy()
	{
		foreach (ServiceData.CatInfo cat in Service.ACCOUNT.userInfoDetail.cats) {
			if(cat == null || !cat.ishave)
				return false;
			
			foreach(bool toy in cat.toy) {
				if(!toy)
					return false;
			}
		}
		
		return true;
	}


	/// <summary>
	/// Runs CheckDiary on each uncleared entry in order and returns true at the first one whose
	/// open conditions already pass.
	/// </summary>
	public bool IsNewDiary()
	{
		foreach (ServiceData.DiaryInfo diaryInfo in Service.ACCOUNT.userInfoDetail.diaryInfo) {
			if(!diaryInfo.isClear && CheckDiary(diaryInfo.did))
				return true;
		}

		return false;
	}


	/// <summary>
	/// Switches to mission music, marks the mission as shown so Update stops scanning, and hands
	/// the ID to the new popup.
	/// </summary>
	public void ShowMission(int missionID)
	{
		SoundManager.Instance.SetBgm (SOUND_BGM_TYPE.SOUND_BGM_MISSION);

		_isShownMission = true;
		MissionPopup missionPopup = PopupManager.Instance.ShowPopUp (PopupType.MissionPopup) as MissionPopup;
		missionPopup.SetPopUp(missionID);
	}

	public void ClearMission(int missionID, int reply)
	{
		Service.ACCOUNT.ClearMission (missionID, reply);
	}

	/// <summary>
	/// Restores game music and clears _isShownMission; until this runs, Update offers no further
	/// mission.
	/// </summary>
	public void CloseMission()
	{
		SoundManager.Instance.SetBgm (SOUND_BGM_TYPE.SOUND_BGM_GAME);

		_isShownMission = false;
	}

	/// <summary>
	/// Forwards the cat mission ID and reply to the account's ClearCatMission; music and
	/// _isShownMission are not touched.
	/// </summary>
	public void CloseCatMission(int catMissionID, int reply)
	{
		Service.ACCOUNT.ClearCatMission (catMissionID, reply);
	}

	public void ShowRebirthInfo()
	{
		_isShownRebirth = true;
		RebirthPopup rebirthPopup = PopupManager.Instance.ShowPopUp (PopupType.RebirthPopup) as RebirthPopup;
		rebirthPopup.SetRebirthInfoPopUp();
	}

	public bool IsInitialze
	{
		get
		{
			return _isInitialized;
		}
	}
}
