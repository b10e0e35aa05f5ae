/*
 * Loads part-time job definitions from DataTable rows. Each job has a display name, an icon, an
 * upgrade cost and a profit, and the cost and profit are each given as a currency type plus a base
 * value and a per-level value. Jobs are returned by 1-based row position, either through GetData
 * or through the static GET_PTJOB helpers, which find the part_time_job instance in DataManager.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;



public class PartTimeJobDB : DataAccessor <PART_TIME_JOB_DATA,int,List<PART_TIME_JOB_DATA>>
{
    public PartTimeJobDB()
	{
		
	}

public override PART_TIME_JOB_DATA GetData(int key)
		{
			return _container[key-1];
		}
		

public override List<PART_TIME_JOB_DATA> GetContainer()
		{ 
			return _container;
		}
	
		
public override void ConstructForm(DataTable dataTable)
		{
			if( null == _container )
			{
				_container = new List<PART_TIME_JOB_DATA>();
			}
			_container.Clear();
			
         
			Debug.Log("PartTimeJobDB===========================");
			int rowCount = dataTable.keyValueSet.Length;
			for (int i = 0; i < rowCount; ++i)
			{
				Dictionary<string, string> columnValue = dataTable.keyValueSet[i];  
			
			
				PART_TIME_JOB_DATA data = new PART_TIME_JOB_DATA();
                data.index = GetInt(columnValue["index"]);
                // The name and icon are copied as raw strings without conversion, and the name
                // comes from the name_string column.
                data.name = columnValue["name_string"];
                data.upgrade_cost_type = Enums.GetCostType(columnValue["upgrade_cost_type"]);
                data.upgrade_cost_value = GetUlong(columnValue["upgrade_cost_value"]);
                // Base and per-level amounts are parsed as unsigned longs and stored separately.
                data.upgrade_cost_value_per_level = GetUlong(columnValue["upgrade_cost_value_per_level"]);
                data.profit_type = Enums.GetCostType(columnValue["profit_type"]);
                data.profit_value = GetUlong(columnValue["profit_value"]);
                data.profit_value_per_level = GetUlong(columnValue["profit_value_per_level"]);
                data.icon = columnValue["icon"];

                Print(data);

				
			
				_container.Add(data);
			}
		}

public static PART_TIME_JOB_DATA GET_PTJOB_DBDATA( int key )
    {
       return ((PartTimeJobDB)DataManager.Instance.GetData("part_time_job")).GetData(key);
    }

public static List<PART_TIME_JOB_DATA> GET_PTJOB_DB()
    {
        return ((PartTimeJobDB)DataManager.Instance.GetData("part_time_job")).GetContainer();
    }
}
