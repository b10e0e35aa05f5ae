/*
 * Turns buff table rows into BUFF_DATA with a type, a duration and a value, reachable by 1-based
 * position through the "buff" DataManager entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary> 버프 데이터</summary>
public class BuffDB : DataAccessor<BUFF_DATA, int, List<BUFF_DATA>>
{
    public override BUFF_DATA GetData(int key)
    {
        return _container[key - 1];
    }

    public override List<BUFF_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
        {
            _container = new List<BUFF_DATA>();
        }

        // Reloading clears earlier rows first, so callers holding the list from GetContainer see
        // it emptied and refilled in place.
        _container.Clear();
        Debug.Log("BuffDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> keyValueSet = dataTable.keyValueSet[i];

            BUFF_DATA data = new BUFF_DATA();
            data.index = GetInt(keyValueSet["index"]);
            data.type = Enums.GetBuffType(keyValueSet["type"]);
            // Column keys include their unit suffixes, so the headers must read exactly time(s)
            // and value(%), parentheses included.
            data.time = GetInt(keyValueSet["time(s)"]);
            data.value = GetInt(keyValueSet["value(%)"]);
           
            Print(data);

            _container.Add(data); 
        }
    }

    public static BUFF_DATA GET_BUFF_DBDATA(int key)
    {
        return ((BuffDB)DataManager.Instance.GetData("buff")).GetData(key);
    }

    public static List<BUFF_DATA> GET_BUFF_DB()
    {
        return ((BuffDB)DataManager.Instance.GetData("buff")).GetContainer();
    }
}
