/*
 * Fills a list of furniture reward records from DataTable rows and returns them by 1-based
 * position. GetData and GetContainer see rows only after ConstructForm has run. The static helpers
 * fetch the instance registered as mission_reward_furniture in DataManager and pass the call on to
 * those methods.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;



public class MissionRewardFurnitureDB : DataAccessor <MISSION_REWARD_FURNITURE_DATA,int,List<MISSION_REWARD_FURNITURE_DATA>>
{
    public MissionRewardFurnitureDB()
	{
		
	}

public override MISSION_REWARD_FURNITURE_DATA GetData(int key)
		{
			// Lookup assumes row order follows the index column upward from 1. With rows indexed
			// 1, 2 and 3, key 2 returns the row with index 2.
			return _container[key-1];
		}
		

public override List<MISSION_REWARD_FURNITURE_DATA> GetContainer()
		{ 
			return _container;
		}
	
		
public override void ConstructForm(DataTable dataTable)
		{
			if( null == _container )
			{
				_container = new List<MISSION_REWARD_FURNITURE_DATA>();
			}
			_container.Clear();
			
         
			Debug.Log("MissionRewardFurnitureDB===========================");
			int rowCount = dataTable.keyValueSet.Length;
			for (int i = 0; i < rowCount; ++i)
			{
				Dictionary<string, string> columnValue = dataTable.keyValueSet[i];  
			
			
				MISSION_REWARD_FURNITURE_DATA data = new MISSION_REWARD_FURNITURE_DATA();
                data.index= GetInt(columnValue["index"]);
                data.isget = GetBool(columnValue["isget"]);
                data.furniture_id = GetInt(columnValue["furniture_id"]);
                data.replace_type = Enums.GetReplaceType(columnValue["replace_type"]);
                // The replacement type is mapped by Enums.GetReplaceType and its amount is parsed
                // as an unsigned long, as in the cat toy and costume tables.
                data.replace_value = GetUlong(columnValue["replace_value"]);

                Print(data);

				
			
				_container.Add(data);
			}
		}

public static MISSION_REWARD_FURNITURE_DATA GET_MISSION_REWARD_FURNITURE_DBDATA( int key )
    {
       return ((MissionRewardFurnitureDB)DataManager.Instance.GetData("mission_reward_furniture")).GetData(key);
    }

public static List<MISSION_REWARD_FURNITURE_DATA> GET_MISSION_REWARD_FURNITURE_DB()
    {
        return ((MissionRewardFurnitureDB)DataManager.Instance.GetData("mission_reward_furniture")).GetContainer();
    }
}
