using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleManager : MonoSingleton<AssetBundleManager>
{
    /// <summary>
    /// Wraps one cache download handed back to callers so they can poll Progress while the
    /// coroutine owns the request's end.
    /// </summary>
    public class AssetBundleWWW
    {
        private WWW             _www;

        public AssetBundleWWW(WWW www)
        {
            _www                    = www;
        }

        public float Progress
        {
            get
            {
                // Once Dispose has cleared the request, progress reads as complete (1.0) instead
                // of touching a disposed request.
                if(null == _www)
                    return 1.0f;
                return _www.progress;
            }
        }

        public WWW WWW
        {
            get
            {
                return _www;
            }
        }

        /// <summary>
        /// Call once only: a second call finds _www null.
        /// </summary>
        public void Dispose()
        {
            _www.Dispose();
            _www                    = null;
        }
    }

    /// <summary>
    /// Manager lifecycle: None until Initialize, DownloadAssetBundleManifest while the manifest is
    /// fetched, Ready when idle, Download during a cache fill, Store while a bundle with
    /// dependencies is loading into memory.
    /// </summary>
    private enum EStatus
    {
        DownloadAssetBundleManifest,
        Ready,
        Download,
        Store,
        None,
    }

    private const string                                        ASSETBUNDLEMANIFEST_NAME    = "assetbundlemanifest";

    /// <summary>
    /// IsInitialized is true for any value other than None, so it turns true as soon as Initialize
    /// starts, not when the manifest arrives.
    /// </summary>
    private EStatus                                             _status                     = EStatus.None;
    /// <summary>
    /// Error from whichever request coroutine finished last; each finish overwrites it, null
    /// meaning success.
    /// </summary>
    private string                                              _error;
    private AssetBundleManifest                                 _assetBundleManifest;
    /// <summary>
    /// Bundle names are appended directly, so base "B/" and bundle "ui" give the URL "B/ui"; the
    /// base must carry its own trailing separator.
    /// </summary>
    private string                                              _baseDownloadingURL         = string.Empty;
    private Dictionary<string, AssetBundleRef>                  _storedAssetBundles         = new Dictionary<string, AssetBundleRef>();
    /// <summary>
    /// An entry marks a request already started by LoadAssetBundleInternal, so a second load of the
    /// same name starts no second request.
    /// </summary>
    private Dictionary<string, WWW>                             _downloadingWWWs            = new Dictionary<string, WWW>();
    /// <summary>
    /// Failure text per bundle from the last store attempt; a new store of that bundle removes it
    /// before starting.
    /// </summary>
    private Dictionary<string, string>                          _downloadingErrors          = new Dictionary<string, string>();
    /// <summary>
    /// Dependency list saved when a bundle is stored or loaded, so release later walks the same
    /// list.
    /// </summary>
    private Dictionary<string, string[]>                        _dependencies               = new Dictionary<string, string[]>();
    private ResourceInfo                                        _resourceInfo;
    /// <summary>
    /// Set only by Init and read through IsInitialze; it is independent of _status.
    /// </summary>
    private bool                                                _isInitialized              = false;

    public void Init()
    {
        // Moves this object's transform to the end of its sibling list before the flag is set.
        transform.SetAsLastSibling();
        Debug.Log("PurchaseManagerinitialize");
        _isInitialized  = true;
    }

    public string Error
    {
        get
        {
            return _error;
        }
    }

    public bool IsError
    {
        get
        {
            return null != _error;
        }
    }

    public bool IsInitialized
    {
        get
        {
            return _status != EStatus.None;
        }
    }

    public bool IsReady
    {
        get
        {
            return _status == EStatus.Ready;
        }
    }

    public bool IsProgressing
    {
        get
        {
            return _status == EStatus.Download;
        }
    }

    /// <summary>
    /// Fixed at false, so GetAssetBundleRef and AssetBundleRef always take the real bundle path
    /// here.
    /// </summary>
    public bool SimulateAssetBundleInEditor
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Store and dependency calls read the manifest, so they need IsReady first; until the manifest
    /// coroutine ends, status stays DownloadAssetBundleManifest.
    /// </summary>
    public void Initialize(ResourceInfo resourceInfo)
    {
        _resourceInfo                       = resourceInfo;

        _status                             = EStatus.DownloadAssetBundleManifest;
        _baseDownloadingURL                 = resourceInfo.URL;

        LoadAssetBundleManifest();
    }

    public void SetMaxCacheSize(int size)
    {
        // The long cast makes the multiplication run in 64 bits, so a size of several thousand
        // megabytes does not overflow int.
        Caching.maximumAvailableDiskSpace   = (long)size * Defines.MEGA_BYTE;
    }

    /// <summary>
    /// Returns null when this URL and version are already cached, meaning there is nothing to wait
    /// for; otherwise returns a wrapper whose Progress can be polled until the coroutine sets
    /// Ready.
    /// </summary>
    public AssetBundleWWW DownloadAssetBundleToCache(string assetBundleName, int version)
    {
        if(Caching.IsVersionCached(_baseDownloadingURL + assetBundleName, version))
        {
            return null;
        }

        // Cleared so an earlier failure isn't reported while this request runs.
        _error                              = null;

        var www                             = LoadFromCacheOrDownload(assetBundleName);
        _status                             = EStatus.Download;

        var assetBundleWWW                  = new AssetBundleWWW(www);
        StartCoroutine(WaitForDownloadAssetBundle(assetBundleWWW));

        return assetBundleWWW;
    }

    public bool StoreAssetBundle(string assetBundleName)
    {
        return StoreAssetBundle(assetBundleName, true);
    }

    public bool PutAwayAssetBundle(string assetBundleName)
    {
        return PutAwayAssetBundle(assetBundleName, true);
    }
   
    #region AssetBundle Get
    /// <summary>
    /// Returns the stored bundle only when it and each recorded dependency are in memory; null
    /// means not ready. Example: "a" depends on "b" and "c"; with "b" stored and "c" not, the
    /// result is null. If a store error is recorded for the bundle itself, it returns at once with
    /// that text in error.
    /// </summary>
    public AssetBundleRef GetAssetBundleRef(string assetBundleName, out string error)
    {
        error                               = null;

        if(SimulateAssetBundleInEditor)
        {
            return new AssetBundleRef(assetBundleName, null);
        }

        AssetBundleRef assetBundle          = null;
        _storedAssetBundles.TryGetValue(assetBundleName, out assetBundle);
        if(null == assetBundle)
        {
            return null;
        }
       
        string[] dependencies               = null;
        // No recorded dependencies means nothing else has to be in memory.
        if(!_dependencies.TryGetValue(assetBundleName, out dependencies))
        {
            return assetBundle;
        }

        foreach(var dependency in dependencies)
        {
            if(_downloadingErrors.TryGetValue(assetBundleName, out error))
            {
                return assetBundle;
            }
            
            AssetBundleRef dependedBundle;
            _storedAssetBundles.TryGetValue(dependency, out dependedBundle);
            if(null == dependedBundle)
            {
                return null;
            }
        }

        return assetBundle;
    }

    /// <summary>
    /// Returns the pending request for the bundle, or null when ResourceInfo doesn't know the name
    /// or the bundle is already stored without a pending request; in that case its count went up by
    /// one. Dependencies aren't loaded here.
    /// </summary>
    public WWW LoadAssetBundle(string assetBundleName)
    {
        ResourceInfo.AssetBundleInfo bundleInfo       = _resourceInfo.GetAssetBundleInfo(assetBundleName);
        if (bundleInfo == null)
        {
            return null;
        }

        LoadAssetBundleInternal(assetBundleName, false);

        WWW www                             = null;
        _downloadingWWWs.TryGetValue(assetBundleName, out www);
      
        return www;
    }
    #endregion

    #region AssetBundle Unload
    /// <summary>
    /// Drops one reference from the bundle and one from each dependency recorded for it, then
    /// forgets that record.
    /// </summary>
    public void UnloadAssetbundle(string assetBundleName)
    {
        UnloadAssetBundleInternal(assetBundleName);
        UnloadDependencies(assetBundleName);
    }
    #endregion

    protected void LoadAssetBundleManifest()
    {
        string platformFolder               = PlatformAsserBundle.GetPlatformFolderForAssetBundles();
        WWW www = new WWW(_baseDownloadingURL + platformFolder);
        StartCoroutine(WaitForDownloadAssetBundleManifest(www, ASSETBUNDLEMANIFEST_NAME));
    }

    #region WAIT
    protected IEnumerator WaitForDownloadAssetBundleManifest(WWW www, string assetBundleManifestName)
    {
        // Resumes once the request has ended, whether it succeeded or failed.
        yield return www;

        _error                              = www.error;
        if(www.error == null)
        {
            _assetBundleManifest            = www.assetBundle.LoadAsset(assetBundleManifestName, typeof(AssetBundleManifest)) as AssetBundleManifest;
        }

        www.Dispose();

        // Ready is set even after a failed download, so check IsError before trusting the
        // manifest.
        _status                             = EStatus.Ready;
    }

    protected IEnumerator WaitForDownloadAssetBundle(AssetBundleWWW www)
    {
        yield return www.WWW;

        _error                              = www.WWW.error;
        if(www.WWW.error == null)
        {
            // Unload(false) frees the bundle from memory at once; this path only needs the
            // download to fill the disk cache.
            www.WWW.assetBundle.Unload(false);
        }
        www.Dispose();

        _status                             = EStatus.Ready;
    }

    /// <summary>
    /// Records the loaded bundle or its error. For a top-level store it then waits frame by frame
    /// until every dependency is stored or has failed, and only then sets Ready.
    /// </summary>
    protected IEnumerator WaitForStoringAssetBundle(WWW www, string assetBundleName, bool isDependency)
    {
        yield return www;

        _error                              = www.error;
        if(www.error == null)
        {
            AssetBundleRef storedBundle     = null;
            // A store of the same bundle that finished first holds it already; this one adds a user.
            if(_storedAssetBundles.TryGetValue(assetBundleName, out storedBundle))
            {
                storedBundle.UpdateReferencedCount(1);
            }
            else
            {
                _storedAssetBundles.Add(assetBundleName, new AssetBundleRef(assetBundleName, www.assetBundle));
            }
        }
        else
        {
            // A failure is recorded so the dependency wait below, and GetAssetBundleRef, stop
            // waiting on this bundle.
            _downloadingErrors[assetBundleName] = www.error;
        }

        if(!isDependency)
        {
            string[] dependencyNameList     = null;
            _dependencies.TryGetValue(assetBundleName, out dependencyNameList);
            if(null != dependencyNameList)
            {
                for(int i = 0; i < dependencyNameList.Length; ++i)
                {
                    string error;
                    AssetBundleRef assetBundleRef   = GetAssetBundleRef(dependencyNameList[i], out error);
                    // Missing and with no recorded failure means that dependency's request is
                    // still running.
                    if(null == assetBundleRef && !_downloadingErrors.ContainsKey(dependencyNameList[i]))
                    {
                        yield return null;
                        // After waiting a frame, -1 plus the loop's ++i restarts the check at the
                        // first dependency. The loop ends when each of them is stored or failed.
                        i                           = -1;
                    }
                }
            }

            // Dependency coroutines never touch status, so Ready reflects the top-level bundle and
            // its full dependency set.
            _status                         = EStatus.Ready;
        }
        www.Dispose();
    }
    #endregion

    protected void LoadAssetBundle(string assetBundleName, bool isAssetBundleManifest = false)
    {
        // True means no new request was needed, so dependencies are loaded only when a fresh
        // request was started.
        bool fetchdAssetBundle              = LoadAssetBundleInternal(assetBundleName, isAssetBundleManifest);
        if(!fetchdAssetBundle && !isAssetBundleManifest)
        {
            LoadDependencies(assetBundleName);
        }
    }

    /// <summary>
    /// Returns true when the bundle was already stored (its count goes up) or already downloading,
    /// and false after starting a request. Manifest requests skip the cache; the others are cached
    /// under the hash the manifest gives.
    /// </summary>
    protected bool LoadAssetBundleInternal(string assetBundleName, bool isAssetBundleManifest)
    {
        AssetBundleRef assetBundle          = null;
        _storedAssetBundles.TryGetValue(assetBundleName, out assetBundle);
        if(null != assetBundle)
        {
            assetBundle.UpdateReferencedCount(1);
            return true;
        }

        if(_downloadingWWWs.ContainsKey(assetBundleName))
        {
            return true;
        }

        WWW www                             = null;
        string url                          = _baseDownloadingURL + assetBundleName;
        if(isAssetBundleManifest)
        {
            www                             = new WWW(url);
        }
        else
        {
            // Needs the manifest loaded, since the hash comes from it.
            www                             = WWW.LoadFromCacheOrDownload(url, _assetBundleManifest.GetAssetBundleHash(assetBundleName));
        }
        _downloadingWWWs.Add(assetBundleName, www);

        return false;
    }
    
    protected void StoreDependencies(string assetBundleName)
    {
        // GetAllDependencies lists direct and indirect dependencies, so storing each without its
        // own dependencies still covers the whole tree.
        var dependancies                    = _assetBundleManifest.GetAllDependencies(assetBundleName);
        if(0 == dependancies.Length)
        {
            return;
        }

        // Dictionary.Add throws if this name already has a recorded list.
        _dependencies.Add(assetBundleName, dependancies);
        for(int i = 0; i < dependancies.Length; ++i)
        {
            StoreAssetBundle(dependancies[i], false);
        }
    }

    protected void LoadDependencies(string assetBundleName)
    {
        // Guards against use before Initialize's manifest download has finished.
        if(null == _assetBundleManifest)
        {
            Debug.LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
            return;
        }

        var dependancies                    = _assetBundleManifest.GetAllDependencies(assetBundleName);
        if(0 == dependancies.Length)
        {
            return;
        }

        _dependencies.Add(assetBundleName, dependancies);
        for(int i = 0; i < dependancies.Length; ++i)
        {
            LoadAssetBundleInternal(dependancies[i], false);
        }
    }

    protected void UnloadDependencies(string assetBundleName)
    {
        string[] dependancies               = null;
        if(!_dependencies.TryGetValue(assetBundleName, out dependancies))
        {
            return;
        }

        foreach(var dependency in dependancies)
        {
            UnloadAssetBundleInternal(dependency);
        }

        _dependencies.Remove(assetBundleName);
    }

    /// <summary>
    /// Looks the bundle up through GetAssetBundleRef, so a bundle whose recorded dependencies
    /// aren't all stored is treated as absent and keeps its count.
    /// </summary>
    protected void UnloadAssetBundleInternal(string assetBundleName)
    {
        // Its request, finished or not, is let go, so the next load starts a new one.
        _downloadingWWWs.Remove(assetBundleName);

        string error;
        AssetBundleRef bundle               = GetAssetBundleRef(assetBundleName, out error);

        if(null == bundle)
        {
            return;
        }

        // Count 2 drops to 1 and the bundle stays; count 1 drops to 0 and it is unloaded with its
        // loaded assets left alive.
        if(bundle.UpdateReferencedCount(-1) == 0)
        {
            bundle.Unload(false);
            _storedAssetBundles.Remove(assetBundleName);
        }
    }

    /// <summary>
    /// Never downloads: it returns false when the bundle's cached version is missing, so
    /// DownloadAssetBundleToCache has to run first. Otherwise it loads from the cache in a
    /// coroutine, or adds a reference when the bundle is already in memory, and returns true.
    /// </summary>
    protected bool StoreAssetBundle(string assetBundleName, bool withDependencies)
    {
        var bundleInfo                      = _resourceInfo.GetAssetBundleInfo(assetBundleName);

        if(!Caching.IsVersionCached(_baseDownloadingURL + bundleInfo.name, bundleInfo.version))
        {
            Debug.Log(string.Format("'{0}' assetbundle didn't be downloaded!", assetBundleName));
            return false;
        }

        if(withDependencies)
        {
            // Dependencies are stored first, each on its own without nested dependencies, and the
            // list is kept so PutAwayAssetBundle releases the same set.
            var dependancies                        = _assetBundleManifest.GetAllDependencies(bundleInfo.name);
            if(0 != dependancies.Length)
            {
                List<string> dependancyList         = new List<string>();
                for(int i = 0; i < dependancies.Length; ++i)
                {
                    string dependency               = dependancies[i];
                    dependancyList.Add(dependency);
                    StoreAssetBundle(dependency, false);
                }
                
                // An existing record is kept so a repeated store does not throw on Add.
                if(!_dependencies.ContainsKey(assetBundleName))
                {
                    _dependencies.Add(assetBundleName, dependancyList.ToArray());
                }
            }

            // Stays Store until this bundle's coroutine finishes waiting on its dependencies.
            _status                         = EStatus.Store;
        }

        string error;
        AssetBundleRef bundle               = GetAssetBundleRef(assetBundleName, out error);
        if(null == bundle)
        {
            WWW www                         = LoadFromCacheOrDownload(assetBundleName);
            // An old failure is cleared so this attempt is judged on its own result.
            _downloadingErrors.Remove(assetBundleName);
            // A top-level store (withDependencies true) passes isDependency false, so its
            // coroutine waits for the dependencies.
            StartCoroutine(WaitForStoringAssetBundle(www, assetBundleName, !withDependencies));
        }
        else
        {
            if(withDependencies)
            {
                // Already in memory, so there is nothing to wait for and status returns to Ready
                // at once.
                _status                     = EStatus.Ready;
            }
            // Each successful store adds one reference, which a matching PutAwayAssetBundle
            // releases.
            bundle.UpdateReferencedCount(1);
        }
        return true;
    }

    /// <summary>
    /// Releases one reference from each recorded dependency, then from the bundle. It returns true
    /// whether or not anything was held, and keeps the dependency record for the next store to
    /// reuse.
    /// </summary>
    public bool PutAwayAssetBundle(string assetBundleName, bool withDependencies)
    {
        if(withDependencies)
        {
            if(_dependencies.ContainsKey(assetBundleName))
            {
                string[] dependancies           = _dependencies[assetBundleName];
                for(int i = 0; i < dependancies.Length; ++i)
                {
                    string dependency           = dependancies[i];
                    PutAwayAssetBundle(dependency, false);
                }
            }
        }

        // Looked up directly: its dependencies may be gone already.
        AssetBundleRef bundle                   = null;
        _storedAssetBundles.TryGetValue(assetBundleName, out bundle);
        if(null != bundle)
        {
            if(bundle.UpdateReferencedCount(-1) == 0)
            {
                // Unload(true) also destroys assets loaded from the bundle, unlike the false used
                // on the unload path, so instances still using them lose those assets.
                bundle.Unload(true);
                _storedAssetBundles.Remove(assetBundleName);
            }
        }

        return true;
    }

    /// <summary>
    /// The URL uses the name from ResourceInfo and the cache entry is chosen by its version; a
    /// version not yet cached makes Unity download again. Unknown bundles give null.
    /// </summary>
    protected WWW LoadFromCacheOrDownload(string assetBundleName)
    {
        ResourceInfo.AssetBundleInfo bundleInfo    = _resourceInfo.GetAssetBundleInfo(assetBundleName);
        if (null == bundleInfo)
        {
            return null;
        }

        string url                              = _baseDownloadingURL + bundleInfo.name;
        return WWW.LoadFromCacheOrDownload(url, bundleInfo.version);
    }

    /// <summary>
    /// True only after Init; Initialize doesn't set it.
    /// </summary>
    public bool IsInitialze
    {
        get
        {
            return _isInitialized;
        }
    } 
}
