/*
 * Parses the cat mission table into CAT_MISSION_DATA records, filling their fixed-size context and
 * reply arrays from numbered columns. The records are served by 1-based position through the
 * DataManager entry "cat_mission".
 */
using UnityEngine;
using System.Collections.Generic;

public class CatMissionDB : DataAccessor<CAT_MISSION_DATA, int, List<CAT_MISSION_DATA>>
{
    public CatMissionDB():base()
    {
        
    }

    //자신의 인덱스
    public override CAT_MISSION_DATA GetData(int key)
    {
        // Key 1 reads element 0; keys are row positions, so the parsed index column is not
        // consulted.
        return _container[key - 1];
    }

    public override List<CAT_MISSION_DATA> GetContainer() { return _container; }

    //데이터 구조 특성에 맞는 데이터 생성
    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
            _container = new List<CAT_MISSION_DATA>();
        _container.Clear();
        Debug.Log("CatMissionDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; ++i)
        {
            var data = dataTable.keyValueSet[i];
            CAT_MISSION_DATA parsingData = new CAT_MISSION_DATA();

            parsingData.index = GetInt(data["index"]);
            parsingData.name = data["name_string"];
            parsingData.context_count = GetInt(data["context_count"]);
            // Reads every slot up to Defines.MAX_CAT_MISSION_CONTEXT_COUNT regardless of
            // context_count, so the table needs all context_string_1 to context_string_N columns;
            // slots beyond context_count still receive whatever those cells hold.
            for(int j = 0; j < Defines.MAX_CAT_MISSION_CONTEXT_COUNT; ++j)
            {
                parsingData.context[j] = data["context_string_" + (j + 1).ToString()];
            }
            parsingData.cat_id = GetInt(data["cat_id"]);
            parsingData.hint_string = data["hint_string"];
            parsingData.open_condition = GetInt(data["open_condition"]);
            parsingData.reply_count = GetInt(data["reply_count"]);
            // As with contexts, all Defines.MAX_CAT_MISSION_REPLY_COUNT reply columns are read
            // independently of reply_count. Slot j of the four arrays comes from column suffix j +
            // 1, and an empty reward cell gives reward_id 0.
            for (int j = 0; j < Defines.MAX_CAT_MISSION_REPLY_COUNT; ++j)
            {
                parsingData.reply_string[j] = data["reply_string_" + (j + 1).ToString()];
                parsingData.reply_result_string[j] = data["reply_result_string_" + (j + 1).ToString()];
                parsingData.reply_reward_string[j] = data["reply_reward_string_" + (j + 1).ToString()];
                parsingData.reward_id[j] = GetInt(data["reward_" + (j + 1).ToString()]);
            }
            Print(parsingData);
            _container.Add(parsingData);
        }

    }

    //static get함수
    public static CAT_MISSION_DATA GET_CAT_MISSION_DBDATA(int key)
    {
        return ((CatMissionDB)DataManager.Instance.GetData("cat_mission")).GetData(key);
    }

    public static List<CAT_MISSION_DATA> GET_CAT_MISSION_DB()
    {
        return ((CatMissionDB)DataManager.Instance.GetData("cat_mission")).GetContainer();
    }
}
