/*
 * Reads the "shop_item" table into ITEM_SHOP_DATA rows. Each row has a name, a cost type with an
 * int amount, and a buff id. Rows are served by 1-based position, or as the live list, through
 * statics bound under "shop_item".
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemShopDB : DataAccessor<ITEM_SHOP_DATA, int, List<ITEM_SHOP_DATA>>
{
    public static ITEM_SHOP_DATA GET_ITEM_SHOP_DBDATA(int key)
    {
        return ((ItemShopDB)DataManager.Instance.GetData("shop_item")).GetData(key);
    }

    public static List<ITEM_SHOP_DATA> GET_ITEM_SHOP_DB()
    {
        return ((ItemShopDB)DataManager.Instance.GetData("shop_item")).GetContainer();
    }

    public override ITEM_SHOP_DATA GetData(int key)
    {
        // Key 1 returns the first row; the row's own index value is not compared.
        return _container[key-1];
    }

    public override List<ITEM_SHOP_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null) _container = new List<ITEM_SHOP_DATA>();

        _container.Clear();

        Debug.Log("ItemShopDB===========================");

        for (int i=0; i<dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> item = dataTable.keyValueSet[i];

            ITEM_SHOP_DATA _db_data = new ITEM_SHOP_DATA();
            _db_data.index = GetInt(item["index"]);
            _db_data.name = item["name_string"];
            _db_data.cost_type = Enums.GetCostType(item["cost_type"]);
            _db_data.cost_value = GetInt(item["cost_value"]);
            // buff_id is stored as a number; nothing in this class resolves it.
            _db_data.buff_id = GetInt(item["buff_id"]);

            Print(_db_data);
            _container.Add(_db_data);
        }
    }
}
