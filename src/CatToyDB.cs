/*
 * Parses the cat toy table into CAT_TOY_DATA records, converting cost and function types through
 * Enums and numeric cells through the shared helpers. Records are served by 1-based position via
 * the DataManager entry "cat_toy", and ConstructForm has to run before any static lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatToyDB : DataAccessor<CAT_TOY_DATA, int, List<CAT_TOY_DATA>>
{
    public CatToyDB() : base()
    {

    }

    //자신의 인덱스
    public override CAT_TOY_DATA GetData(int key)
    {
        // Row position, not the index column, decides the result: key 2 reads element 1.
        return _container[key - 1];
    }

    public override List<CAT_TOY_DATA> GetContainer() { return _container; }

    //데이터 구조 특성에 맞는 데이터 생성
    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
            _container = new List<CAT_TOY_DATA>();
        // Reusing the list and clearing it keeps one list instance across reloads.
        _container.Clear();
        Debug.Log("CatToyDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; ++i)
        {
            var data = dataTable.keyValueSet[i];
            CAT_TOY_DATA parsingData = new CAT_TOY_DATA();

            parsingData.index = GetInt(data["index"]);
            parsingData.name = data["name_string"];
            parsingData.buy_cost_type = Enums.GetCostType(data["buy_cost_type"]);
            parsingData.buy_cost_value = GetUlong(data["buy_cost_value"]);
            parsingData.function_type = Enums.GetCatToyFunctionType(data["function_type"]);
            parsingData.function_value = GetInt(data["function_value"]);
            parsingData.icon = data["icon"];
            parsingData.desc = data["desc"];

            Print(parsingData);
            _container.Add(parsingData);
        }

    }

    //static get함수
    public static CAT_TOY_DATA GET_CAT_TOY_DBDATA(int key)
    {
        // The cast throws if the object registered as "cat_toy" is of another type.
        return ((CatToyDB)DataManager.Instance.GetData("cat_toy")).GetData(key);
    }

    public static List<CAT_TOY_DATA> GET_CAT_TOY_DB()
    {
        return ((CatToyDB)DataManager.Instance.GetData("cat_toy")).GetContainer();
    }
}
