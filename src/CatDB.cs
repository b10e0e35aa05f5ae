/*
 * Parses the cat table into CAT_DATA records, one per row in row order, and serves them by 1-based
 * position. Each scalar column is converted with the DataAccessor helpers, where an empty cell
 * becomes 0, and cost or find-type columns go through the Enums converters. Numbered columns such
 * as toy_1, touch_angry_count_1 or find_type_1 are read in loops into the fixed-size arrays that
 * each CAT_DATA allocates. The static helpers fetch the instance registered as "cat" from
 * DataManager, so ConstructForm must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatDB : DataAccessor<CAT_DATA, int, List<CAT_DATA>>
{
    public CatDB():base()
    {
        
    }

    //자신의 인덱스
    public override CAT_DATA GetData(int key)
    {
        // Lookup is by list position: key 3 returns element 2, whatever that row's own index
        // column holds.
        return _container[key - 1];
    }

    /// <summary>
    /// Returns the live list itself, so changes made by a caller are seen by every later lookup.
    /// </summary>
    public override List<CAT_DATA> GetContainer() { return _container; }

    //데이터 구조 특성에 맞는 데이터 생성
    public override void ConstructForm(DataTable dataTable)
    {
        if (_container == null)
            _container = new List<CAT_DATA>();
        // Emptying the list before parsing lets ConstructForm run again on a new table without
        // keeping old rows.
        _container.Clear();
        Debug.Log("CatDB===========================");
        for (int i = 0; i < dataTable.keyValueSet.Length; ++i)
        {
            var data = dataTable.keyValueSet[i];
            CAT_DATA parsingData = new CAT_DATA();

            parsingData.index = GetInt(data["index"]);
            parsingData.name = data["name_string"];            
            parsingData.buy_cost_type = Enums.GetCostType(data["buy_cost_type"]);
            parsingData.buy_cost_value = GetUlong(data["buy_cost_value"]);
            parsingData.play_cost_type = Enums.GetCostType(data["play_cost_type"]); 
            parsingData.play_cost_value = GetUlong(data["play_cost_value"]);
            parsingData.depression_cost_type_1 = Enums.GetCostType(data["depression_cost_type_1"]);
            parsingData.depression_cost_value_1 = GetUlong(data["depression_cost_value_1"]);
            parsingData.depression_cost_type_2 = Enums.GetCostType(data["depression_cost_type_2"]);
            parsingData.depression_cost_value_2 = GetUlong(data["depression_cost_value_2"]);
            parsingData.min_dia_cooltime = GetInt(data["min_dia_cooltime"]);
            parsingData.max_dia_cooltime = GetInt(data["max_dia_cooltime"]);
            parsingData.image = data["image"];
            parsingData.icon = data["icon"];
            parsingData.model = data["model"];
            parsingData.size = GetFloat(data["size"]);
            parsingData.nickname = data["nickname"];
            parsingData.birthday = data["birthday"];
            parsingData.kind = data["kind"];
            parsingData.gender = data["gender"];
            parsingData.desc = data["desc"];
            parsingData.desc_buy = data["desc_buy"];
            // Reads toy_1 through toy_N, where N is Defines.MAX_CAT_TOY_COUNT; the loop bound must
            // match the size of the toy array allocated in CAT_DATA.
            for (int j = 0; j < Defines.MAX_CAT_TOY_COUNT; ++j)
            {
                parsingData.toy[j] = GetInt(data["toy_"+ (j+1).ToString()]);
            }
            parsingData.play_success_love = GetInt(data["play_success_love"]);
            parsingData.play_success_dia = GetUlong(data["play_success_dia"]);
            parsingData.play_fail_love = GetInt(data["play_fail_love"]);
            parsingData.play_fail_dia = GetUlong(data["play_fail_dia"]);
            parsingData.play_draw_love = GetInt(data["play_draw_love"]);
            parsingData.play_draw_dia = GetUlong(data["play_draw_dia"]);
            parsingData.sound_index = GetInt(data["sound_index"]);
            parsingData.facebook_image = data["facebook_image"];
            parsingData.touch_gold_percent = GetInt(data["touch_gold_percent"]);
            parsingData.touch_gold_value_min = GetUlong(data["touch_gold_value_min"]);
            parsingData.touch_gold_value_max = GetUlong(data["touch_gold_value_max"]);
            parsingData.touch_dia_value = GetUlong(data["touch_dia_value"]);
            // The bound 3 matches the three-element touch_angry arrays in CAT_DATA; j = 0 reads
            // the columns touch_angry_count_1 and touch_angry_percent_1.
            for (int j = 0; j < 3; ++j)
            {
                parsingData.touch_angry_count[j] = GetInt(data["touch_angry_count_" + (j+1).ToString()]);
                parsingData.touch_angry_percent[j] = GetInt(data["touch_angry_percent_" + (j + 1).ToString()]);
            }
            parsingData.touch_angry_cooltime = GetInt(data["touch_angry_cooltime"]);
            // Fills the three parallel find arrays from find_type_n, find_value_n and
            // find_percent_n, so slot j of each array comes from the same column number j + 1.
            for (int j = 0; j < 3; ++j)
            {
                parsingData.find_type[j] = Enums.GetFindCatType(data["find_type_" + (j+1).ToString()]);
                parsingData.find_value[j] = GetUlong(data["find_value_" + (j+1).ToString()]);
                parsingData.find_percent[j] = GetInt(data["find_percent_" + (j+1).ToString()]);
            }
            parsingData.cat_tail = data["cat_tail"];
            parsingData.cat_head = data["cat_head"];
            Print(parsingData);
            _container.Add(parsingData);
        }

    }

    //static get함수
    public static CAT_DATA GET_CAT_DBDATA(int key)
    {
        return ((CatDB)DataManager.Instance.GetData("cat")).GetData(key);
    }

    public static List<CAT_DATA> GET_CAT_DB()
    {
        return ((CatDB)DataManager.Instance.GetData("cat")).GetContainer();
    }
}
