/*
 * Loads the cat play table, which holds a name, an icon and three integer ids for success, fail
 * and draw, into CAT_PLAY_DATA records. These are served by 1-based position through the
 * DataManager entry "cat_play".
 */
using UnityEngine;
using System.Collections.Generic;

public class CatPlayDB : DataAccessor<CAT_PLAY_DATA, int, List<CAT_PLAY_DATA>>
{
    public CatPlayDB():base()
    {
        
    }

    //자신의 인덱스
    public override CAT_PLAY_DATA GetData(int key)
    {
        // Keys count from 1 in row order: key 1 is element 0, and key 0 throws.
        return _container[key - 1];
    }

    public override List<CAT_PLAY_DATA> GetContainer() { return _container; }

    //데이터 구조 특성에 맞는 데이터 생성
    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
            _container = new List<CAT_PLAY_DATA>();
        _container.Clear();
        Debug.Log("CatPlayDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; ++i)
        {
            var data = dataTable.keyValueSet[i];
            CAT_PLAY_DATA parsingData = new CAT_PLAY_DATA();


            parsingData.index = GetInt(data["index"]);
            parsingData.name = data["name_string"];
            // Empty id cells become 0 through GetInt rather than failing.
            parsingData.success_id = GetInt(data["success_id"]);
            parsingData.fail_id = GetInt(data["fail_id"]);
            parsingData.draw_id = GetInt(data["draw_id"]);
            parsingData.icon = data["icon"];

            Print(parsingData);
            _container.Add(parsingData);
        }

    }

    //static get함수
    public static CAT_PLAY_DATA GET_CAT_PLAY_DBDATA(int key)
    {
        return ((CatPlayDB)DataManager.Instance.GetData("cat_play")).GetData(key);
    }

    public static List<CAT_PLAY_DATA> GET_CAT_PLAY_DB()
    {
        // Hands back the live list, not a copy.
        return ((CatPlayDB)DataManager.Instance.GetData("cat_play")).GetContainer();
    }
}
