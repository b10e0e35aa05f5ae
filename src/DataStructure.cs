/*
 * Declares the row record classes for the game's data tables: plain classes with public fields and
 * no behaviour. The loaders derived from DataAccessor create one instance per table row and assign
 * each field from a converted cell, so a field's type decides how its cell is parsed. Array fields
 * are allocated at their Defines-sized length when an instance is created, and List fields start
 * empty, so a parser can write by slot or append without allocating first.
 */
using System.Collections.Generic;


public class GAMESETTING_DATA
{
    public string name;
    public int value;

}
/// <summary>
/// Costs and profits come as a base value plus a per-level value, each paired with an ECostType
/// naming its currency. The speech lists start empty and are kept alongside separate count fields.
/// </summary>
public class JOB_DATA
{

    public int index;
    public string name;
    public ECostType upgrade_cost_type;
    public ulong upgrade_cost_value;
    public ulong upgrade_cost_value_per_level;
    public ECostType profit_type;
    public ulong profit_value;
    public ulong profit_value_per_level;  
    public int drop_cat_love;
    public List<string> speech = new List<string>();
    public int speech_count;
    public string boss_name;
    public List<string> boss_speech = new List<string>();   
    public int boss_speech_count;
    public bool isboss;
    public string icon;
    public string boss_icon;
    public string image;
}
/// <summary>
/// Same cost and profit layout as JOB_DATA, without the speech, boss and image fields.
/// </summary>
public class PART_TIME_JOB_DATA
{

    public int index;
    public string name;
    public ECostType upgrade_cost_type;
    public ulong upgrade_cost_value;
    public ulong upgrade_cost_value_per_level;
    public ECostType profit_type;
    public ulong profit_value;
    public ulong profit_value_per_level;
    public string icon;    
    
}
/// <summary>
/// Filled by CatDB.ConstructForm. The toy array has Defines.MAX_CAT_TOY_COUNT slots and the
/// touch_angry and find arrays have three each, matching the loop bounds in that parser. Changing a
/// size here needs the same change there, or the parser will index out of range or leave slots at
/// their default.
/// </summary>
public class CAT_DATA
{
    public int index;
    public string name;
    /// <summary>
    /// Currency amounts use ulong, so a negative number in such a cell makes ulong.Parse throw.
    /// </summary>
    public ECostType buy_cost_type;
    public ulong buy_cost_value;
    public ECostType play_cost_type;
    public ulong play_cost_value;
    public ECostType depression_cost_type_1;
    public ulong depression_cost_value_1;
    public ECostType depression_cost_type_2;
    public ulong depression_cost_value_2;
    public int min_dia_cooltime;
    public int max_dia_cooltime;
    public string image;
    public string icon;
    public string model;
    public float size;
    public string nickname;
    public string birthday;
    public string kind;
    public string gender; 
    public string desc;
    public string desc_buy;
    public int[] toy = new int[Defines.MAX_CAT_TOY_COUNT];
    public int play_success_love;
    public ulong play_success_dia;
    public int play_fail_love;
    public ulong play_fail_dia;
    public int play_draw_love;
    public ulong play_draw_dia;
    public int sound_index;
    public string facebook_image;
    public int touch_gold_percent;
    public ulong touch_gold_value_min;
    public ulong touch_gold_value_max;
    public ulong touch_dia_value;
    public int[] touch_angry_count = new int[3];
    public int[] touch_angry_percent = new int[3];
    public int touch_angry_cooltime;
    public EFindCatType[] find_type = new EFindCatType[3];
    public ulong[] find_value = new ulong[3];
    public int[] find_percent = new int[3];
    public string cat_tail;
    public string cat_head;
}

/// <summary>
/// Filled by CatCostumeDB; name comes from the name_string column rather than a name column.
/// </summary>
public class CAT_COSTUME_DATA
{
    public int index;
    public string name;
    public int cat_id;
    public int prev_cos_index;
    public ECostType buy_cost_type;
    public ulong buy_cost_value;
    public int cat_good;
    public string skin;
    public string icon;
    public string desc;
}
/// <summary>
/// Filled by CatToyDB; function_type is converted from text by Enums.GetCatToyFunctionType.
/// </summary>
public class CAT_TOY_DATA
{
    public int index;
    public string name;
    public ECostType buy_cost_type;
    public ulong buy_cost_value;
    public ECatToyFunctionType function_type;
    public int function_value;
    public string icon;
    public string desc;
}
/// <summary>
/// Filled by CatHideDB, whose count lookup relies on these rows being stored by position from zero
/// cats upward.
/// </summary>
public class CAT_HIDE_DATA
{
    public int index;
    public int cat_count;
    public int time_min;
    public int time_max;
}
public class AD_DATA
{
    public int index;
    public string name;
    public string desc;
    public EADType ad_type;
    public EADRewardType reward_type;
    public int reward_value;
    public string icon;
}

/// <summary>
/// Unlike most cost fields here, the exchange amounts are int rather than ulong.
/// </summary>
public class EXCHANGE_DATA
{
    public int index;
    public string name;
    public ECostType from_cost_type;
    public int from_cost_value;
    public ECostType to_cost_type;
    public int to_cost_value;
}

/// <summary>
/// Keeps one product id string per store, in apple_productID and google_productID.
/// </summary>
public class DIA_SHOP_DATA
{
    public int index;
    public string name;
    public string desc;
    public string icon;
    public ECostType type;
    public int amount;
    public ECostType cost_type;
    public int cost_value;
    public string apple_productID;
    public string google_productID;
}
public class ITEM_SHOP_DATA
{
    public int index;
    public string name;
    public ECostType cost_type;
    public int cost_value;
    public int buff_id;
}

/// <summary>
/// Filled by CatPlayDB; the three ids are stored as plain ints, with 0 for an empty cell.
/// </summary>
public class CAT_PLAY_DATA
{
    public int index;
    public string name;  
    public int success_id;
    public int fail_id;
    public int draw_id;
    public string icon;
}
public class ACHIEVEMENT_DATA
{
    public int index;
    public string name;
    public EAchievementType type;
    public ulong clear_count;
    public string gid;
}
/// <summary>
/// Touch reward bounds are a max and min ulong pair declared max first; sellable and touchable are
/// plain flags.
/// </summary>
public class FURNITURE_DATA
{
    public int index;
    public string name;
    public ECostType buy_cost_type;
    public ulong buy_cost_value;
    public EFurnitureFunctionType function_type;
    public int function_id;
    public string desc;
    public string icon;

    public bool sellable;
    public bool touchable;
    public int touch_limit_count;
    public int touch_init_cooltime;
    public ECostType touch_reward_type;
    public ulong touch_reward_value_max;    
    public ulong touch_reward_value_min;
}

public class FURNITURE_FUNCTION_DATA
{
    public int index;
    public int min_cooltime;
    public int max_cootime;
    public ECostType type;
    public ulong amount;
}
public class CATCAFE_DATA
{
    public int index;
    public string name;
    public ECostType cost_type;
    public ulong cost_value;
    public ECostType success_reward_type;
    public ulong success_reward_value;
    public int success_love;
    public int fail_love;
    public int limit_cat_count;
    /// <summary>
    /// Allocated with Defines.MAX_CATCAFE_PERCENTAGE_COUNT slots per instance.
    /// </summary>
    public float[] percentage = new float[Defines.MAX_CATCAFE_PERCENTAGE_COUNT];    
}

/// <summary>
/// The four reply arrays are all sized by Defines.MAX_MISSION_REPLY_COUNT, and reply_count is held
/// separately from that fixed length.
/// </summary>
public class MISSION_DATA
{
    public int index;
    public string name;
    public string context;
    public int open_condition;
    public int reply_count;
    public string[] reply_string = new string[Defines.MAX_MISSION_REPLY_COUNT];
    public string[] reply_result_string = new string[Defines.MAX_MISSION_REPLY_COUNT];
    public string[] reply_reward_string = new string[Defines.MAX_MISSION_REPLY_COUNT];
    public int[] reward_id = new int[Defines.MAX_MISSION_REPLY_COUNT];
    public int category;
    public string character_name;
    public string character_image;
}

public class MISSION_OPEN_CONDITION_DATA
{
    public int index;
    /// <summary>
    /// The type and value lists start empty and grow independently; nothing here ties their lengths
    /// together.
    /// </summary>
    public List<EMisstionOpenConditionType> type = new List<EMisstionOpenConditionType>();
    public List<int> value = new List<int>();
}

public class MISSION_REWARD_DATA
{
    public int index;
    public EMissionRewardType type;
    public int value;
    public bool ani;
    public bool ishappy;
    public int cat1_id;
    public int cat2_id;
}
/// <summary>
/// targetlist starts as an empty List, so entries can be added without a null check.
/// </summary>
public class MISSION_REWARD_CATLOVE_DATA
{
    public int index;
    public bool ispercent;
    public int love;
    public List<int> targetlist = new List<int>();
}

/// <summary>
/// The furniture, cat toy and cat costume reward classes share one shape: an id, an isget flag and
/// a replacement given as an EReplaceType with a ulong amount.
/// </summary>
public class MISSION_REWARD_FURNITURE_DATA
{
    public int index;
    public bool isget;
    public int furniture_id;
    public EReplaceType replace_type;
    public ulong replace_value;
}
public class MISSION_REWARD_CATTOY_DATA
{
    public int index;
    public bool isget;
    public int cattoy_id;
    public EReplaceType replace_type;
    public ulong replace_value;
}
public class MISSION_REWARD_CATCOSTUME_DATA
{
    public int index;
    public bool isget;
    public int costume_id;
    public EReplaceType replace_type;
    public ulong replace_value;
}
public class BUFF_DATA
{
    public int index;
    public EBuffType type;
    public int time;
    public int value;
}

public class TUTORIAL_DATA
{
    public int index;
    public ETutorialOpenConditionType open_type;
    public int open_value;
    public string context;
}

/// <summary>
/// Filled by CatMissionDB, which writes every slot of context up to
/// Defines.MAX_CAT_MISSION_CONTEXT_COUNT and every slot of the four reply arrays up to
/// Defines.MAX_CAT_MISSION_REPLY_COUNT. context_count and reply_count are stored apart from those
/// fixed lengths.
/// </summary>
public class CAT_MISSION_DATA
{
    public int index;
    public string name;
    public int context_count;
    public string[] context = new string[Defines.MAX_CAT_MISSION_CONTEXT_COUNT];
    public int cat_id;
    public string hint_string;
    public int open_condition;
    public int reply_count;
    public string[] reply_string = new string[Defines.MAX_CAT_MISSION_REPLY_COUNT];
    public string[] reply_result_string = new string[Defines.MAX_CAT_MISSION_REPLY_COUNT];
    public string[] reply_reward_string = new string[Defines.MAX_CAT_MISSION_REPLY_COUNT];
    public int[] reward_id = new int[Defines.MAX_CAT_MISSION_REPLY_COUNT];
}

/// <summary>
/// Filled by CatMissionRewardDB; type comes from the reward_type column and value from
/// reward_value.
/// </summary>
public class CAT_MISSION_REWARD_DATA
{
    public int index;
    public EMissionRewardType type;
    public int value;
    public int cat_mission_point;
}

/// <summary>
/// teller_icon and teller_context are separate lists that start empty.
/// </summary>
public class DIARY_DATA
{
    public int index;
    public string name;
    public List<string> teller_icon = new List<string>();
    public List<string> teller_context = new List<string>();
    public int category;
    public int open_condition;
    public int cat_id;
    public string bg;
}


public class APPLINK_DATA
{
    public int index;
    public string name;
    public string ios;
    public string android;
    public string icon;
}
