/*
 * Maps the device language to a text nation code and turns table strings into the game's enums by
 * exact member name. The enums below fix the value sets for costs, buffs, mission rewards and
 * conditions, tutorials, cat actions, sounds and popups. Where a comment ties members to positions
 * or folder names, their order or spelling is part of the data, so inserting, reordering or
 * renaming a member changes what it points to.
 */
using UnityEngine;

public static class Enums
{
    /// <summary>
    /// Picks one of five nation codes from Unity's SystemLanguage. Any language without a case,
    /// such as French or Unknown, falls back to Kor. Kor is also the value the variable starts
    /// with, so the Korean case only restates the default.
    /// </summary>
    public static NationCode GetNationCode(SystemLanguage systemLanguage)
    {
        NationCode nationCode = NationCode.Kor;

        switch (systemLanguage)
        {
            case SystemLanguage.English:
                {
                    nationCode = NationCode.Eng;
                    break;
                }
            case SystemLanguage.Korean:
                {
                    nationCode = NationCode.Kor;
                    break;
                }
            case SystemLanguage.Japanese:
                {
                    nationCode = NationCode.Jpn;
                    break;
                }
            // Simplified and Traditional Chinese map to separate codes, Chn and Twn, so they read
            // from different text folders.
            case SystemLanguage.ChineseSimplified:
                {
                    nationCode = NationCode.Chn;
                    break;
                }
            case SystemLanguage.ChineseTraditional:
                {
                    nationCode = NationCode.Twn;
                    break;
                }

        }

        return nationCode;
    }

    /// <summary>
    /// Each Get*Type helper below hands the string to Enum.Parse, which matches member names
    /// case-sensitively and also accepts a numeric string such as "2". An unknown name throws
    /// ArgumentException and null throws ArgumentNullException, so a misspelled table cell stops
    /// loading rather than yielding NONE.
    /// </summary>
    public static ECostType GetCostType(string str)
    {
        return (ECostType)System.Enum.Parse(typeof(ECostType), str);
    }

    public static EADType GetADType(string str)
    {
        return (EADType)System.Enum.Parse(typeof(EADType), str);
    }

    public static EAchievementType GetAchievementType(string str)
    {
        return (EAchievementType)System.Enum.Parse(typeof(EAchievementType), str);
    }

    public static EMissionRewardType GetMissionRewardType(string str)
    {
        return (EMissionRewardType)System.Enum.Parse(typeof(EMissionRewardType), str);
    }

    public static EReplaceType GetReplaceType(string str)
    {
        return (EReplaceType)System.Enum.Parse(typeof(EReplaceType), str);
    }

    public static EBuffType GetBuffType(string str)
    {
        return (EBuffType)System.Enum.Parse(typeof(EBuffType), str);
    }

	public static EMisstionOpenConditionType GetMissionOpenConditionType(string str)
	{
		return (EMisstionOpenConditionType)System.Enum.Parse(typeof(EMisstionOpenConditionType), str);
	}

	public static EFurnitureFunctionType GetFurnitureFunctionType(string str)
	{
		return (EFurnitureFunctionType)System.Enum.Parse(typeof(EFurnitureFunctionType), str);
	}

	public static EADRewardType GetADRewardType(string str)
	{
		return (EADRewardType)System.Enum.Parse(typeof(EADRewardType), str);
	}

	public static ECatToyFunctionType GetCatToyFunctionType(string str)
	{
		return (ECatToyFunctionType)System.Enum.Parse(typeof(ECatToyFunctionType), str);
	}

	public static ETutorialOpenConditionType GetTutorialOpenConditionType(string str)
	{
		return (ETutorialOpenConditionType)System.Enum.Parse(typeof(ETutorialOpenConditionType), str);
	}

	public static EFindCatType GetFindCatType(string str)
	{
		return (EFindCatType)System.Enum.Parse(typeof(EFindCatType), str);
	}
}

/// <summary>
/// NONE is the zero value, so a default or unset ECostType means no cost.
/// </summary>
public enum ECostType
{
    NONE,
    GOLD,
    DIA,
    DALLAR
}

public enum EPlatformType
{
    None,
    Guest,
    Facebook,
    Google,
    GameCenter,
    Pango
}

/// <summary>
/// Member names, lower-cased, are the Systext folder names.
/// </summary>
public enum NationCode
{
    /// <summary>
    /// Kor is listed first, which makes it the enum default as well as the fallback in
    /// GetNationCode.
    /// </summary>
    Kor,
    Eng,
    Jpn,
    Chn,
    Twn
}

public enum EBuffType
{
    NONE,
    AUTO_GOLD,
    AUTO_DIA,
    DIA_COOLTIME
}

/// <summary>
/// What is given instead of a mission reward the player already owns.
/// </summary>
public enum EReplaceType
{
    NONE,
    TYPE_GOLD
}

public enum EFurnitureFunctionType
{
    NONE,
    DIA,
    BUFF
}

public enum ECatToyFunctionType
{
    NONE,
    CAT_NOT_DEPRESSED,
    CAT_PLAY_DELETE_BALL
}

public enum EMissionRewardType
{
    NONE,
    CAT_LOVE,
    GAIN_GOLD,
    LOST_GOLD,
    BUFF,
    FURNITURE,
    GAIN_DIA,
    LOST_DIA,
    CAT_GOOD,
    CAT_TOY,
    CAT_COSTUME
}

public enum EFindCatType
{
    NONE,
    GOLD,
    DIA,
    CAT_LOVE
}

/// <summary>
/// This enum has no NONE member: BUY_CAT is the zero value, so a default EAchievementType reads as
/// BUY_CAT.
/// </summary>
public enum EAchievementType
{
    BUY_CAT,
    BUY_HOUSE,
    BUY_JOB,
    UPGRADE_MAX_PTJOB,
    BUY_COSTUME_COUNT,
    PLAYCAT_COUNT,
    GAIN_GOLD_COUNT,
    ANGRY_MODE_COUNT,
    PLAY_TIME_COUNT
}

public enum ETutorialOpenConditionType
{
    NONE,
    GAME_START,
    TUTORIAL_CLEAR,
    JOB_BUTTON_PRESS,
    PTJOB_BUTTON_PRESS,
    PETSHOP_BUTTON_PRESS,
    HOUSE_BUTTON_PRESS,
    CAT_POPUP_OPEN,
    PLAY_POPUP_OPEN,
    BOOK_POPUP_OPEN
}

/// <summary>
/// NONE fills the unused condition slots of a table row; no check handles it, so it counts as met.
/// </summary>
public enum EMisstionOpenConditionType
{
    NONE,
    GOLD,
    DIA,
    CAT,
    CURRENT_JOB,
    JOB,
    PTJOB,
    FURNITURE,
    CAT_COUNT,
    PLAY_TIME_COUNT,
    CAT_COSTUME,
    CAT_TOY,
    JOB_LEVEL_5,
    JOB_LEVEL_MAX,
    PTJOB_LEVEL_MAX,
    CAT_LOVE_MAX,
    CAT_PLAY_COUNT,
    CAT_PLAY_TOTAL_COUNT,
    CAT_ALLPLAY_COUNT,
    CAT_MISSION_POINT,
    CAT_ALL_COSTUME,
    CAT_ALL_GOOD
}

/// <summary>
/// DIA is the zero value, so an unset reward type reads as DIA.
/// </summary>
public enum EADRewardType
{
    DIA,
    GOODS
}

/// <summary>
/// NORMAL..PLAYSUN are the Spine clips "01".."07"; NONE clears the animation.
/// </summary>
public enum ECatAction
{
    /// <summary>
    /// Members are positional: NORMAL is 0 and PLAYSUN is 6, so each clip number is the member
    /// value plus one, and NONE must stay after the seven clip members.
    /// </summary>
    NORMAL,
    ANGRY,
    LOVE,
    HAPPY,
    PLAYBALL,
    PLAYFLY,
    PLAYSUN,
    NONE
}

public enum SOUND_BGM_TYPE
{
    SOUND_BGM_NONE,
    SOUND_BGM_TITLE,
    SOUND_BGM_GAME,
    SOUND_BGM_MISSION
}

/// <summary>
/// Each value is the position of its sound in the sound list's effectlist.
/// </summary>
public enum SOUND_EFFECT_TYPE
{
    /// <summary>
    /// Adding a sound anywhere but at the end shifts every later value, so those values then play a
    /// different effectlist entry.
    /// </summary>
    SOUND_TYPE_BTN_CLICK,
    SOUND_TYPE_BTN_CANCEL,
    SOUND_TYPE_ACCEPT_GOLD,
    SOUND_TYPE_CATPOPUP_OPEN,
    SOUND_TYPE_SUCCESS,
    SOUND_TYPE_FAIL,
    SOUND_TYPE_GAIN_DIA,
    SOUND_TYPE_MISSION_OPEN,
    SOUND_TYPE_UPGRADE_JOB,
    SPUND_TYPE_HIDEFURNITURE
}

/// <summary>
/// Positions in the sound list's directeffectlist; the cats' sounds are addressed by number.
/// </summary>
public enum SOUND_DIRECT_EFFECT_TYPE
{
}

public enum PopupType
{
    AlertPopup,
    SettingPopup,
    ShopPopup,
    CatPopup,
    PlayCatPopup,
    IndicatorPopup,
    MailBoxPopup,
    CatCafePopup,
    MissionPopup,
    BuyCatPopup,
    BuyCatResultPopup,
    TutorialPopup,
    TutoringPopup,
    CatBookPopup,
    CatMissionPopup,
    DiaryPopup,
    RebirthPopup,
    QuitPopup,
    ProloguePopup,
    HideFurniturePopup,
    MyCatPopup,
    AppLinkPopup,
    CatAniPopup
}
