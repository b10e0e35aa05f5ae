/*
 * Runs resource preparation as a state machine that Update advances once per frame.
 * CheckUpdateInfo fetches the resource description and waits for AssetBundleManager to initialize
 * and become ready. DownloadEntryAssetBundle and StartResourceUpdate then download uncached
 * bundles into the cache one at a time, sharing one index and moving on whenever the manager
 * reports ready. The Store methods and scene loads run coroutines that load cached bundles one by
 * one and unload entry or previous-scene bundles. Every phase ends with status Done, so callers
 * poll IsDone before starting the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ResourceManager : MonoSingleton<ResourceManager>
{
    /// <summary>
    /// Update polls only the check and download states; the Store states are left to coroutines.
    /// </summary>
    public enum EStatus
    {
        CheckResourceVersion,
        DownloadEntryAssetBundle,
        ResourceUpdate,
        StoreEntryAssetBundles,
        StoreAllAssetBundles,
        StoreSceneResource,
        Done,
        None,
    }

    private const string ASSETBUNDLE_LOAINDG_SCENE = "AssetBundleSceneLoader";
    private const string NORMAL_LOAINDG_SCENE = "SceneLoader";


    private ResourceInfo                 _resourceInfo = new ResourceInfo();
    private string                       _updatingAssetBundleName;
    private int                          _updatingAssetBundleIndex;
    /// <summary>
    /// Runs from 0 to 100 for the current store pass, computed from the number of bundles begun so
    /// far.
    /// </summary>
    private int                          _storingPercent;
    private AssetBundleManager.AssetBundleWWW _downloadWWW;
    private string                       _sceneAssetBundleName;
    /// <summary>
    /// True from StoreEntryAssetBundles until PutAwayEntryAssetBundles unloads the entry bundles,
    /// so the unload runs once per store.
    /// </summary>
    private bool                         _loadedEntry;
    private EStatus _status = EStatus.None;


    /// <summary>
    /// Counts only regular bundles, so uncached entry bundles don't make this true.
    /// </summary>
    public bool IsExistantToUpdate
    {
        get
        {
            return _resourceInfo.UpdatingAssetBundleCount != 0;
        }
    }

    public int UpdatingEntryAssetBundleCount
    {
        get
        {
            return _resourceInfo.UpdatingEntryAssetBundleCount;
        }
    }

    public int UpdatingAssetBundleCount
    {
        get
        {
            return _resourceInfo.UpdatingAssetBundleCount;
        }
    }

    public int CurrentUpdatedAssetBundleCount
    {
        get
        {
            return _updatingAssetBundleIndex;
        }
    }

    public string UpdatingAssetBundleName
    {
        get
        {
            return _updatingAssetBundleName;
        }
    }

    /// <summary>
    /// Download progress is the WWW's 0..1 fraction scaled and rounded, so 0.374 gives 37; once the
    /// last bundle clears the WWW it reports 100. Only StoreSceneResource reports the store
    /// percent; the other store states report 0.
    /// </summary>
    public int CurrentProgress
    {
        get
        {
            if (_status == EStatus.ResourceUpdate || _status == EStatus.DownloadEntryAssetBundle)
                return Mathf.RoundToInt(_downloadWWW != null ? _downloadWWW.Progress * 100 : 100);
            else if (_status == EStatus.StoreSceneResource)
                return _storingPercent;
            else
                return 0;
        }
    }

    /// <summary>
    /// Reads the regular list at the shared index, so it is valid only while a regular download is
    /// in progress.
    /// </summary>
    public ResourceInfo.AssetBundleInfo CurrentUpdatingAssetBundleInfo
    {
        get
        {
            return _resourceInfo.GetUpdatingAssetBundleInfoByOrder(_updatingAssetBundleIndex);
        }
    }

    public bool IsDone
    {
        get
        {
            return _status == EStatus.Done;
        }
    }

    public void Update()
    {
        switch (_status)
        {
            case EStatus.CheckResourceVersion:
                UpdateCheckResourceVersion();
                break;
            case EStatus.DownloadEntryAssetBundle:
                UpdateDownloadEntryAssetBundle();
                break;
            case EStatus.ResourceUpdate:
                UpdateResourceUpdate();
                break;
            case EStatus.StoreSceneResource:
                UpdateStoreSceneResource();
                break;
            case EStatus.Done:
                break;
        }
    }

    /// <summary>
    /// Resets the index to int.MinValue and drops the download state, but keeps the resource info
    /// and the entry flag.
    /// </summary>
    public void Clear()
    {
        _status = EStatus.None;
        _updatingAssetBundleIndex = InvalidDefine.InvalidInt32();

        _downloadWWW = null;
        _updatingAssetBundleName = null;
        _sceneAssetBundleName = null;
    }

    public void CheckUpdateInfo()
    {
        // Initialize must come first because FillInfo clears the collections it creates.
        _resourceInfo.Initialize();
        _resourceInfo.FillInfo(this);
        _status = EStatus.CheckResourceVersion;
    }   

    public void StartResourceUpdate()
    {
        // With nothing to download the status is left unchanged, so check IsExistantToUpdate
        // before relying on IsDone.
        _updatingAssetBundleIndex = 0;
        if (LoadCurrentAssetBundle())
        {
            _status = EStatus.ResourceUpdate;
        }
    }

    public void DownloadEntryAssetBundle()
    {
        _updatingAssetBundleIndex = 0;
        if (LoadCurrentEntryAssetBundle())
        {
            _status = EStatus.DownloadEntryAssetBundle;
        }
    }

    /// <summary>
    /// In simulation mode this returns without changing status. Otherwise the flag is set at once,
    /// before the coroutine has stored anything.
    /// </summary>
    public void StoreEntryAssetBundles()
    {
        if (MonoSingleton<AssetBundleManager>.Instance.SimulateAssetBundleInEditor)
            return;
        StartCoroutine(StoreCachedResource(_resourceInfo.EntryAssetBundleList, null));
        _loadedEntry = true;
        _status = EStatus.StoreEntryAssetBundles;
    }

    public void StoreAllAssetBundles()
    {
        if (MonoSingleton<AssetBundleManager>.Instance.SimulateAssetBundleInEditor)
            return;
        // Entry bundles are unloaded first and then stored again with all the others, since the
        // info map contains them as well.
        PutAwayEntryAssetBundles();
        StartCoroutine(StoreCachedResourceEnum(_resourceInfo.AssetBundleInfoEnum, _resourceInfo.AssetBundleInfoCount));
        _status = EStatus.StoreAllAssetBundles;
    }

    public void StoreSceneResourceAndPutAwayOthers(string sceneName)
    {
        if (MonoSingleton<AssetBundleManager>.Instance.SimulateAssetBundleInEditor)
            return;

        _storingPercent = 0;

        // The previous scene's bundles are unloaded only after the new scene's bundles are stored.
        // An unknown scene name yields a null info and a NullReferenceException below.
        string prevSceneName = _sceneAssetBundleName;
        _sceneAssetBundleName = sceneName;

        ResourceInfo.SceneAssetBundleInfo sceneAssetBundleInfo = _resourceInfo.GetSceneAssetBundleInfo(sceneName);
        StartCoroutine(StoreCachedResource(sceneAssetBundleInfo.assetBundleList, prevSceneName));
        _status = EStatus.StoreSceneResource;
    }

    public void LoadAssetBundleLevel(string sceneName)
    {
        PutAwayEntryAssetBundles();
        if (!MonoSingleton<AssetBundleManager>.Instance.SimulateAssetBundleInEditor)
        {
            StartCoroutine(LoadLevelAfterStoring(sceneName));
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    /// <summary>
    /// Both branches pass the target scene through a static field of a loader scene and then load
    /// that loader. The asset bundle loader is used unless simulating.
    /// </summary>
    public void LoadAssetBundleLevelAsync(string sceneName)
    {
        PutAwayEntryAssetBundles();

        if (MonoSingleton<AssetBundleManager>.Instance.SimulateAssetBundleInEditor)
        {
            SceneLoader.LOAD_SCEAN_NAME = sceneName;
            SceneManager.LoadScene(NORMAL_LOAINDG_SCENE);
        }
        else
        {
            AssetBundleSceneLoader.LOAD_SCEAN_NAME = sceneName;
            SceneManager.LoadScene(ASSETBUNDLE_LOAINDG_SCENE);
        }
    }

    /// <summary>
    /// Works in two stages: the first frame after the info is done initializes the manager, and
    /// later frames wait for it to report ready. The machine stays in this state while the info is
    /// not Done, including after an Error.
    /// </summary>
    private void UpdateCheckResourceVersion()
    {
        // 리소스 파일을 가져왔으면 AssetBundleManager 초기화
        if (_resourceInfo.IsDone)
        {
            if (!MonoSingleton<AssetBundleManager>.Instance.IsInitialized)
            {
                MonoSingleton<AssetBundleManager>.Instance.Initialize(_resourceInfo);
            }
            else if (MonoSingleton<AssetBundleManager>.Instance.IsReady)
                _status = EStatus.Done;
        }
    }

    private void UpdateDownloadEntryAssetBundle()
    {
        ResourceInfo.AssetBundleInfo downloadingAssetBundle = _resourceInfo.GetUpdatingEntryAssetBundleInfoByOrder(_updatingAssetBundleIndex);

        // Ready means the manager has finished the current download. The next bundle then starts,
        // and when the index reaches the count the pass is Done. For example, with two entry
        // bundles, indexes 0 and 1 download and index 2 ends the pass.
        if (MonoSingleton<AssetBundleManager>.Instance.IsReady)
        {
            Debug.Log(string.Format("Complete Entry AssetBundle Download : {0}", downloadingAssetBundle.name));
            _updatingAssetBundleIndex++;
            if (!LoadCurrentEntryAssetBundle())
            {
                _status = EStatus.Done;
            }
        }
        else
        {
            Debug.Log(string.Format("{0} Entry AssetBundle Downloading Percent : {1}", downloadingAssetBundle.name, CurrentProgress));
        }
    }

    private void UpdateResourceUpdate()
    {
        ResourceInfo.AssetBundleInfo downloadingAssetBundle = _resourceInfo.GetUpdatingAssetBundleInfoByOrder(_updatingAssetBundleIndex);
        
        if (MonoSingleton<AssetBundleManager>.Instance.IsReady)
        {
            Debug.Log(string.Format("Complete AssetBundle Download : {0}", downloadingAssetBundle.name));
            _updatingAssetBundleIndex++;
            if (!LoadCurrentAssetBundle())
            {
                _status = EStatus.Done;
            }
        }
        else
        {
            Debug.Log(string.Format("{0} AssetBundle Downloading Percent : {1}", downloadingAssetBundle.name, CurrentProgress));
        }
    }

    private void UpdateStoreSceneResource()
    {
    }

    /// <summary>
    /// Starts the download at the shared index. When the index equals the count, it clears the name
    /// and WWW and returns false. The regular version below works the same way on the other list.
    /// </summary>
    private bool LoadCurrentEntryAssetBundle()
    {
        if (_updatingAssetBundleIndex == UpdatingEntryAssetBundleCount)
        {
            _updatingAssetBundleName = null;
            _downloadWWW = null;

            return false;
        }

        ResourceInfo.AssetBundleInfo downloadingAssetBundle = _resourceInfo.GetUpdatingEntryAssetBundleInfoByOrder(_updatingAssetBundleIndex);
        _downloadWWW = MonoSingleton<AssetBundleManager>.Instance.DownloadAssetBundleToCache(downloadingAssetBundle.name, downloadingAssetBundle.version);
        _updatingAssetBundleName = downloadingAssetBundle.name;

        Debug.Log("Start To Entry AssetBundle Download " + downloadingAssetBundle.name);

        return true;
    }

    private bool LoadCurrentAssetBundle()
    {
        if (_updatingAssetBundleIndex == UpdatingAssetBundleCount)
        {
            _updatingAssetBundleName = null;
            _downloadWWW = null;

            return false;
        }

        ResourceInfo.AssetBundleInfo downloadingAssetBundle = _resourceInfo.GetUpdatingAssetBundleInfoByOrder(_updatingAssetBundleIndex);
        _downloadWWW = MonoSingleton<AssetBundleManager>.Instance.DownloadAssetBundleToCache(downloadingAssetBundle.name, downloadingAssetBundle.version);
        _updatingAssetBundleName = downloadingAssetBundle.name;

        Debug.Log("Start To Entry AssetBundle Download " + downloadingAssetBundle.name);

        return true;
    }

    /// <summary>
    /// Each step yields a frame, sets the percent before storing, then waits until the manager is
    /// ready. With 4 bundles the percent reads 25, 50, 75 and 100.
    /// </summary>
    private IEnumerator StoreCachedResource(List<string> assetBundleList, string prevSceneName)
    {
        _storingPercent = 0;
        for (int i = 0, max = assetBundleList.Count; i < max; ++i)
        {
            yield return null;
            _storingPercent = (int)(((float)(i + 1) / (float)max) * 100);
            MonoSingleton<AssetBundleManager>.Instance.StoreAssetBundle(assetBundleList[i]);

            Debug.Log(string.Format("Store AssetBundle : {0}", assetBundleList[i]));

            while (!MonoSingleton<AssetBundleManager>.Instance.IsReady)
            {
                yield return null;
            }
        }

        if (prevSceneName != null)
            PuyAwaySceneAssetBundle(prevSceneName);

        _status = EStatus.Done;
    }

    /// <summary>
    /// The enumerator is a struct passed by value, so this coroutine walks its own copy. count only
    /// scales the percent: 10 bundles move it by 10 each.
    /// </summary>
    private IEnumerator StoreCachedResourceEnum(Dictionary<string, ResourceInfo.AssetBundleInfo>.Enumerator assetBundleDicEnum, int count)
    {
        _storingPercent = 0;

        int storingPercentIndex = 0;
        while (assetBundleDicEnum.MoveNext())
        {
            yield return null;

            _storingPercent = (int)(((float)(storingPercentIndex + 1) / (float)count) * 100);
            MonoSingleton<AssetBundleManager>.Instance.StoreAssetBundle(assetBundleDicEnum.Current.Value.name);

            while (!MonoSingleton<AssetBundleManager>.Instance.IsReady)
            {
                yield return null;
            }

            ++storingPercentIndex;
        }

        _status = EStatus.Done;
    }

    private IEnumerator LoadLevelAfterStoring(string sceneName)
    {
        // This sets status to StoreSceneResource before the loop checks it, so a Done left by an
        // earlier phase doesn't load the scene early.
        StoreSceneResourceAndPutAwayOthers(sceneName);

        while (!IsDone)
        {
            yield return null;
        }
        SceneManager.LoadScene(sceneName);
    }

    private void PuyAwaySceneAssetBundle(string scene)
    {
        // Null means no scene was stored before, as on the first scene load.
        if (scene == null) return;

        ResourceInfo.SceneAssetBundleInfo sceneAssetBundleInfo = _resourceInfo.GetSceneAssetBundleInfo(scene);
        for (int i = 0, max = sceneAssetBundleInfo.assetBundleList.Count; i < max; ++i)
        {
            MonoSingleton<AssetBundleManager>.Instance.PutAwayAssetBundle(sceneAssetBundleInfo.assetBundleList[i], true);
        }
    }

    private void PutAwayEntryAssetBundles()
    {
        // Skipped in simulation mode or when entry bundles aren't currently stored.
        if (MonoSingleton<AssetBundleManager>.Instance.SimulateAssetBundleInEditor || !_loadedEntry)
            return;

        for (int i = 0; i < _resourceInfo.EntryAssetBundleList.Count; ++i)
        {
            MonoSingleton<AssetBundleManager>.Instance.PutAwayAssetBundle(_resourceInfo.EntryAssetBundleList[i]);
        }

        _loadedEntry = false;
    }
}
