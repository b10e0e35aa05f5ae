/*
 * Reads the "exchange" table into EXCHANGE_DATA rows. Each row pairs a cost type and amount to
 * give with a cost type and amount to receive. Rows are served by 1-based position, or as the live
 * list, through statics that cast what DataManager returns for "exchange".
 */
using UnityEngine;
using System.Collections.Generic;

public class ExchangeDB : DataAccessor<EXCHANGE_DATA, int, List<EXCHANGE_DATA>>
{
    public static EXCHANGE_DATA GET_EXCHANGE_DBDATA(int key)
    {
        return ((ExchangeDB)DataManager.Instance.GetData("exchange")).GetData(key);
    }

    public static List<EXCHANGE_DATA> GET_EXCHANGE_DB()
    {
        return ((ExchangeDB)DataManager.Instance.GetData("exchange")).GetContainer();
    }

    public override EXCHANGE_DATA GetData(int key)
    {
        // Key 1 is the first row; the index column is not consulted.
        return _container[key-1];
    }

    public override List<EXCHANGE_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null) _container = new List<EXCHANGE_DATA>();

        // Cleared before filling, so binding again replaces the rows rather than appending to
        // them.
        _container.Clear();

        Debug.Log("ExchangeDB===========================");

        for (int i=0; i<dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> item = dataTable.keyValueSet[i];

            EXCHANGE_DATA _db_data = new EXCHANGE_DATA();
            _db_data.index = GetInt(item["index"]);
            _db_data.name = item["name_string"];
            _db_data.from_cost_type = Enums.GetCostType(item["from_cost_type"]);
            _db_data.from_cost_value = GetInt(item["from_cost_value"]);
            _db_data.to_cost_type = Enums.GetCostType(item["to_cost_type"]);
            _db_data.to_cost_value = GetInt(item["to_cost_value"]);

            Print(_db_data);
            _container.Add(_db_data);
        }
    }
}
