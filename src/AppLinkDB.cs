/*
 * Loads app-link rows holding a name, per-platform ios and android strings and an icon. Rows are
 * served by 1-based position under the "applink" DataManager key.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary> 앱 링크 데이터</summary>
public class AppLinkDB : DataAccessor<APPLINK_DATA, int, List<APPLINK_DATA>>
{
    public override APPLINK_DATA GetData(int key)
    {
        // Key n returns row n-1 of the loaded list, so keys must run from 1 to the row count.
        return _container[key - 1];
    }

    public override List<APPLINK_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
        {
            _container = new List<APPLINK_DATA>();
        }

        _container.Clear();
        Debug.Log("AppLinkDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> keyValueSet = dataTable.keyValueSet[i];

            APPLINK_DATA data = new APPLINK_DATA();
            data.index = GetInt(keyValueSet["index"]);
            // This table reads the name column, where the other tables here read name_string.
            data.name = keyValueSet["name"];
            data.ios = keyValueSet["ios"];
            data.android = keyValueSet["android"];
            data.icon = keyValueSet["icon"];

            Print(data);

            _container.Add(data); 
        }
    }

    public static APPLINK_DATA GET_APPLINK_DBDATA(int key)
    {
        return ((AppLinkDB)DataManager.Instance.GetData("applink")).GetData(key);
    }

    public static List<APPLINK_DATA> GET_APPLINK_DB()
    {
        return ((AppLinkDB)DataManager.Instance.GetData("applink")).GetContainer();
    }
}
