/*
 * Loads every table named in the Resources list Data/tablelist and keeps each one by name until a
 * typed constructor is bound to it. Each table is a JSON array of string-to-string rows. Loading
 * runs in one call, or over several frames when UseCoroutine is set. In both paths, any cell
 * containing a colon is replaced by the localized string for the text after the colon. BindData
 * passes a loaded table to an IDataConstructor and stores that constructor, which GetData later
 * returns to the typed static getters. Clear drops both the tables and the bindings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class DataManager : MonoBehaviour
{
    const string ASSETBUNDLE_NAME = "Data/";

    /// <summary>
    /// Read on each InitializeFromJSON call. When false, all tables are loaded before the call
    /// returns. When true, LoadTableCoroutine is started and the call returns at once, before any
    /// table exists.
    /// </summary>
    public static bool UseCoroutine = false;

    private static DataManager instance;

    /// <summary>
    /// On first use this looks for an existing DataManager in the scene. Only if none is found does
    /// it create a GameObject named DataManager carrying one. Later calls return the cached
    /// instance.
    /// </summary>
    public static DataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(DataManager)) as DataManager;
            }

            if (instance == null)
            {
                GameObject container = new GameObject("DataManager");
                instance = container.AddComponent(typeof(DataManager)) as DataManager;
            }

            return instance;
        }
    }

    /// <summary>
    /// Percent loaded. It is 0 at the start, then i * 100 / table count after each table is read.
    /// With 4 tables it reads 0, 25, 50 and 75, then Defines.MAX_PERCENT once all tables are
    /// stored.
    /// </summary>
    public int Progress
    {
        get;
        set;
    }
	
	private void Awake() {
		// Keeps this object alive across scene loads, together with its loaded tables and
		// bindings.
		DontDestroyOnLoad(gameObject);
	}

    /// <summary>
    /// In coroutine mode the tables are still loading when this logs and returns.
    /// </summary>
    public void Initialize()
    {
        if (_initialized)
        {
            Clear();
        }

        InitializeFromJSON();
        Debug.Log(_tag + "initialize");
    }

    public void Destroy()
    {
        Debug.Log("Destroy DataManager");
    }

    public void Clear()
    {
        Debug.Log("Clear DataManager");
        // After this, GetData returns null for every name, and each BindData must be made again
        // after the next load.
        _initialized = false;
        _dataConstMap.Clear();
        _tables.Clear();
    }

    private bool _initialized = false;

    string _tag = "<DataManager>";

    public Dictionary<string, DataTable> _tables = new Dictionary<string, DataTable>();
    public Dictionary<string, IDataConstructor> _dataConstMap = new Dictionary<string, IDataConstructor>();

    public void InitializeFromJSON()
    {
        if (_initialized)
        {
            Clear();
        }

        if (UseCoroutine)
        {
            StartCoroutine(LoadTableCoroutine());
        }
        else
        {
            LoadTable();
        }
    }

    private void LoadTable()
    {
        Debug.Log (_tag + "LoadTable Start");
        Progress = 0;

        // Expects a JSON array of objects, each with a "table" entry.
        TextAsset tableListString = Resources.Load(ASSETBUNDLE_NAME + "tablelist") as TextAsset;
        Dictionary<string, string>[] tablelistJson = JsonReader.Deserialize<Dictionary<string, string>[]>(tableListString.text);

        List<string> tableList = new List<string>();

        for (int i = 0; i < tablelistJson.Length; i++)
            tableList.Add(tablelistJson[i]["table"]);

        for (int i = 0; i < tableList.Count; i++)
        {
            DataTable table = new DataTable();

            // Keeps the text before the first dot, so "diary.json" gives "diary". That name is
            // both the resource under Data/ and the key in _tables. An entry with no dot makes
            // IndexOf return -1, and Substring throws.
            string tableName = tableList[i].Substring(0, tableList[i].IndexOf("."));
            TextAsset tableString = Resources.Load(ASSETBUNDLE_NAME + tableName) as TextAsset;

            table.keyValueSet = JsonReader.Deserialize<Dictionary<string, string>[]>(tableString.text);
            Progress = i * 100 / tableList.Count;

            for (int j=0; j<table.keyValueSet.Length; j++)
            {
                // The keys are copied first so the loop below can write back into the same row
                // without changing a dictionary while a foreach walks it.
                List<string> keys = new List<string>();

                //딕셔너리 안에 :가 붙어있는값을 검색
                foreach (KeyValuePair<string, string> item in table.keyValueSet[j])
                {
                    keys.Add (item.Key);
                }

                //:가 붙어있는 경우 text 매니저로부터 string을 받아옴
                for (int k=0; k<keys.Count; k++)
                {
                    if (table.keyValueSet[j][keys[k]].IndexOf(":") != -1)
                    {
                        string keyTemp = keys[k];
                        string valueTemp = table.keyValueSet[j][keys[k]];
                        // Takes everything after the first colon and replaces the whole cell with
                        // TextManager's string for it. "text:title_1" becomes
                        // GetString("title_1"), and "a:b:c" looks up "b:c". TextManager must
                        // already be loaded.
                        string keyString = valueTemp.Substring(valueTemp.IndexOf(":")+1, valueTemp.Length - (valueTemp.IndexOf(":") + 1));

                        string text = TextManager.Instance.GetString(keyString);

                        table.keyValueSet[j][keyTemp] = text;
                    }
                }
            }

            // A repeated table name overwrites the earlier table.
            _tables[tableName] = table;
        }

        _initialized = true;
        Progress = Defines.MAX_PERCENT;
        Debug.Log (_tag + "LoadTable End");
    }

    private IEnumerator LoadTableCoroutine()
    {
        Progress = 0;

        // Waits one frame before doing any work.
        yield return null;

        TextAsset tableListString = Resources.Load(ASSETBUNDLE_NAME + "tablelist") as TextAsset;
        Dictionary<string, string>[] tablelistJson = JsonReader.Deserialize<Dictionary<string, string>[]>(tableListString.text);

        List<string> tableList = new List<string>();
        
        for (int i = 0; i < tablelistJson.Length; i++)
            tableList.Add(tablelistJson[i]["table"]);

        for (int i = 0; i < tableList.Count; i++)
        {
            DataTable table = new DataTable();
            
            string tableName = tableList[i].Substring(0, tableList[i].IndexOf("."));

            ResourceRequest tableString = Resources.LoadAsync(ASSETBUNDLE_NAME + tableName);
            // Polls the async load once per frame, so only one table is in flight at a time.
            while (!tableString.isDone)
            {
                yield return null;
            }

            // TextAsset.ToString returns the asset's text, the same text the synchronous path
            // reads from .text.
            table.keyValueSet = JsonReader.Deserialize<Dictionary<string, string>[]>(tableString.asset.ToString());

            Progress = i * 100 / tableList.Count;
            Debug.Log ("LoadTableCoroutine :" +Progress);
            for (int j=0; j<table.keyValueSet.Length; j++)
            {
                List<string> keys = new List<string>();

                //딕셔너리 안에 :가 붙어있는값을 검색
                foreach (KeyValuePair<string, string> item in table.keyValueSet[j])
                {
                    keys.Add (item.Key);
                }

                //:가 붙어있는 경우 text 매니저로부터 string을 받아옴
                for (int k=0; k<keys.Count; k++)
                {
                    if (table.keyValueSet[j][keys[k]].IndexOf(":") != -1)
                    {
                        string keyTemp = keys[k];
                        string valueTemp = table.keyValueSet[j][keys[k]];
                        string keyString = valueTemp.Substring(valueTemp.IndexOf(":")+1, valueTemp.Length - (valueTemp.IndexOf(":") + 1));

                        string text = TextManager.Instance.GetString(keyString);

                        table.keyValueSet[j][keyTemp] = text;
                    }
                }
            }

            _tables[tableName] = table;
        }
        _initialized = true;
        Progress = Defines.MAX_PERCENT;
    }

    /// <summary>
    /// Any earlier binding for the name is removed before the table check. So a rebind against a
    /// table that is not loaded leaves no binding and returns false. On success, the constructor
    /// builds its rows from the table and is stored for GetData.
    /// </summary>
    public bool BindData(string tableName, IDataConstructor constructor)
    {
        if (_dataConstMap.ContainsKey(tableName))
        {
            Debug.Log(_tag+"BindData Duplicated db table");
            _dataConstMap.Remove(tableName);
        }

        if (_tables.ContainsKey(tableName))
        {
            DataTable srcTable = _tables[tableName];
            constructor.ConstructForm(srcTable);

            _dataConstMap[tableName] = constructor;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns null when nothing is bound for the name, for example before loading finishes or
    /// after Clear.
    /// </summary>
    public IDataConstructor GetData(string tableName)
    {
        if (_dataConstMap.ContainsKey(tableName))
            return _dataConstMap[tableName];


        return null;
    }
}
