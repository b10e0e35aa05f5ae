/*
 * Builds cat love reward records from DataTable rows, storing each row's index, percent flag, love
 * amount and the cats it targets. Records are read back by 1-based row position, either directly
 * or through static helpers that fetch the mission_reward_catlove instance from DataManager.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;



public class MissionRewardCatLoveDB : DataAccessor <MISSION_REWARD_CATLOVE_DATA,int,List<MISSION_REWARD_CATLOVE_DATA>>
{
    public MissionRewardCatLoveDB()
	{
		
	}

public override MISSION_REWARD_CATLOVE_DATA GetData(int key)
		{
			return _container[key-1];
		}
		

public override List<MISSION_REWARD_CATLOVE_DATA> GetContainer()
		{ 
			return _container;
		}
	
		
public override void ConstructForm(DataTable dataTable)
		{
			if( null == _container )
			{
				_container = new List<MISSION_REWARD_CATLOVE_DATA>();
			}
			_container.Clear();
			
         
			Debug.Log("MissionRewardCatLoveDB===========================");
			int rowCount = dataTable.keyValueSet.Length;
			for (int i = 0; i < rowCount; ++i)
			{
				Dictionary<string, string> columnValue = dataTable.keyValueSet[i];  
			
			
				MISSION_REWARD_CATLOVE_DATA data = new MISSION_REWARD_CATLOVE_DATA();
                data.index = GetInt(columnValue["index"]);
                data.ispercent = GetBool(columnValue["ispercent"]);
                data.love = GetInt(columnValue["love"]);

                // Scans the columns cat_1 through cat_15 (j stops before 16) and records the
                // number of each flagged cat. For example, if only cat_3 and cat_7 are set,
                // targetlist holds 3 and 7. Every one of these columns must exist in the row.
                for (int j = 1; j < 16; j++)
                {
                    if(GetBool(columnValue["cat_" + j.ToString()]))
                    {
                        data.targetlist.Add(j);
                    }
                }
                                
                    

                Print(data);

				
			
				_container.Add(data);
			}
		}

public static MISSION_REWARD_CATLOVE_DATA GET_MISSION_REWARD_CATLOVE_DBDATA( int key )
    {
       return ((MissionRewardCatLoveDB)DataManager.Instance.GetData("mission_reward_catlove")).GetData(key);
    }

public static List<MISSION_REWARD_CATLOVE_DATA> GET_MISSION_REWARD_CATLOVE_DB()
    {
        return ((MissionRewardCatLoveDB)DataManager.Instance.GetData("mission_reward_catlove")).GetContainer();
    }
}
