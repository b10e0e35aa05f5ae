/*
 * Loads achievement rows from a DataTable into a list and serves them by 1-based position.
 * ConstructForm must run before any lookup, and the static helpers fetch the instance registered
 * under "achievement" in DataManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary> 업적 데이터 </summary>
public class AchievementDB : DataAccessor<ACHIEVEMENT_DATA, int, List<ACHIEVEMENT_DATA>>
{
    public override ACHIEVEMENT_DATA GetData(int key)
    {
        // Keys are 1-based row positions, not the index column: key 1 returns the first loaded
        // row, and key 0 or a key above the row count throws ArgumentOutOfRangeException.
        return _container[key - 1];
    }

    public override List<ACHIEVEMENT_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
        {
            _container = new List<ACHIEVEMENT_DATA>();
        }

        // Clearing makes a reload replace the rows instead of appending to them.
        _container.Clear();
        Debug.Log("AchievementDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> keyValueSet = dataTable.keyValueSet[i];

            ACHIEVEMENT_DATA data = new ACHIEVEMENT_DATA();
            data.index = GetInt(keyValueSet["index"]);
            data.name = keyValueSet["name_string"];
            data.type = Enums.GetAchievementType(keyValueSet["type"]);
            data.clear_count = GetUlong(keyValueSet["clear_count"]);
            data.gid = keyValueSet["google_id"];

            Print(data);

            _container.Add(data); 
        }
    }


    public static ACHIEVEMENT_DATA GET_ACHIEVEMENT_DBDATA(int key)
    {
        return ((AchievementDB)DataManager.Instance.GetData("achievement")).GetData(key);
    }

    public static List<ACHIEVEMENT_DATA> GET_ACHIEVEMENT_DB()
    {
        return ((AchievementDB)DataManager.Instance.GetData("achievement")).GetContainer();
    }
}
