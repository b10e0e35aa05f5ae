/*
 * Builds MISSION_DATA rows from the "mission" table. Each row holds an open condition, context
 * text, replies, and category and character data. There are up to Defines.MAX_MISSION_REPLY_COUNT
 * replies, each with result text, reward text and a reward id. Rows are served by 1-based position
 * through statics bound under "mission".
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionDB : DataAccessor<MISSION_DATA, int, List<MISSION_DATA>>
{
    public static MISSION_DATA GET_MISSION_DBDATA(int key)
    {
        return ((MissionDB)DataManager.Instance.GetData("mission")).GetData(key);
    }

    public static List<MISSION_DATA> GET_MISSION_DB()
    {
        return ((MissionDB)DataManager.Instance.GetData("mission")).GetContainer();
    }

    public override MISSION_DATA GetData(int key)
    {
        return _container[key-1];
    }

    public override List<MISSION_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null) _container = new List<MISSION_DATA>();

        _container.Clear();

        Debug.Log("MissionDB===========================");

        for (int i=0; i<dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> item = dataTable.keyValueSet[i];

            MISSION_DATA _db_data = new MISSION_DATA();
            _db_data.index = GetInt(item["index"]);
            _db_data.name = item["name_string"];
            _db_data.open_condition = GetInt(item["open_condition"]);
            _db_data.context = item["context_string"];
            // reply_count is stored as given, separately from the reply slots filled below.
            _db_data.reply_count = GetInt(item["reply_count"]);
            
            // The loop always walks the full reply limit, not reply_count. So every reply_*_N and
            // reward_N column must exist in each row, even when unused. Writes go by position into
            // the reply arrays, which must hold at least that many slots.
            for (int j=0; j<Defines.MAX_MISSION_REPLY_COUNT; j++)
            {
                _db_data.reply_string[j] = item["reply_string_"+(j+1)];
                _db_data.reply_result_string[j] = item["reply_result_string_"+(j+1)];
                _db_data.reply_reward_string[j] = item["reply_reward_string_"+(j+1)];
                _db_data.reward_id[j] = GetInt(item["reward_"+(j+1)]);
            }
            _db_data.category = GetInt(item["category"]);
            _db_data.character_name = item["character_name_string"];
            _db_data.character_image = item["character_image"];

            Print(_db_data);
            _container.Add(_db_data);
        }
    }
}
