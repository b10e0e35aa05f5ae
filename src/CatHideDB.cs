/*
 * Loads the cat hide table of cat counts and time ranges into CAT_HIDE_DATA records and serves
 * them by 1-based position, either directly or by cat count. The static helpers go through the
 * DataManager entry "cat_hide".
 */
using UnityEngine;
using System.Collections.Generic;

public class CatHideDB : DataAccessor<CAT_HIDE_DATA, int, List<CAT_HIDE_DATA>>
{
    public CatHideDB():base()
    {
        
    }

    //자신의 인덱스
    public override CAT_HIDE_DATA GetData(int key)
    {
        return _container[key - 1];
    }

    public override List<CAT_HIDE_DATA> GetContainer() { return _container; }

    //데이터 구조 특성에 맞는 데이터 생성
    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
            _container = new List<CAT_HIDE_DATA>();
        _container.Clear();
        Debug.Log("CatHideDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; ++i)
        {
            var data = dataTable.keyValueSet[i];
            CAT_HIDE_DATA parsingData = new CAT_HIDE_DATA();

            parsingData.index = GetInt(data["index"]);
            parsingData.cat_count  = GetInt(data["cat_count"]);
            parsingData.time_min = GetInt(data["time_min"]);
            parsingData.time_max = GetInt(data["time_max"]);
            Print(parsingData);
            _container.Add(parsingData);
        }

    }

    //static get함수
    public static CAT_HIDE_DATA GET_CAT_HIDE_DBDATA(int key)
    {
        return ((CatHideDB)DataManager.Instance.GetData("cat_hide")).GetData(key);
    }

    public static CAT_HIDE_DATA GET_CAT_HIDE_DBDATA_BY_CATCOUNT(int count)
    {
        // Maps a cat count onto a row position: count 0 gives key 1 and element 0, and count 2
        // gives element 2. This relies on the table listing one row per count from zero upward in
        // order, not on the cat_count column.
        return ((CatHideDB)DataManager.Instance.GetData("cat_hide")).GetData(count + 1);        
    }

    public static List<CAT_HIDE_DATA> GET_CAT_HIDE_DB()
    {
        return ((CatHideDB)DataManager.Instance.GetData("cat_hide")).GetContainer();
    }
}
