/*
 * Fetches a JSON resource description over HTTP and parses its version, bundle base URL, bundle
 * lists and per-scene bundle lists. Bundles whose version is missing from Unity's cache are split
 * into an entry update list and a regular one. Initialize must run first, because FillInfo clears
 * the collections it creates; FillInfo then starts a download coroutine on the caller's
 * MonoBehaviour, and callers poll IsDone or Error. In editor simulation mode nothing is downloaded
 * and the status goes straight to Done with empty lists.
 */
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class ResourceInfo
{
    /// <summary>
    /// name is the key in the info map and, appended to the base URL, the key Unity's cache is
    /// checked with. version is the number that check compares.
    /// </summary>
    public class AssetBundleInfo
    {
        public string name;
        public string desc;
        public int    version;

        public AssetBundleInfo()
        { }

        public AssetBundleInfo(string name_, string desc_, int version_)
        {
            name = name_;
            desc = desc_;
            version = version_;
        }
    }

    /// <summary>
    /// Holds the names of the bundles one scene needs, in the order the JSON lists them.
    /// </summary>
    public class SceneAssetBundleInfo
    {
        public string name;
        public List<string> assetBundleList;

        public SceneAssetBundleInfo()
        { }

        public SceneAssetBundleInfo(string name_, List<string> assetBundleList_)
        {
            name = name_;
            assetBundleList = assetBundleList_;
        }
    }

    /// <summary>
    /// The status is None after clearing and FillInfo while the file downloads, then Done or Error.
    /// </summary>
    private enum EStatus
    {
        FillInfo,
        Error,
        Done,
        None,
    }

    private const string INFOFILE_URL = "http://203.0.113.10/gameService/resource/resource_info.dat";

    private int                         _version;
    private Dictionary<string, AssetBundleInfo> _assetBundleInfoMap;
    private Dictionary<string, SceneAssetBundleInfo> _sceneAssetBundleInfoMap;
    /// <summary>
    /// Holds uncached bundles that are not entry bundles; uncached entry bundles go to the list
    /// after next.
    /// </summary>
    private List<AssetBundleInfo>       _updatingAssetBundleList;
    private List<string>                _entryAssetBundleList;
    private List<AssetBundleInfo>       _updatingEntryAssetBundleList;

    private WWW _infoFileWWW;

    private string _url       = string.Empty;
    private string _error;

    private EStatus _status = EStatus.None;


    public string URL
    {
        get
        {
            return _url;
        }
    }

    public string Error
    {
        get
        {
            return _error;
        }
    }

    public int Version
    {
        get
        {
            return _version;
        }
    }

    /// <summary>
    /// Returns a struct enumerator over the live map, so each caller advances its own copy.
    /// Changing the map mid-walk makes MoveNext throw InvalidOperationException.
    /// </summary>
    public Dictionary<string, AssetBundleInfo>.Enumerator AssetBundleInfoEnum
    {
        get
        {
            return _assetBundleInfoMap.GetEnumerator();
        }
    }

    public int AssetBundleInfoCount
    {
        get
        {
            return _assetBundleInfoMap.Count;
        }
    }

    public int UpdatingAssetBundleCount
    {
        get
        {
            return _updatingAssetBundleList.Count;
        }
    }

    public List<AssetBundleInfo>.Enumerator UpdatingAssetBundleEnum
    {
        get
        {
            return _updatingAssetBundleList.GetEnumerator();
        }
    }

    public int UpdatingEntryAssetBundleCount
    {
        get
        {
            return _updatingEntryAssetBundleList.Count;
        }
    }

    public List<AssetBundleInfo>.Enumerator UpdatingEntryAssetBundleEnum
    {
        get
        {
            return _updatingEntryAssetBundleList.GetEnumerator();
        }
    }

    /// <summary>
    /// Returns the field itself, so callers see later parses clear and refill it.
    /// </summary>
    public List<string> EntryAssetBundleList
    {
        get
        {
            return _entryAssetBundleList;
        }
    }

    /// <summary>
    /// Error also reads as not done; only Error tells a failed download from one still running.
    /// </summary>
    public bool IsDone
    {
        get
        {
            return _status == EStatus.Done;
        }
    }


    /// <summary>
    /// Replaces every collection with a new empty one. Run it before FillInfo, whose clear step
    /// dereferences them.
    /// </summary>
    public void Initialize()
    {
        _assetBundleInfoMap = new Dictionary<string, AssetBundleInfo>();
        _sceneAssetBundleInfoMap = new Dictionary<string, SceneAssetBundleInfo>();
        _entryAssetBundleList = new List<string>();
        _updatingAssetBundleList = new List<AssetBundleInfo>();
        _updatingEntryAssetBundleList = new List<AssetBundleInfo>();

        _version = 0;
        _url = string.Empty;
    }

    /// <summary>
    /// After this, the nulled collections make lookups and FillInfo throw NullReferenceException
    /// until Initialize runs again.
    /// </summary>
    public void Destroy()
    {
        _assetBundleInfoMap = null;
        _sceneAssetBundleInfoMap = null;
        _entryAssetBundleList = null;
        _updatingAssetBundleList = null;
    }

    /// <summary>
    /// TryGetValue leaves the out value null on a miss, so an unknown name returns null instead of
    /// throwing.
    /// </summary>
    public AssetBundleInfo GetAssetBundleInfo(string name)
    {
        AssetBundleInfo assetBundleInfo;
        _assetBundleInfoMap.TryGetValue(name, out assetBundleInfo);
        return assetBundleInfo;
    }

    public AssetBundleInfo GetUpdatingEntryAssetBundleInfoByOrder(int order)
    {
        return _updatingEntryAssetBundleList[order];
    }

    public AssetBundleInfo GetUpdatingAssetBundleInfoByOrder(int order)
    {
        return _updatingAssetBundleList[order];
    }

    public SceneAssetBundleInfo GetSceneAssetBundleInfo(string sceneName)
    {
        SceneAssetBundleInfo sceneAssetBundleInfo;
        _sceneAssetBundleInfoMap.TryGetValue(sceneName, out sceneAssetBundleInfo);
        return sceneAssetBundleInfo;
    }

    public void FillInfo(MonoBehaviour manager)
    {
        // A second call while the download is pending is ignored instead of starting another
        // coroutine. After Done or Error, a call clears everything and downloads again.
        if (_status == EStatus.FillInfo)
            return;

        ClearInfo();
        _error = null;

        if (MonoSingleton<AssetBundleManager>.Instance.SimulateAssetBundleInEditor)
        {
            _status = EStatus.Done;
        }
        else
        {
            WWW www = new WWW(INFOFILE_URL);
            manager.StartCoroutine(WaitForDownloadInfoFile(www));
            _status = EStatus.FillInfo;
        }
    }

    private void ClearInfo()
    {
        _version = 0;
        _url = string.Empty;

        _assetBundleInfoMap.Clear();
        _sceneAssetBundleInfoMap.Clear();
        _updatingAssetBundleList.Clear();

        _status = EStatus.None;
    }

    /// <summary>
    /// Fields are filled in a fixed order: base URL, regular bundles, entry bundles, then the
    /// update split, which needs both the URL and the entry names. For example, a url of 'cdn/' and
    /// a platform folder 'iOS' give 'cdn/iOS/'.
    /// </summary>
    private void ParseInfo(string updateData)
    {
        Dictionary<string, object> rootJsonDic = JsonReader.Deserialize<Dictionary<string, object>>(updateData);

        // version must arrive as a JSON string: a numeric value fails the string cast, and
        // non-digits make int.Parse throw FormatException.
        _version = int.Parse((string)rootJsonDic["version"]);
        _url = (string)rootJsonDic["url"] + PlatformAsserBundle.GetPlatformFolderForAssetBundles() + "/";

        // The map must be empty before adding, because Dictionary.Add throws on a name already
        // present.
        _assetBundleInfoMap.Clear();
        ParseAssetBundleList((Dictionary<string, object>[])rootJsonDic["assetbundle_list"]);
        ParseEntryAssetBundleList((Dictionary<string, object>[])rootJsonDic["entry_assetbundle_list"]);
        FillUpdatingAssetBundleList();
        ParseSceneList((Dictionary<string, object>[])rootJsonDic["scene_list"]);
    }

    private void ParseAssetBundleList(Dictionary<string, object>[] jsonDicArray)
    {
        for (int i = 0, max = jsonDicArray.Length; i < max; ++i)
        {
            AssetBundleInfo assetBundleInfo = ParseAssetBundleInfo(jsonDicArray[i]);
            _assetBundleInfoMap.Add(assetBundleInfo.name, assetBundleInfo);
        }
    }

    private void ParseEntryAssetBundleList(Dictionary<string, object>[] jsonDicArray)
    {
        _entryAssetBundleList.Clear();
        for (int i = 0, max = jsonDicArray.Length; i < max; ++i)
        {
            AssetBundleInfo entryAssetBundlInfo = ParseAssetBundleInfo(jsonDicArray[i]);
            // Entry bundles also join the main map, so they count in AssetBundleInfoCount and
            // appear in its enumeration. A name shared with a regular bundle makes Add throw
            // ArgumentException.
            _assetBundleInfoMap.Add(entryAssetBundlInfo.name, entryAssetBundlInfo);
            _entryAssetBundleList.Add(entryAssetBundlInfo.name);
        }
    }

    private void ParseSceneList(Dictionary<string, object>[] jsonDicArray)
    {
        _sceneAssetBundleInfoMap.Clear();
        for (int i = 0, max = jsonDicArray.Length; i < max; ++i)
        {
            // Each scene entry holds a name and an array of bundle names, and each bundle name is
            // cast to string.
            Dictionary<string, object> sceneAssetBundleDic = jsonDicArray[i];

            List<string> sceneAssetBundleList = new List<string>();
            object[] sceneAssetBundleObjArray = (object[])sceneAssetBundleDic["assetbundles"];
            for (int j = 0, max2 = sceneAssetBundleObjArray.Length; j < max2; ++j)
            {
                sceneAssetBundleList.Add((string)sceneAssetBundleObjArray[j]);
            }

            SceneAssetBundleInfo sceneInfo = new SceneAssetBundleInfo((string)sceneAssetBundleDic["name"], sceneAssetBundleList);
            _sceneAssetBundleInfoMap.Add(sceneInfo.name, sceneInfo);
        }
    }

    private void FillUpdatingAssetBundleList()
    {
        // The walk follows dictionary order, which is not guaranteed, so the update lists carry no
        // set download order. A bundle stays off both lists if its version is already cached: 'ui'
        // version 3 is skipped only when 'cdn/iOS/ui' at version 3 is cached.
        _updatingAssetBundleList.Clear();
        _updatingEntryAssetBundleList.Clear();
        Dictionary<string, AssetBundleInfo>.Enumerator enumerator = _assetBundleInfoMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            AssetBundleInfo assetBundleInfo = enumerator.Current.Value;
            if (!Caching.IsVersionCached(_url + assetBundleInfo.name, assetBundleInfo.version))
            {
                if (_entryAssetBundleList.Contains(assetBundleInfo.name))
                {
                    _updatingEntryAssetBundleList.Add(assetBundleInfo);
                }
                else
                {
                    _updatingAssetBundleList.Add(assetBundleInfo);
                }
            }
        }
    }

    private AssetBundleInfo ParseAssetBundleInfo(Dictionary<string, object> assetBundleDic)
    {
        return new AssetBundleInfo((string)assetBundleDic["name"], (string)assetBundleDic["desc"], int.Parse((string)assetBundleDic["version"]));
    }

    /// <summary>
    /// Waits for the download to end and keeps its error text, then parses only when that text is
    /// null. The WWW is disposed after either branch.
    /// </summary>
    private IEnumerator WaitForDownloadInfoFile(WWW www)
    {
        yield return www;

        _error = www.error;

        if (www.error == null)
        {
            ParseInfo(www.text);
            Debug.Log("Download Success : 'resource_info.dat'");
            _status = EStatus.Done;
        }
        else
        {
            _status = EStatus.Error;
            Debug.Log("Erorr : Can't download 'resource_info.dat'");
        }
        www.Dispose();
    }

    private void PrintResourceInfo()
    {
        Debug.Log(string.Format("Resource Info : Version({0}), URL({1}), AssetBundleCount({2}), DownloadingCount({3}), SceneCount({4})",
                                _version, _url, _assetBundleInfoMap.Count, _updatingAssetBundleList.Count, _sceneAssetBundleInfoMap.Count));

        Dictionary<string, AssetBundleInfo>.Enumerator assetBundleEnum = _assetBundleInfoMap.GetEnumerator();
        while (assetBundleEnum.MoveNext())
        {
            var assetBundle = assetBundleEnum.Current.Value;
            Debug.Log(string.Format("\t AssetBundle : Name({0}), desc({1}), Version({2})",
                                    assetBundle.name, assetBundle.desc, assetBundle.version));
        }

        Dictionary<string, SceneAssetBundleInfo>.Enumerator sceneEnum = _sceneAssetBundleInfoMap.GetEnumerator();
        while (sceneEnum.MoveNext())
        {
            var scene = sceneEnum.Current.Value;
            Debug.Log(string.Format("\t SceneAssetBundleInfo : Name({0})", scene.name));

            for (int i = 0, max = scene.assetBundleList.Count; i < max; ++i)
            {
                Debug.Log(string.Format("\t\t SceneBundle{0} : Name({1})", i, scene.assetBundleList[i]));
            }
        }

        for (int i = 0, max = _updatingAssetBundleList.Count; i < max; ++i)
        {
            var downloadAssetBundle = _updatingAssetBundleList[i];
            Debug.Log(string.Format("\t Downloading AssetBundle : Name({0}), desc({1}), Version({2})",
                                    downloadAssetBundle.name, downloadAssetBundle.desc, downloadAssetBundle.version));
        }
    }
}
