/*
 * Reads mission reward rows into records and returns them by 1-based position. Each record carries
 * a reward type and value, an animation flag, a happy flag and two cat ids. The static helpers
 * fetch the mission_reward entry from DataManager and cast it to this class.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;



public class MissionRewardDB : DataAccessor <MISSION_REWARD_DATA,int,List<MISSION_REWARD_DATA>>
{
    public MissionRewardDB()
	{
		
	}

public override MISSION_REWARD_DATA GetData(int key)
		{
			// Key 1 maps to element 0, so valid keys run from 1 to the number of rows loaded.
			return _container[key-1];
		}
		

public override List<MISSION_REWARD_DATA> GetContainer()
		{ 
			return _container;
		}
	
		
public override void ConstructForm(DataTable dataTable)
		{
			if( null == _container )
			{
				_container = new List<MISSION_REWARD_DATA>();
			}
			_container.Clear();
			
         
			Debug.Log("MissionRewardDB===========================");
			int rowCount = dataTable.keyValueSet.Length;
			for (int i = 0; i < rowCount; ++i)
			{
				Dictionary<string, string> columnValue = dataTable.keyValueSet[i];  
			
			
				MISSION_REWARD_DATA data = new MISSION_REWARD_DATA();
                data.index = GetInt(columnValue["index"]);
                // Column names differ from field names here: reward_type, reward_value and
                // reward_ani fill type, value and ani.
                data.type = Enums.GetMissionRewardType(columnValue["reward_type"]);
                data.value = GetInt(columnValue["reward_value"]);
                data.ani = GetBool(columnValue["reward_ani"]);
                data.ishappy = GetBool(columnValue["ishappy"]);
                data.cat1_id = GetInt(columnValue["cat1_id"]);
                data.cat2_id = GetInt(columnValue["cat2_id"]);


                Print(data);

				
			
				_container.Add(data);
			}
		}

public static MISSION_REWARD_DATA GET_MISSION_REWARD_DBDATA( int key )
    {
       return ((MissionRewardDB)DataManager.Instance.GetData("mission_reward")).GetData(key);
    }

public static List<MISSION_REWARD_DATA> GET_MISSION_REWARD_DB()
    {
        return ((MissionRewardDB)DataManager.Instance.GetData("mission_reward")).GetContainer();
    }
}
