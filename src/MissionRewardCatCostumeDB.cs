/*
 * Turns the rows of a DataTable into a list of costume reward records and serves them by a 1-based
 * key. ConstructForm fills the list, and GetData and GetContainer read it. The two static helpers
 * find the instance registered under mission_reward_catcostume in DataManager and cast it before
 * reading.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;



public class MissionRewardCatCostumeDB : DataAccessor <MISSION_REWARD_CATCOSTUME_DATA,int,List<MISSION_REWARD_CATCOSTUME_DATA>>
{
    public MissionRewardCatCostumeDB()
	{
		
	}

public override MISSION_REWARD_CATCOSTUME_DATA GetData(int key)
		{
			// Keys start at 1 and map by row position, so key 1 returns the first row read. This
			// matches the index column only while rows arrive in index order with no gaps.
			return _container[key-1];
		}
		

public override List<MISSION_REWARD_CATCOSTUME_DATA> GetContainer()
		{ 
			return _container;
		}
	
		
public override void ConstructForm(DataTable dataTable)
		{
			if( null == _container )
			{
				_container = new List<MISSION_REWARD_CATCOSTUME_DATA>();
			}
			// Clearing first lets a second load replace the rows instead of appending to them.
			_container.Clear();
			
         
			Debug.Log("MissionRewardCatCostumeDB===========================");
			int rowCount = dataTable.keyValueSet.Length;
			for (int i = 0; i < rowCount; ++i)
			{
				Dictionary<string, string> columnValue = dataTable.keyValueSet[i];  
			
			
				MISSION_REWARD_CATCOSTUME_DATA data = new MISSION_REWARD_CATCOSTUME_DATA();
                data.index= GetInt(columnValue["index"]);
                data.isget = GetBool(columnValue["isget"]);
                data.costume_id = GetInt(columnValue["costume_id"]);
                data.replace_type = Enums.GetReplaceType(columnValue["replace_type"]);
                data.replace_value = GetUlong(columnValue["replace_value"]);

                Print(data);

				
			
				_container.Add(data);
			}
		}

public static MISSION_REWARD_CATCOSTUME_DATA GET_MISSION_REWARD_CATCOSTUME_DBDATA( int key )
    {
       return ((MissionRewardCatCostumeDB)DataManager.Instance.GetData("mission_reward_catcostume")).GetData(key);
    }

public static List<MISSION_REWARD_CATCOSTUME_DATA> GET_MISSION_REWARD_CATCOSTUME_DB()
    {
        return ((MissionRewardCatCostumeDB)DataManager.Instance.GetData("mission_reward_catcostume")).GetContainer();
    }
}
