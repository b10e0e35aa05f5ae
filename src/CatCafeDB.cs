/*
 * Builds cat-cafe entries with a cost, a success reward, love changes for success and failure, a
 * cat limit and a run of percentages. Entries are served by 1-based position from the "cat_cafe"
 * DataManager entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatCafeDB : DataAccessor<CATCAFE_DATA, int, List<CATCAFE_DATA>> {


    public override CATCAFE_DATA GetData(int key)
    {
        return _container[key - 1];
    }
    
    public override List<CATCAFE_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
        {
            _container = new List<CATCAFE_DATA>();
        }

        _container.Clear();
        Debug.Log("CatCafeDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> keyValueSet = dataTable.keyValueSet[i];

            CATCAFE_DATA data = new CATCAFE_DATA();
            data.index = GetInt(keyValueSet["index"]);         
            data.name = keyValueSet["name_string"];
            data.cost_type = Enums.GetCostType(keyValueSet["cost_type"]); 
            data.cost_value = GetUlong(keyValueSet["cost_value"]);
            // The reward type is parsed with the same cost-type converter as cost_type, so both
            // columns take the same set of values.
            data.success_reward_type = Enums.GetCostType(keyValueSet["success_reward_type"]); 
            data.success_reward_value = GetUlong(keyValueSet["success_reward_value"]);
            data.success_love = GetInt(keyValueSet["success_love"]);
            data.fail_love = GetInt(keyValueSet["fail_love"]);
            data.limit_cat_count = GetInt(keyValueSet["limit_cat_count"]);
            // Reads percentage_1 through percentage_N, where N is
            // Defines.MAX_CATCAFE_PERCENTAGE_COUNT: j 0 reads percentage_1 and j 1 reads
            // percentage_2. data.percentage must already hold at least N slots, or the write
            // throws IndexOutOfRangeException.
            for (int j = 0; j < Defines.MAX_CATCAFE_PERCENTAGE_COUNT; j++)//5단계 까지
            {
                data.percentage[j] = GetFloat(keyValueSet["percentage_" + (j + 1).ToString()]);
            }
            Print(data);

            _container.Add(data); 
        }
    }

	public static CATCAFE_DATA GET_CATCAFE_DBDATA(int key)
	{
        return ((CatCafeDB)DataManager.Instance.GetData("cat_cafe")).GetData(key);
	}
    
    public static List<CATCAFE_DATA> GET_CATCAFE_DB()
    {
        return ((CatCafeDB)DataManager.Instance.GetData("cat_cafe")).GetContainer();
    }
}
