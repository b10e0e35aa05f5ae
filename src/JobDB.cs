/*
 * Builds JOB_DATA rows from the "job" table. Each row holds upgrade cost and profit with per-level
 * increments, a cat love drop, normal and boss speech lists, and images. Speech lines are fetched
 * from TextManager while the rows are built, so TextManager must be loaded before BindData("job",
 * ...) runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class JobDB : DataAccessor<JOB_DATA, int, List<JOB_DATA>>
{
    public static JOB_DATA GET_JOB_DBDATA(int key)
    {
        return ((JobDB)DataManager.Instance.GetData("job")).GetData(key);
    }

    public static List<JOB_DATA> GET_JOB_DB()
    {
        return ((JobDB)DataManager.Instance.GetData("job")).GetContainer();
    }

    public override JOB_DATA GetData(int key)
    {
        return _container[key-1];
    }

    public override List<JOB_DATA> GetContainer()
    {
        return _container;
    }

    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null) _container = new List<JOB_DATA>();

        _container.Clear();

        Debug.Log("JobDB===========================");

        for (int i=0; i<dataTable.keyValueSet.Length; i++)
        {
            Dictionary<string, string> item = dataTable.keyValueSet[i];

            JOB_DATA _db_data = new JOB_DATA();
            _db_data.index = GetInt(item["index"]);
            _db_data.name = item["name_string"];
            _db_data.upgrade_cost_type = Enums.GetCostType(item["upgrade_cost_type"]);
            _db_data.upgrade_cost_value = GetUlong(item["upgrade_cost_value"]);
            // The base cost and the per-level step are stored separately; this class does not
            // combine them with a level.
            _db_data.upgrade_cost_value_per_level = GetUlong(item["upgrade_cost_value_per_level"]);
            _db_data.profit_type = Enums.GetCostType(item["profit_type"]);
            _db_data.profit_value = GetUlong(item["profit_value"]);
            _db_data.profit_value_per_level = GetUlong(item["profit_value_per_level"]);
            _db_data.drop_cat_love = GetInt(item["drop_cat_love"]);

            _db_data.speech.Clear();
            _db_data.speech_count = GetInt(item["speech_count"]);
            for (int j=0; j<_db_data.speech_count; j++)
            {
                // Text keys are the speech_string cell plus a 1-based suffix. For example, "job_a"
                // with speech_count 3 looks up "job_a_1", "job_a_2" and "job_a_3". A count of 0 or
                // less adds nothing.
                _db_data.speech.Add(TextManager.Instance.GetString(item["speech_string"]+"_"+(j+1)));
            }

            _db_data.boss_speech.Clear();
            _db_data.isboss = GetBool(item["isboss"]);
            _db_data.boss_name = item["boss_name"];
            _db_data.boss_speech_count = GetInt(item["boss_speech_count"]);
            for (int k=0; k<_db_data.boss_speech_count; k++)
            {
                // Boss lines use the same key scheme, built from boss_speech_string and
                // boss_speech_count. They are read whether or not isboss is set.
                _db_data.boss_speech.Add(TextManager.Instance.GetString(item["boss_speech_string"]+"_"+(k+1)));
            }

            _db_data.icon = item["icon"];
            _db_data.boss_icon = item["boss_icon"];
            _db_data.image = item["image"];

            Print(_db_data);
            _container.Add(_db_data);
        }
    }
}
