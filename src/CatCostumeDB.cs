/*
 * Loads the cat costume table into a list of CAT_COSTUME_DATA, one entry per row in table order,
 * and serves entries by 1-based position. ConstructForm must run before any lookup. The static
 * helpers fetch the instance registered under "cat_costume" from DataManager and forward to
 * GetData or GetContainer.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatCostumeDB : DataAccessor<CAT_COSTUME_DATA, int, List<CAT_COSTUME_DATA>>
{
    public CatCostumeDB():base()
    {
        
    }

    //자신의 인덱스
    public override CAT_COSTUME_DATA GetData(int key)
    {
        // Keys are 1-based row positions, not the parsed index field: key 1 reads element 0, so
        // rows must be stored in index order starting at 1. Key 0, or a key above Count, throws.
        return _container[key - 1];
    }

    public override List<CAT_COSTUME_DATA> GetContainer() { return _container; }
    
    //데이터 구조 특성에 맞는 데이터 생성
    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
            _container = new List<CAT_COSTUME_DATA>();
        // Clearing the reused list makes a reload replace the previous rows instead of appending
        // to them.
        _container.Clear();
        Debug.Log("CatCostumeDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; ++i)
        {
            var data = dataTable.keyValueSet[i];
            CAT_COSTUME_DATA parsingData = new CAT_COSTUME_DATA();
            
            parsingData.index = GetInt(data["index"]);
            parsingData.name = data["name_string"];
            parsingData.cat_id = GetInt(data["cat_id"]);
            parsingData.prev_cos_index = GetInt(data["prev_cos_index"]);
            parsingData.buy_cost_type = Enums.GetCostType(data["buy_cost_type"]);
            parsingData.buy_cost_value = GetUlong(data["buy_cost_value"]);
            parsingData.cat_good = GetInt(data["cat_good"]);
            parsingData.skin = data["skin"];
            parsingData.icon = data["icon"];
            parsingData.desc = data["desc"];


            Print(parsingData);
            _container.Add(parsingData);
        }

    }

    //static get함수
    public static CAT_COSTUME_DATA GET_CAT_COSTUME_DBDATA(int key)
    {
        return ((CatCostumeDB)DataManager.Instance.GetData("cat_costume")).GetData(key);
    }

    public static List<CAT_COSTUME_DATA> GET_CAT_COSTUME_DB()
    {
        return ((CatCostumeDB)DataManager.Instance.GetData("cat_costume")).GetContainer();
    }
}
