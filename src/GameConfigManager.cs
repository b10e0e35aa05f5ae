/*
 * Saves game state to Unity PlayerPrefs as key-value pairs, in two groups. Device-wide settings
 * (session key, platform, language and two mute flags) use fixed keys, while each account's
 * progress uses the account uid joined to a suffix. Every per-user method reads that uid from
 * Service.ACCOUNT.userInfoDetail.user.uid, so the account record must be loaded before any of them
 * runs. SetUserInfo writes the whole record at once, GetUserInfo reads it back and supplies start
 * values for absent keys, and the smaller SetUser methods each rewrite one key or key pair after a
 * change. Numbers and flags are stored as their ToString text and lists as TextSupport.ObjectToStr
 * text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Reached through Singleton&lt;GameConfigManager&gt;. It holds only constants, so all state lives
/// in PlayerPrefs and in Service.ACCOUNT.
/// </summary>
public class GameConfigManager : Singleton<GameConfigManager>
{
    /// <summary>
    /// Device-wide keys, shared by every account on the device and removed together by
    /// ClearSession.
    /// </summary>
    private const string SESSION_KEY_KEY									= "session_key";
	private const string PLATFORM_TYPE_KEY									= "platform";
    private const string LANGUAGE_CODE_KEY									= "language";
	private const string SOUND_MUTE_KEY										= "sound";
	private const string EFFECT_MUTE_KEY									= "effect";

	/// <summary>
	/// Suffixes appended to the account uid: for uid 1234 the gold key becomes "1234_gold", so each
	/// account on one device keeps its own values.
	/// </summary>
	private const string USER_INFO_GOLD										= "_gold";
	private const string USER_INFO_ACCEPTGOLD								= "_acceptgold";
	private const string USER_INFO_ACCEPTGOLD_COOLTIME						= "_acceptgold_cooltime";
	private const string USER_INFO_PROLOGUE									= "_prologue";
	private const string USER_INFO_TUTORIAL									= "_tutorial";
	private const string USER_INFO_ISHOME									= "_ishome";
	private const string USER_INFO_CURRENT_JOB								= "_current_job";
	private const string USER_INFO_SELECT_JOB_COOLTIME						= "_select_job_cooltime";
	private const string USER_INFO_JOB										= "_job";
	private const string USER_INFO_PTJOB									= "_ptjob";
	private const string USER_INFO_JOB_LEVEL									= "_joblevel";
	private const string USER_INFO_PTJOB_LEVEL								= "_ptjoblevel";
	private const string USER_INFO_FURNITURE								= "_furniture";
	private const string USER_INFO_CAT										= "_cat";
	private const string USER_INFO_ACHIEVEMENT								= "_achievement";
	private const string USER_INFO_MISSION									= "_mission";
	private const string USER_INFO_CAT_MISSION								= "_catmission";
	private const string USER_INFO_DIARY									= "_diary";
	private const string USER_INFO_CATCAFE									= "_catcafe";
	private const string USER_INFO_BUFF                                     = "_buff";
	private const string USER_INFO_TUTORING                                 = "_tutoring";

    //////////////////////////////////////////////////////////////////////////
    public GameConfigManager()
	{
        
	}
	/// <summary>
	/// Removes all five device-wide keys, which also clears the language and mute choices. Per-user
	/// keys under uid prefixes are left in place.
	/// </summary>
	public void ClearSession()
	{
		PlayerPrefs.DeleteKey(SESSION_KEY_KEY);
		PlayerPrefs.DeleteKey(PLATFORM_TYPE_KEY);
        PlayerPrefs.DeleteKey(LANGUAGE_CODE_KEY);
        PlayerPrefs.DeleteKey(SOUND_MUTE_KEY);
        PlayerPrefs.DeleteKey(EFFECT_MUTE_KEY);
	}
	/// <summary>
	/// The platform is stored as its enum's integer value and GetSession casts it back, so
	/// renumbering EPlatformType changes how saved values read.
	/// </summary>
	public void SetSession(string key, EPlatformType platformType)
	{
		PlayerPrefs.SetString(SESSION_KEY_KEY, key);
		PlayerPrefs.SetInt(PLATFORM_TYPE_KEY, (int)platformType);
	}
	/// <summary>
	/// Reports a session only when both the key and the platform are stored. If either is missing,
	/// it returns false with an empty key and EPlatformType.None, even though the other key may
	/// still exist.
	/// </summary>
	public bool GetSession(out string outKey, out EPlatformType outPlatformType)
	{
		if (PlayerPrefs.HasKey(SESSION_KEY_KEY) && PlayerPrefs.HasKey(PLATFORM_TYPE_KEY))
		{
			outKey = PlayerPrefs.GetString(SESSION_KEY_KEY);
			outPlatformType = (EPlatformType)PlayerPrefs.GetInt(PLATFORM_TYPE_KEY);
			
			return true;
		}

		outKey = string.Empty;
		outPlatformType = EPlatformType.None;

		return false;
	}
    public void SetLanguage(NationCode languageCode)
    {
        PlayerPrefs.SetInt(LANGUAGE_CODE_KEY, (int)languageCode);
    }
    /// <summary>
    /// When nothing is stored, it returns false but still supplies a code mapped from the device's
    /// system language by Enums.GetNationCode. That fallback is not saved, so every call maps it
    /// again until SetLanguage runs.
    /// </summary>
    public bool GetLanguage(out NationCode outLanguageCode)
    {
        if (PlayerPrefs.HasKey(LANGUAGE_CODE_KEY))
        {
            outLanguageCode = (NationCode)PlayerPrefs.GetInt(LANGUAGE_CODE_KEY);

            return true;
        }

        outLanguageCode = Enums.GetNationCode(Application.systemLanguage);
        return false;
    }

	/// <summary>
	/// Convert.ToInt32 stores the flag as 1 for true and 0 for false.
	/// </summary>
	public void SetBgmMute(bool isMute)
	{
        PlayerPrefs.SetInt(SOUND_MUTE_KEY, Convert.ToInt32(isMute));
	}
	public void SetEffectMute(bool isMute)
	{
        PlayerPrefs.SetInt(EFFECT_MUTE_KEY, Convert.ToInt32(isMute));
	}
	/// <summary>
	/// When the key is absent it returns false with bgmMute false, so callers can tell an unset
	/// preference from an explicit unmute. Any stored nonzero int reads back as true.
	/// </summary>
	public bool GetBgmMute(out bool bgmMute)
	{
        if (PlayerPrefs.HasKey(SOUND_MUTE_KEY))
        {
            bgmMute = Convert.ToBoolean(PlayerPrefs.GetInt(SOUND_MUTE_KEY));

            return true;
        }

        bgmMute = false;
		return false;
	}
	/// <summary>
	/// Same rule as GetBgmMute, applied to the effect flag.
	/// </summary>
	public bool GetEffectMute(out bool effectMute)
	{
        if (PlayerPrefs.HasKey(EFFECT_MUTE_KEY))
        {
            effectMute = Convert.ToBoolean(PlayerPrefs.GetInt(EFFECT_MUTE_KEY));

            return true;
        }

        effectMute = false;
		return false;
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetUserInfo()
	{
		// Numbers and flags are stored as strings, and GetUserInfo parses them back with Convert.
		// Booleans round-trip through their "True"/"False" text.
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_GOLD, (Service.ACCOUNT.userInfoDetail.gold).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_ACCEPTGOLD, (Service.ACCOUNT.userInfoDetail.acceptgold).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_ACCEPTGOLD_COOLTIME, (Service.ACCOUNT.userInfoDetail.acceptgold_cooltime).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_PROLOGUE, (Service.ACCOUNT.userInfoDetail.prologue).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_TUTORIAL, (Service.ACCOUNT.userInfoDetail.tutorial).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_ISHOME, (Service.ACCOUNT.userInfoDetail.ishome).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_CURRENT_JOB, (Service.ACCOUNT.userInfoDetail.currentjob).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_SELECT_JOB_COOLTIME, (Service.ACCOUNT.userInfoDetail.selectjob_cooltime).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_JOB, (Service.ACCOUNT.userInfoDetail.job).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_JOB_LEVEL, (Service.ACCOUNT.userInfoDetail.joblevel).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_PTJOB, (Service.ACCOUNT.userInfoDetail.ptjob).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_PTJOB_LEVEL, (Service.ACCOUNT.userInfoDetail.ptjoblevel).ToString());
		// Lists are serialized with TextSupport.ObjectToStr, and GetUserInfo reads each one back
		// with StrToObject using the matching list type.
		PlayerPrefs.SetString(userUID + USER_INFO_FURNITURE, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.furnitures));
		PlayerPrefs.SetString(userUID + USER_INFO_CATCAFE, (Service.ACCOUNT.userInfoDetail.catcafe_cooltime).ToString());
        PlayerPrefs.SetString(userUID + USER_INFO_CAT, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.cats));
		PlayerPrefs.SetString(userUID + USER_INFO_ACHIEVEMENT, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.achievements));
		PlayerPrefs.SetString(userUID + USER_INFO_MISSION, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.missionInfo));
		PlayerPrefs.SetString(userUID + USER_INFO_CAT_MISSION, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.catmissionInfo));
		PlayerPrefs.SetString(userUID + USER_INFO_DIARY, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.diaryInfo));
        PlayerPrefs.SetString(userUID + USER_INFO_BUFF, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.buffInfo));
        PlayerPrefs.SetString(userUID + USER_INFO_TUTORING, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.tutoring));

    }

	/// <summary>
	/// Restores the account record from PlayerPrefs one section at a time. Scalar values (gold,
	/// cooldowns, flags, jobs, cat cafe) go into the userinfodetail parameter, while the list
	/// sections (cats, achievements, missions, cat missions, diary, buffs, tutoring) go straight
	/// into Service.ACCOUNT.userInfoDetail. Most absent sections get start values that are written
	/// back at once, so the next load takes the stored branch. The uid prefix comes from
	/// Service.ACCOUNT.userInfoDetail, so that record must hold the right user before this runs.
	/// </summary>
	public void GetUserInfo(ref ServiceData.UserInfoDetail userinfodetail)
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		// If a stored value is not valid numeric text, Convert.ToUInt64 throws a FormatException,
		// and this method does not catch it. The same holds for every Convert call below.
		if (PlayerPrefs.HasKey(userUID + USER_INFO_GOLD))
		{
			userinfodetail.gold = Convert.ToUInt64(PlayerPrefs.GetString(userUID + USER_INFO_GOLD));
		}
		else
		{
            // Start gold comes from the GameSetting entry when that yields a nonzero value,
            // otherwise from Defines.START_USER_GOLD. A configured 0 therefore also falls back to
            // the constant.
            int tempValue = 0;
            SystemManager.Instance.GameSetting.TryGetValue("start_user_gold", out tempValue);
            if (tempValue == 0) { tempValue = Defines.START_USER_GOLD; }
            userinfodetail.gold = (ulong)tempValue;
            // The saved text is read from Service.ACCOUNT.userInfoDetail, not from the parameter.
            // It equals the value just assigned only when the parameter is that same record; every
            // default branch below that writes back follows this pattern.
            PlayerPrefs.SetString(userUID + USER_INFO_GOLD, Service.ACCOUNT.userInfoDetail.gold.ToString());
		}
		// The amount and its cooldown are treated as a pair: if either key is missing, both are
		// reset to start values and both are written.
		if (PlayerPrefs.HasKey(userUID + USER_INFO_ACCEPTGOLD) && PlayerPrefs.HasKey(userUID + USER_INFO_ACCEPTGOLD_COOLTIME))
		{
			userinfodetail.acceptgold = Convert.ToUInt64(PlayerPrefs.GetString(userUID + USER_INFO_ACCEPTGOLD));
			userinfodetail.acceptgold_cooltime = Convert.ToInt32(PlayerPrefs.GetString(userUID + USER_INFO_ACCEPTGOLD_COOLTIME));
		}
		else
		{
            int tempValue = 0;
            SystemManager.Instance.GameSetting.TryGetValue("start_user_acceptgold", out tempValue);
            if (tempValue == 0) { tempValue = Defines.START_USER_ACCEPTGOLD; }
			userinfodetail.acceptgold = (ulong)tempValue;
			PlayerPrefs.SetString(userUID + USER_INFO_ACCEPTGOLD, Service.ACCOUNT.userInfoDetail.acceptgold.ToString());
			
			// TryGetValue overwrites tempValue here, so the figure left from the acceptgold lookup
			// does not carry into the cooldown.
			SystemManager.Instance.GameSetting.TryGetValue("start_user_acceptgold_cooltime", out tempValue);
			if (tempValue == 0) { tempValue = Defines.START_USER_ACCEPTGOLD_COOLTIME; }
			userinfodetail.acceptgold_cooltime = tempValue;
			PlayerPrefs.SetString(userUID + USER_INFO_ACCEPTGOLD_COOLTIME, Service.ACCOUNT.userInfoDetail.acceptgold_cooltime.ToString());
		}
		if (PlayerPrefs.HasKey(userUID + USER_INFO_PROLOGUE))
		{
			userinfodetail.prologue = Convert.ToBoolean(PlayerPrefs.GetString(userUID + USER_INFO_PROLOGUE));
		}
		else
		{
            // A missing flag defaults to false, and SetUserIsPrologue stores the account record's
            // current value so later loads find the key.
            userinfodetail.prologue = false;
            SetUserIsPrologue();
		}
		if (PlayerPrefs.HasKey(userUID + USER_INFO_TUTORIAL))
		{
			userinfodetail.tutorial = Convert.ToBoolean(PlayerPrefs.GetString(userUID + USER_INFO_TUTORIAL));
		}
		else
        {
            // Same default-and-store pattern as the prologue flag.
            userinfodetail.tutorial = false;
            SetUserIsTutorial();
        }
		if (PlayerPrefs.HasKey(userUID + USER_INFO_ISHOME))
		{
			userinfodetail.ishome = Convert.ToBoolean(PlayerPrefs.GetString(userUID + USER_INFO_ISHOME));
		}
		else
        {
            // Same default-and-store pattern as the prologue flag.
            userinfodetail.ishome = false;
            SetUserIsHome();
        }
		// The current job and its selection cooldown form a pair that is read only when both keys
		// exist, and SetUserCurrentJobInfo saves them together.
		if (PlayerPrefs.HasKey(userUID + USER_INFO_CURRENT_JOB) && PlayerPrefs.HasKey(userUID + USER_INFO_SELECT_JOB_COOLTIME))
		{
			userinfodetail.currentjob = Convert.ToInt32(PlayerPrefs.GetString(userUID + USER_INFO_CURRENT_JOB));
			userinfodetail.selectjob_cooltime = Convert.ToInt32(PlayerPrefs.GetString(userUID + USER_INFO_SELECT_JOB_COOLTIME));
		}
		else
		{
            int tempValue = 0;
			SystemManager.Instance.GameSetting.TryGetValue("start_user_currentjob", out tempValue);
			// The setting key start_user_currentjob is tried first, and the fallback constant is
			// Defines.START_USER_JOB, the same one the job field below uses.
			if(tempValue == 0) { tempValue = Defines.START_USER_JOB; }
			userinfodetail.currentjob = tempValue;
			
			SystemManager.Instance.GameSetting.TryGetValue("start_user_selectjob_cooltime", out tempValue);
			if(tempValue == 0) { tempValue = Defines.START_USER_SELECT_JOB_COOTIME; }
			userinfodetail.selectjob_cooltime = tempValue;
			SetUserCurrentJobInfo();
		}
		// The job and job level form a pair; if only one key is stored, both are reset to start
		// values.
		if (PlayerPrefs.HasKey(userUID + USER_INFO_JOB) && PlayerPrefs.HasKey(userUID + USER_INFO_JOB_LEVEL))
		{
			userinfodetail.job = Convert.ToInt32(PlayerPrefs.GetString(userUID + USER_INFO_JOB));
			userinfodetail.joblevel = Convert.ToInt32(PlayerPrefs.GetString(userUID + USER_INFO_JOB_LEVEL));
		}
		else
        {
			int tempValue = 0;
			SystemManager.Instance.GameSetting.TryGetValue("start_user_job", out tempValue);
			if(tempValue == 0) { tempValue = Defines.START_USER_JOB; }
			userinfodetail.job = tempValue;
			
			SystemManager.Instance.GameSetting.TryGetValue("start_user_joblevel", out tempValue);
			if(tempValue == 0) { tempValue = Defines.START_USER_JOB_LEVEL; }
			userinfodetail.joblevel = tempValue;
			SetUserJobInfo();
        }
		// The ptjob pair is handled like the job pair and saved by SetUserPTJobInfo.
		if (PlayerPrefs.HasKey(userUID + USER_INFO_PTJOB) && PlayerPrefs.HasKey(userUID + USER_INFO_PTJOB_LEVEL))
		{
			userinfodetail.ptjob = Convert.ToInt32(PlayerPrefs.GetString(userUID + USER_INFO_PTJOB));
			userinfodetail.ptjoblevel = Convert.ToInt32(PlayerPrefs.GetString(userUID + USER_INFO_PTJOB_LEVEL));
		}
		else
		{
			int tempValue = 0;
			SystemManager.Instance.GameSetting.TryGetValue("start_user_ptjob", out tempValue);
			if(tempValue == 0) { tempValue = Defines.START_USER_PTJOB; }
			userinfodetail.ptjob = tempValue;
			
			SystemManager.Instance.GameSetting.TryGetValue("start_user_ptjoblevel", out tempValue);
			if(tempValue == 0) { tempValue = Defines.START_USER_PTJOB_LEVEL; }
			userinfodetail.ptjoblevel = tempValue;
			SetUserPTJobInfo();
		}
		// Furniture has no default branch: when the key is absent, the field keeps whatever the
		// record already held and nothing is written.
		if (PlayerPrefs.HasKey(userUID + USER_INFO_FURNITURE))
		{
			userinfodetail.furnitures = TextSupport.StrToObject<List<ServiceData.FurnitureInfo>>(PlayerPrefs.GetString(userUID + USER_INFO_FURNITURE));
		}
		if (PlayerPrefs.HasKey(userUID + USER_INFO_CAT))
		{
			// Saved cats are matched to CatDB by list position, so new DB rows are only picked up
			// when they are appended at the end.
			Service.ACCOUNT.userInfoDetail.cats = TextSupport.StrToObject<List<ServiceData.CatInfo>>(PlayerPrefs.GetString(userUID + USER_INFO_CAT));
			
			// Pads the list up to the CatDB size. With 5 saved cats and 8 DB rows, entries for
			// indexes 5, 6 and 7 are added with start values and the false flag, then the whole
			// list is saved. A saved list longer than the DB is kept as it is.
			if (Service.ACCOUNT.userInfoDetail.cats.Count < CatDB.GET_CAT_DB().Count)
			{
				for (int indexCat = Service.ACCOUNT.userInfoDetail.cats.Count; indexCat < CatDB.GET_CAT_DB().Count; indexCat++)
				{
					CAT_DATA catdbdata = CatDB.GET_CAT_DBDATA(indexCat);				
					ServiceData.CatInfo cat = new ServiceData.CatInfo(catdbdata.index,
					                                                  false, Defines.START_USER_CAT_LOVE, 
					                                                  Defines.START_USER_CAT_PLAY, Defines.START_USER_CAT_LOVE_COOLTIME, 
					         										  Defines.START_USER_CAT_COSTUME, Defines.START_USER_CATPLAY_COOLTIME, 
					         										  Defines.START_USER_TOUCH_COUNT, Defines.START_USER_TOUCH_COOLTIME,
					         										  null);
					Service.ACCOUNT.userInfoDetail.cats.Add(cat);
				}
				SetUserCatInfo();
			}
		}
		else
		{
            // With no saved cats, InitCatList builds the list and it is saved right away.
            Service.ACCOUNT.userInfoDetail.InitCatList();
			SetUserCatInfo();
		}
		if (PlayerPrefs.HasKey(userUID + USER_INFO_ACHIEVEMENT))
        {
		    Service.ACCOUNT.userInfoDetail.achievements = TextSupport.StrToObject<List<ServiceData.AchievementInfo>>(PlayerPrefs.GetString(userUID + USER_INFO_ACHIEVEMENT));
			
			// Padded the same way as the cat list, but the padded list is not saved here. It stays
			// in memory until SetUserAchievementInfo or SetUserInfo writes it.
			if (Service.ACCOUNT.userInfoDetail.achievements.Count < AchievementDB.GET_ACHIEVEMENT_DB().Count)
			{
				for (int indexAchievement = Service.ACCOUNT.userInfoDetail.achievements.Count; indexAchievement < AchievementDB.GET_ACHIEVEMENT_DB().Count; indexAchievement++)
				{
					ACHIEVEMENT_DATA achievementdbdata = AchievementDB.GET_ACHIEVEMENT_DBDATA(indexAchievement);				
					ServiceData.AchievementInfo achievementinfo = new ServiceData.AchievementInfo(achievementdbdata.index, 0, false);
                    Service.ACCOUNT.userInfoDetail.achievements.Add(achievementinfo);
				}
			}
        }
        else
        {
			// A fresh list is saved immediately, unlike the padded case above.
			Service.ACCOUNT.userInfoDetail.InitAchievementList();
			SetUserAchievementInfo();
        }
		if (PlayerPrefs.HasKey(userUID + USER_INFO_MISSION))
        {
		    Service.ACCOUNT.userInfoDetail.missionInfo = TextSupport.StrToObject<List<ServiceData.MissionInfo>>(PlayerPrefs.GetString(userUID + USER_INFO_MISSION));
			
			// Same padding rule against MissionDB; new entries start with the false flag and null,
			// and are not saved after padding.
			if (Service.ACCOUNT.userInfoDetail.missionInfo.Count < MissionDB.GET_MISSION_DB().Count)
			{
				for (int indexMission = Service.ACCOUNT.userInfoDetail.missionInfo.Count; indexMission < MissionDB.GET_MISSION_DB().Count; indexMission++)
				{
					MISSION_DATA missiondbdata = MissionDB.GET_MISSION_DBDATA(indexMission);				
					ServiceData.MissionInfo missioninfo = new ServiceData.MissionInfo(missiondbdata.index, false, null);
					Service.ACCOUNT.userInfoDetail.missionInfo.Add(missioninfo);
				}
			}
		}
        else
        {
			Service.ACCOUNT.userInfoDetail.InitMissionList();
			SetUserMissionInfo();
        }
		if (PlayerPrefs.HasKey(userUID + USER_INFO_CAT_MISSION))
        {
			Service.ACCOUNT.userInfoDetail.catmissionInfo = TextSupport.StrToObject<List<ServiceData.CatMissionInfo>>(PlayerPrefs.GetString(userUID + USER_INFO_CAT_MISSION));
			
			// Same padding rule against CatMissionDB, also left unsaved after padding.
			if (Service.ACCOUNT.userInfoDetail.catmissionInfo.Count < CatMissionDB.GET_CAT_MISSION_DB().Count)
			{
				for (int indexCatMission = Service.ACCOUNT.userInfoDetail.catmissionInfo.Count; indexCatMission < CatMissionDB.GET_CAT_MISSION_DB().Count; indexCatMission++)
				{
					CAT_MISSION_DATA catmissiondbdata = CatMissionDB.GET_CAT_MISSION_DBDATA(indexCatMission);				
					ServiceData.CatMissionInfo catmissioninfo = new ServiceData.CatMissionInfo(catmissiondbdata.index, false, null);
					Service.ACCOUNT.userInfoDetail.catmissionInfo.Add(catmissioninfo);
				}
			}
        }
        else
        {
			Service.ACCOUNT.userInfoDetail.InitCatMissionList();
			SetUserCatMissionInfo();
        }
		if (PlayerPrefs.HasKey(userUID + USER_INFO_DIARY))
        {
			Service.ACCOUNT.userInfoDetail.diaryInfo = TextSupport.StrToObject<List<ServiceData.DiaryInfo>>(PlayerPrefs.GetString(userUID + USER_INFO_DIARY));

			// Same padding rule against DiaryDB; each added entry gets only its index and false.
			if (Service.ACCOUNT.userInfoDetail.diaryInfo.Count < DiaryDB.GET_DIARY_DB().Count)
			{
				for (int indexDiary = Service.ACCOUNT.userInfoDetail.diaryInfo.Count; indexDiary < DiaryDB.GET_DIARY_DB().Count; indexDiary++)
				{
					DIARY_DATA diarydbdata = DiaryDB.GET_DIARY_DBDATA(indexDiary);				
					ServiceData.DiaryInfo diaryinfo = new ServiceData.DiaryInfo(diarydbdata.index, false);
					Service.ACCOUNT.userInfoDetail.diaryInfo.Add(diaryinfo);
				}
			}
        }
        else
        {
			Service.ACCOUNT.userInfoDetail.InitDiaryList();
            SetUserDiaryInfo();
        }
		// The cat cafe cooldown follows the same setting-then-constant fallback as gold.
		if (PlayerPrefs.HasKey(userUID + USER_INFO_CATCAFE))
		{
			userinfodetail.catcafe_cooltime = Convert.ToInt32(PlayerPrefs.GetString(userUID + USER_INFO_CATCAFE));
		}
		else
		{
			int tempValue = 0;
			SystemManager.Instance.GameSetting.TryGetValue("start_user_catcafe_cooltime", out tempValue);
			if(tempValue == 0) { tempValue = Defines.START_USER_CATCAFE_COOLTIME; }
			userinfodetail.catcafe_cooltime = tempValue;
			SetUserCatCafeInfo();
		}
        // Buffs, like furniture, have no default branch and are left unchanged when the key is
        // absent.
        if (PlayerPrefs.HasKey(userUID + USER_INFO_BUFF))
        {
            Service.ACCOUNT.userInfoDetail.buffInfo = TextSupport.StrToObject<List<ServiceData.BuffInfo>>(PlayerPrefs.GetString(userUID + USER_INFO_BUFF));
        }
		if (PlayerPrefs.HasKey(userUID + USER_INFO_TUTORING))
        {
            Service.ACCOUNT.userInfoDetail.tutoring = TextSupport.StrToObject<List<bool>>(PlayerPrefs.GetString(userUID + USER_INFO_TUTORING));
        }
		else
		{
			// A missing tutoring list is initialized in memory only. It is first stored when
			// SetUserTutoringInfo or SetUserInfo runs.
			Service.ACCOUNT.userInfoDetail.InitTutoringList();
		}
    }
	/// <summary>
	/// Only ECostType.GOLD is handled; any other cost type writes nothing.
	/// </summary>
	public void SetUserResource(ECostType type)
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();

		switch(type)
		{
		case ECostType.GOLD:
			PlayerPrefs.SetString(userUID + USER_INFO_GOLD, (Service.ACCOUNT.userInfoDetail.gold).ToString());
			break;
		}
	}
	/// <summary>
	/// Writes both halves of the acceptgold pair, which GetUserInfo reads only when both keys
	/// exist.
	/// </summary>
	public void SetUserAcceptGold()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_ACCEPTGOLD, (Service.ACCOUNT.userInfoDetail.acceptgold).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_ACCEPTGOLD_COOLTIME, (Service.ACCOUNT.userInfoDetail.acceptgold_cooltime).ToString());
	}
	/// <summary>
	/// Also called by GetUserInfo to store the default when the key is missing.
	/// </summary>
	public void SetUserIsPrologue()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_PROLOGUE, (Service.ACCOUNT.userInfoDetail.prologue).ToString());
	}
	public void SetUserIsTutorial()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_TUTORIAL, (Service.ACCOUNT.userInfoDetail.tutorial).ToString());
	}
	public void SetUserIsHome()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
        PlayerPrefs.SetString(userUID + USER_INFO_ISHOME, (Service.ACCOUNT.userInfoDetail.ishome).ToString());
	}
	/// <summary>
	/// Writes both keys of the current-job pair, keeping them in step for GetUserInfo's check that
	/// both exist.
	/// </summary>
	public void SetUserCurrentJobInfo()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_CURRENT_JOB, (Service.ACCOUNT.userInfoDetail.currentjob).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_SELECT_JOB_COOLTIME, (Service.ACCOUNT.userInfoDetail.selectjob_cooltime).ToString());
	}
	/// <summary>
	/// Writes the job and its level together, as GetUserInfo requires both keys.
	/// </summary>
	public void SetUserJobInfo()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_JOB, (Service.ACCOUNT.userInfoDetail.job).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_JOB_LEVEL, (Service.ACCOUNT.userInfoDetail.joblevel).ToString());
	}
	/// <summary>
	/// Writes the ptjob value and its level together, as GetUserInfo requires both keys.
	/// </summary>
	public void SetUserPTJobInfo()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_PTJOB, (Service.ACCOUNT.userInfoDetail.ptjob).ToString());
		PlayerPrefs.SetString(userUID + USER_INFO_PTJOB_LEVEL, (Service.ACCOUNT.userInfoDetail.ptjoblevel).ToString());
	}
	public void SetUserFurnitureInfo()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_FURNITURE, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.furnitures));
	}
    /// <summary>
    /// Also called by GetUserInfo after the cat list is padded or freshly initialized.
    /// </summary>
    public void SetUserCatInfo()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_CAT, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.cats));
    }
	/// <summary>
	/// GetUserInfo calls this only when the list is freshly initialized, not after padding.
	/// </summary>
	public void SetUserAchievementInfo()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_ACHIEVEMENT, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.achievements));		
    }
	public void SetUserMissionInfo()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_MISSION, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.missionInfo));			
	}
	public void SetUserCatMissionInfo()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_CAT_MISSION, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.catmissionInfo));			
	}
	public void SetUserDiaryInfo()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_DIARY, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.diaryInfo));
	}
	public void SetUserCatCafeInfo()
	{
		string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
		PlayerPrefs.SetString(userUID + USER_INFO_CATCAFE, (Service.ACCOUNT.userInfoDetail.catcafe_cooltime).ToString());
	}
    /// <summary>
    /// GetUserInfo reads this key but never writes it, so buffs are stored only here or through
    /// SetUserInfo.
    /// </summary>
    public void SetUserBuffInfo()
    {
        string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
        PlayerPrefs.SetString(userUID + USER_INFO_BUFF, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.buffInfo));
    }
	/// <summary>
	/// Stores the list of bools that GetUserInfo reads back as List&lt;bool&gt;.
	/// </summary>
	public void SetUserTutoringInfo()
    {
        string userUID = (Service.ACCOUNT.userInfoDetail.user.uid).ToString();
        PlayerPrefs.SetString(userUID + USER_INFO_TUTORING, TextSupport.ObjectToStr(Service.ACCOUNT.userInfoDetail.tutoring));
    }


    //////////////////////////////////////////////////////////////////////////
}
