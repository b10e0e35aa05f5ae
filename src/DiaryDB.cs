/*
 * Builds DIARY_DATA rows from the "diary" table. Each row has a category, an open condition, a cat
 * id, a background and a variable number of teller pages. Rows are served by 1-based position
 * through statics that need BindData("diary", ...) to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiaryDB : DataAccessor<DIARY_DATA, int, List<DIARY_DATA>>
{
    public static DIARY_DATA GET_DIARY_DBDATA(int key)
    {
        return ((DiaryDB)DataManager.Instance.GetData("diary")).GetData(key);
    }

    public static List<DIARY_DATA> GET_DIARY_DB()
    {
        return ((DiaryDB)DataManager.Instance.GetData("diary")).GetContainer();
    }

    public override DIARY_DATA GetData(int key)
    {
        // Position lookup: key 3 is the third row, and keys outside 1 to row count throw.
        return _container[key-1];
    }

    public override List<DIARY_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null) _container = new List<DIARY_DATA>();

        _container.Clear();

        Debug.Log("DiaryDB===========================");

        for (int i=0; i<dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> item = dataTable.keyValueSet[i];

            DIARY_DATA _db_data = new DIARY_DATA();
            _db_data.index = GetInt(item["index"]);
            _db_data.name = item["name_string"];
            _db_data.category = GetInt(item["category"]);
            _db_data.open_condition = GetInt(item["open_condition"]);
            _db_data.cat_id = GetInt(item["cat_id"]);

            _db_data.bg = item["bg"];
            // Reads up to 8 teller columns. A page is a text cell that is not empty, and its icon
            // cell is kept with it, even when empty, so the two lists line up by number.
            for (int j=0; j<Defines.MAX_DIARY_CONTEXT_COUNT; j++)
            {
                // For example, context cells "a", "", "b" give contexts [a, b] and icons [icon_1,
                // icon_3], so a list position is not the column number. Every teller_context_N and
                // teller_icon_N column up to the limit must exist, or the indexer throws.
                if (item["teller_context_"+(j+1)] != string.Empty)
                {
                    _db_data.teller_icon.Add(item["teller_icon_"+(j+1)]);
                }
                if (item["teller_context_"+(j+1)] != string.Empty)
                {
                    _db_data.teller_context.Add(item["teller_context_"+(j+1)]);
                }
            }

            Print(_db_data);
            _container.Add(_db_data);
        }
    }
}
