/*
 * Builds FURNITURE_DATA rows from the "furniture" table. Each row holds a purchase cost, a
 * function type and id, sell and touch flags, touch limits and a touch reward range. Rows are read
 * by 1-based position through statics that need BindData("furniture", ...) first.
 */
using UnityEngine;
using System.Collections.Generic;

public class FurnitureDB : DataAccessor<FURNITURE_DATA, int, List<FURNITURE_DATA>>
{
    public static FURNITURE_DATA GET_FURNITURE_DBDATA(int key)
    {
        return ((FurnitureDB)DataManager.Instance.GetData("furniture")).GetData(key);
    }

    public static List<FURNITURE_DATA> GET_FURNITURE_DB()
    {
        return ((FurnitureDB)DataManager.Instance.GetData("furniture")).GetContainer();
    }

    public override FURNITURE_DATA GetData(int key)
    {
        return _container[key-1];
    }

    public override List<FURNITURE_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null) _container = new List<FURNITURE_DATA>();

        // Cleared before filling, so a second ConstructForm replaces the rows rather than
        // appending to them.
        _container.Clear();

        Debug.Log("FurnitureDB===========================");

        for (int i=0; i<dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> item = dataTable.keyValueSet[i];

            FURNITURE_DATA _db_data = new FURNITURE_DATA();
            _db_data.index = GetInt(item["index"]);
            _db_data.name = item["name_string"];
            _db_data.buy_cost_type = Enums.GetCostType(item["buy_cost_type"]);
            // Costs and rewards are parsed as ulong, unlike the int costs in the shop tables, so
            // these columns can hold values beyond int range.
            _db_data.buy_cost_value = GetUlong(item["buy_cost_value"]);
            _db_data.function_type = Enums.GetFurnitureFunctionType(item["function_type"]);
            // function_id is stored as a plain number; nothing in this class resolves it to
            // another row.
            _db_data.function_id = GetInt(item["function_id"]);
            _db_data.desc = item["desc"];
            _db_data.icon = item["icon"];
            _db_data.sellable = GetBool(item["sellable"]);
            _db_data.touchable = GetBool(item["touchable"]);
            _db_data.touch_limit_count = GetInt(item["touch_limit_count"]);
            _db_data.touch_init_cooltime = GetInt(item["touch_init_cooltime"]);
            _db_data.touch_reward_type = Enums.GetCostType(item["touch_reward_type"]);
            _db_data.touch_reward_value_max = GetUlong(item["touch_reward_value_max"]);
            _db_data.touch_reward_value_min = GetUlong(item["touch_reward_value_min"]);

            Print(_db_data);
            _container.Add(_db_data);
        }
    }
}
