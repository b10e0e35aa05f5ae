/*
 * Loads tutorial steps from DataTable rows and returns them by 1-based row position. Each step has
 * an open condition type, an open condition value and a context string. The static helpers look up
 * the tutorial instance in DataManager.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;



public class TutorialDB : DataAccessor <TUTORIAL_DATA,int,List<TUTORIAL_DATA>>
{
    public TutorialDB()
	{
		
	}

public override TUTORIAL_DATA GetData(int key)
		{
			// Key 1 returns the first row loaded.
			return _container[key-1];
		}
		

public override List<TUTORIAL_DATA> GetContainer()
		{ 
			return _container;
		}
	
		
public override void ConstructForm(DataTable dataTable)
		{
			if( null == _container )
			{
				_container = new List<TUTORIAL_DATA>();
			}
			_container.Clear();
			
         
			Debug.Log("TutorialDB===========================");
			int rowCount = dataTable.keyValueSet.Length;
			for (int i = 0; i < rowCount; ++i)
			{
				Dictionary<string, string> columnValue = dataTable.keyValueSet[i];  
			
			
				TUTORIAL_DATA data = new TUTORIAL_DATA();
                data.index = GetInt(columnValue["index"]);
                // The open_condition_type and open_condition_value columns fill open_type and
                // open_value, and the type goes through Enums.GetTutorialOpenConditionType.
                data.open_type = Enums.GetTutorialOpenConditionType(columnValue["open_condition_type"]);
                data.open_value = GetInt(columnValue["open_condition_value"]);
                data.context = columnValue["context"];

                Print(data);

				
			
				_container.Add(data);
			}
		}

public static TUTORIAL_DATA GET_TUTORIAL_DBDATA( int key )
    {
       return ((TutorialDB)DataManager.Instance.GetData("tutorial")).GetData(key);
    }

public static List<TUTORIAL_DATA> GET_TUTORIAL_DB()
    {
        return ((TutorialDB)DataManager.Instance.GetData("tutorial")).GetContainer();
    }
}
