/*
 * Parses the ad table into AD_DATA rows, converting ad_type and reward_type through Enums and the
 * reward value to int. Rows are served by 1-based position through the "ad" entry in DataManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary> 광고 데이터 </summary>
public class AdDB : DataAccessor<AD_DATA, int, List<AD_DATA>>
{
    public override AD_DATA GetData(int key)
    {
        // Positions, not the index column, select the row: key 2 returns the second loaded row
        // whatever its index value says.
        return _container[key - 1];
    }

    public override List<AD_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
        {
            _container = new List<AD_DATA>();
        }

        _container.Clear();
        Debug.Log("AdDB===========================");
        // Each DataTable row is one dictionary keyed by column header, and a row missing any
        // header read below throws KeyNotFoundException.
        for (int i = 0; i < dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> keyValueSet = dataTable.keyValueSet[i];

            AD_DATA data = new AD_DATA();
            data.index = GetInt(keyValueSet["index"]);
            data.name = keyValueSet["name_string"];
            data.desc = keyValueSet["desc"];
            data.ad_type = Enums.GetADType(keyValueSet["ad_type"]);
            data.reward_type = Enums.GetADRewardType(keyValueSet["reward_type"]);
            data.reward_value = GetInt(keyValueSet["reward_value"]);
            data.icon = keyValueSet["icon"];
           
            Print(data);

            _container.Add(data); 
        }
    }

    public static AD_DATA GET_AD_DBDATA(int key)
    {
        return ((AdDB)DataManager.Instance.GetData("ad")).GetData(key);
    }

    public static List<AD_DATA> GET_AD_DB()
    {
        return ((AdDB)DataManager.Instance.GetData("ad")).GetContainer();
    }
}
