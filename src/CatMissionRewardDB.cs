/*
 * Loads the cat mission reward table, converting reward_type through Enums.GetMissionRewardType
 * and reading reward_value and cat_mission_point as integers. The CAT_MISSION_REWARD_DATA records
 * are served by 1-based position via the DataManager entry "cat_mission_reward".
 */
using UnityEngine;
using System.Collections.Generic;

public class CatMissionRewardDB : DataAccessor<CAT_MISSION_REWARD_DATA, int, List<CAT_MISSION_REWARD_DATA>>
{
    public CatMissionRewardDB():base()
    {
        
    }

    //자신의 인덱스
    public override CAT_MISSION_REWARD_DATA GetData(int key)
    {
        // Lookup is by row position: key 5 returns element 4, so rows must appear in index order
        // starting at 1.
        return _container[key - 1];
    }

    public override List<CAT_MISSION_REWARD_DATA> GetContainer() { return _container; }

    //데이터 구조 특성에 맞는 데이터 생성
    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
            _container = new List<CAT_MISSION_REWARD_DATA>();
        // Clearing first means a second ConstructForm call replaces the table rather than doubling
        // it.
        _container.Clear();
        Debug.Log("CatMissionRewardDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; ++i)
        {
            var data = dataTable.keyValueSet[i];
            CAT_MISSION_REWARD_DATA parsingData = new CAT_MISSION_REWARD_DATA();

            // An empty cell yields 0 for each numeric column; a non-numeric cell makes int.Parse
            // throw and stops the load.
            parsingData.index = GetInt(data["index"]);
            parsingData.type = Enums.GetMissionRewardType(data["reward_type"]);
            parsingData.value = GetInt(data["reward_value"]);
            parsingData.cat_mission_point = GetInt(data["cat_mission_point"]);
            Print(parsingData);
            _container.Add(parsingData);

        }
    }

    //static get함수
    public static CAT_MISSION_REWARD_DATA GET_CAT_MISSION_REWARD_DBDATA(int key)
    {
        return ((CatMissionRewardDB)DataManager.Instance.GetData("cat_mission_reward")).GetData(key);
    }

    public static List<CAT_MISSION_REWARD_DATA> GET_CATMISSION_REWARD_DB()
    {
        return ((CatMissionRewardDB)DataManager.Instance.GetData("cat_mission_reward")).GetContainer();
    }
}
