/*
 * Turns each row of the "shop_dia" table into a DIA_SHOP_DATA and serves the rows by 1-based
 * position or as the whole list. The static getters use the instance that DataManager stored on
 * BindData("shop_dia", ...). Without that binding, GetData returns null and the call on it throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiaShopDB : DataAccessor<DIA_SHOP_DATA, int, List<DIA_SHOP_DATA>>
{
    public static DIA_SHOP_DATA GET_DIA_SHOP_DBDATA(int key)
    {
        return ((DiaShopDB)DataManager.Instance.GetData("shop_dia")).GetData(key);
    }

    public static List<DIA_SHOP_DATA> GET_DIA_SHOP_DB()
    {
        return ((DiaShopDB)DataManager.Instance.GetData("shop_dia")).GetContainer();
    }

    /// <summary>
    /// Key 1 is the first row in table order; the index column is not matched. A key of 0, or one
    /// past the row count, throws.
    /// </summary>
    public override DIA_SHOP_DATA GetData(int key)
    {
        return _container[key-1];
    }

    public override List<DIA_SHOP_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null) _container = new List<DIA_SHOP_DATA>();

        // The list is cleared in place, so a list obtained earlier from GetContainer is emptied
        // and refilled when the table is bound again.
        _container.Clear();

        Debug.Log("DiaShopDB===========================");

        for (int i=0; i<dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> item = dataTable.keyValueSet[i];

            DIA_SHOP_DATA _db_data = new DIA_SHOP_DATA();
            _db_data.index = GetInt(item["index"]);
            _db_data.name = item["name_string"];
            _db_data.desc = item["desc"];
            _db_data.icon = item["icon"];
            _db_data.type = Enums.GetCostType(item["type"]);
            _db_data.amount = GetInt(item["amount"]);
            _db_data.cost_type = Enums.GetCostType(item["cost_type"]);
            _db_data.cost_value = GetInt(item["cost_value"]);
            _db_data.apple_productID = item["apple_productID"];
            _db_data.google_productID = item["google_productID"];

            Print(_db_data);
            _container.Add(_db_data);
        }
    }
}
