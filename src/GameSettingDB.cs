/*
 * Loads the "gamesetting" table as pairs of a name and an integer value. These are served by row
 * position or as the whole list, through statics bound under "gamesetting".
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSettingDB : DataAccessor<GAMESETTING_DATA, int, List<GAMESETTING_DATA>>
{
    public static GAMESETTING_DATA GET_GAMESETTING_DBDATA(int key)
    {
        return ((GameSettingDB)DataManager.Instance.GetData("gamesetting")).GetData(key);
    }

    public static List<GAMESETTING_DATA> GET_GAMESETTING_DB()
    {
        return ((GameSettingDB)DataManager.Instance.GetData("gamesetting")).GetContainer();
    }

    public override GAMESETTING_DATA GetData(int key)
    {
        // Rows carry no index column, so key N simply means the Nth row. Finding a setting by name
        // requires searching GetContainer.
        return _container[key-1];
    }

    public override List<GAMESETTING_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null) _container = new List<GAMESETTING_DATA>();

        // Cleared before filling, so binding again replaces the settings rather than adding to
        // them.
        _container.Clear();

        Debug.Log("GameSettingDB===========================");

        for (int i=0; i<dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> item = dataTable.keyValueSet[i];

            GAMESETTING_DATA _db_data = new GAMESETTING_DATA();
            _db_data.name = item["name"];
            _db_data.value = GetInt(item["value"]);

            Print(_db_data);
            _container.Add(_db_data);
        }
    }
}
