/*
 * Turns each "furniture_function" row into a FURNITURE_FUNCTION_DATA holding a cooldown range, a
 * reward type and a ulong amount. The rows are served by 1-based position or as the shared list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Typed access to the "furniture_function" table.
/// </summary>
public class FurnitureFunctionDB : DataAccessor<FURNITURE_FUNCTION_DATA, int, List<FURNITURE_FUNCTION_DATA>>
{
    public static FURNITURE_FUNCTION_DATA GET_FURNITURE_FUNCTION_DBDATA(int key)
    {
        // Throws if DataManager holds nothing for "furniture_function", or holds an accessor of
        // another type.
        return ((FurnitureFunctionDB)DataManager.Instance.GetData("furniture_function")).GetData(key);
    }

    public static List<FURNITURE_FUNCTION_DATA> GET_FURNITURE_FUNCTION_DB()
    {
        return ((FurnitureFunctionDB)DataManager.Instance.GetData("furniture_function")).GetContainer();
    }

    public override FURNITURE_FUNCTION_DATA GetData(int key)
    {
        return _container[key-1];
    }

    public override List<FURNITURE_FUNCTION_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null) _container = new List<FURNITURE_FUNCTION_DATA>();

        // Cleared in place, so lists handed out earlier see the new rows.
        _container.Clear();

        Debug.Log("FurnitureFunctionDB===========================");

        for (int i=0; i<dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> item = dataTable.keyValueSet[i];

            FURNITURE_FUNCTION_DATA _db_data = new FURNITURE_FUNCTION_DATA();
            _db_data.index = GetInt(item["index"]);
            _db_data.min_cooltime = GetInt(item["min_cooltime"]);
            // The column is read under the exact key max_cootime, so each row must contain that
            // key.
            _db_data.max_cootime = GetInt(item["max_cootime"]);
            _db_data.type = Enums.GetCostType(item["type"]);
            _db_data.amount = GetUlong(item["amount"]);

            Print(_db_data);
            _container.Add(_db_data);
        }
    }
}
