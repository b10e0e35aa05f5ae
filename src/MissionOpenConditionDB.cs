/*
 * Turns each "mission_open_condition" row into a MISSION_OPEN_CONDITION_DATA holding parallel
 * lists of condition types and values. Rows are read by 1-based position through statics bound
 * under "mission_open_condition".
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionOpenConditionDB : DataAccessor<MISSION_OPEN_CONDITION_DATA, int, List<MISSION_OPEN_CONDITION_DATA>>
{
    public static MISSION_OPEN_CONDITION_DATA GET_MISSION_OPEN_CONDITION_DBDATA(int key)
    {
        return ((MissionOpenConditionDB)DataManager.Instance.GetData("mission_open_condition")).GetData(key);
    }

    public static List<MISSION_OPEN_CONDITION_DATA> GET_MISSION_OPEN_CONDITION_DB()
    {
        return ((MissionOpenConditionDB)DataManager.Instance.GetData("mission_open_condition")).GetContainer();
    }

    public override MISSION_OPEN_CONDITION_DATA GetData(int key)
    {
        // Key N is the Nth row in table order; out-of-range keys throw.
        return _container[key-1];
    }

    public override List<MISSION_OPEN_CONDITION_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null) _container = new List<MISSION_OPEN_CONDITION_DATA>();

        _container.Clear();

        Debug.Log("MissionOpenConditionDB===========================");

        for (int i=0; i<dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> item = dataTable.keyValueSet[i];

            MISSION_OPEN_CONDITION_DATA _db_data = new MISSION_OPEN_CONDITION_DATA();
            _db_data.index = GetInt(item["index"]);

            // Adds exactly Defines.MAX_MISSION_OPEN_CONDITION_COUNT entries to each list, unused
            // columns included. So type[n] and value[n] describe the same condition, and both
            // lists have the same length.
            for (int j=0; j<Defines.MAX_MISSION_OPEN_CONDITION_COUNT; j++)
            {
                _db_data.type.Add(Enums.GetMissionOpenConditionType(item["type_"+(j+1)]));
                _db_data.value.Add(GetInt(item["value_"+(j+1)]));
            }
            Print(_db_data);
            _container.Add(_db_data);
        }
    }
}
