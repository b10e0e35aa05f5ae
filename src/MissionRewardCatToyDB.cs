/*
 * Loads cat toy reward rows into a list of records. The replacement type is read through
 * Enums.GetReplaceType and the replacement amount is parsed as an unsigned long. Static helpers
 * look up the instance registered as mission_reward_cattoy in DataManager and read from it.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;



public class MissionRewardCatToyDB : DataAccessor <MISSION_REWARD_CATTOY_DATA,int,List<MISSION_REWARD_CATTOY_DATA>>
{
    public MissionRewardCatToyDB()
	{
		
	}

public override MISSION_REWARD_CATTOY_DATA GetData(int key)
		{
			// Lookup is by position: key n returns the nth row loaded, so valid keys run from 1 to
			// the row count.
			return _container[key-1];
		}
		

public override List<MISSION_REWARD_CATTOY_DATA> GetContainer()
		{ 
			return _container;
		}
	
		
public override void ConstructForm(DataTable dataTable)
		{
			if( null == _container )
			{
				_container = new List<MISSION_REWARD_CATTOY_DATA>();
			}
			// Emptied before filling so that reloading the table replaces the earlier rows.
			_container.Clear();
			
         
			Debug.Log("MissionRewardCatToyDB===========================");
			int rowCount = dataTable.keyValueSet.Length;
			for (int i = 0; i < rowCount; ++i)
			{
				Dictionary<string, string> columnValue = dataTable.keyValueSet[i];  
			
			
				MISSION_REWARD_CATTOY_DATA data = new MISSION_REWARD_CATTOY_DATA();
                data.index= GetInt(columnValue["index"]);
                data.isget = GetBool(columnValue["isget"]);
                data.cattoy_id = GetInt(columnValue["cattoy_id"]);
                data.replace_type = Enums.GetReplaceType(columnValue["replace_type"]);
                data.replace_value = GetUlong(columnValue["replace_value"]);

                Print(data);

				
			
				_container.Add(data);
			}
		}

public static MISSION_REWARD_CATTOY_DATA GET_MISSION_REWARD_CATTOY_DBDATA( int key )
    {
       return ((MissionRewardCatToyDB)DataManager.Instance.GetData("mission_reward_cattoy")).GetData(key);
    }

public static List<MISSION_REWARD_CATTOY_DATA> GET_MISSION_REWARD_CATTOY_DB()
    {
        return ((MissionRewardCatToyDB)DataManager.Instance.GetData("mission_reward_cattoy")).GetContainer();
    }
}
