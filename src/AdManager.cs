/*
 * Puts five ad providers behind one persistent singleton. Init starts each provider and routes
 * every video completion into OnVideoADFinished. That method reports whether the ad finished to
 * onVideoAdCallback and then clears the pending-request flag. ShowVideoAD and ShowAD pick a
 * provider by EADType. AdMob and Vungle share that one flag, so while either has a request
 * pending, both refuse new requests.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public enum EADType
{
    NONE,
    UNITY,
    ADCOLONY,
    ADMOB,
    TNKAD,
    VUNGLE
}

public class AdManager : MonoBehaviour
{
    public delegate void onVideoAdDelegate(bool finished);

    private static AdManager _instance = null;
    
    private bool _isInitialized     = false;
    private bool _isRequest         = false;

    private string _tag             = "<AdManager>";

    /// <summary>
    /// The provider wrappers are static, built when the class is first used, and shared by every
    /// AdManager instance.
    /// </summary>
    public static UnityAD _unityAD          = new UnityAD();
    public static AdMobAD _admobAD          = new AdMobAD();
    public static AdColonyAD _adColonyAD    = new AdColonyAD(); 
    public static TnkAD _tnkAD              = new TnkAD();
    public static VungleAD _vungleAD        = new VungleAD();

    public onVideoAdDelegate onVideoAdCallback;

    public static AdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("AdManager");
                obj.AddComponent<AdManager>();
            }
            return _instance;
        }
    }

    public bool IsInitialze
    {
        get { return _isInitialized; }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        _instance = this;
        _isInitialized = false;
    }

    /// <summary>
    /// Must run after the account is loaded, since TnkAD reads the user uid; it also resets the
    /// pending-request flag.
    /// </summary>
    public void Init()
    {
        _unityAD.Init(OnUnityADShowResultCallback);
        _admobAD.Init(OnADMobShowResultCallback);
        _adColonyAD.Init(OnADColonyVideoADResultCallback);
        _tnkAD.Init();
        _vungleAD.Init(OnVungleShowResultCallback);

        Debug.Log(_tag + "initialize");
        _isInitialized = true;
        _isRequest = false;
    }

    /// <summary>
    /// Only TNKAD does anything here; the other types fall through without showing an ad.
    /// </summary>
    public void ShowAD(EADType type)
    {
        switch(type)
        {
            case EADType.UNITY:
                break;
            case EADType.ADCOLONY:
                break;
            case EADType.ADMOB:
                break;
            case EADType.TNKAD:
                ShowTnkAD();
                break;
            case EADType.VUNGLE:
                break;
        }
    }

    /// <summary>
    /// TNKAD has no video path and does nothing.
    /// </summary>
    public void ShowVideoAD(EADType type)
    {
        switch (type)
        {
            case EADType.UNITY:
                ShowUnityVideoAD();
                break;
            case EADType.ADCOLONY:
                ShowAdColonyVideoAD();
                break;
            case EADType.ADMOB:
                ShowAdMobVideoAD();
                break;
            case EADType.TNKAD:
                break;
            case EADType.VUNGLE:
                ShowVungleAD();
                break;
        }
    }

    //Unity Ad
    public void ShowUnityVideoAD()
    {
        // Unity Ads is not gated by _isRequest; it shows only when the SDK reports an ad ready.
        if(_unityAD.IsAvailableShowAD)
        {
            _unityAD.Show();
        }
    }

    //AdMob
    public void ShowAdMobVideoAD()
    {
        // The flag is set before the request, so a second call cannot start another request until
        // a completion callback clears it.
        if (_isRequest == false) 
        {
            _isRequest = true;
            _admobAD.ShowInterstitial ();
        }
    }

    public void ShowAdMobBanner()
    {
        _admobAD.ShowBanner(GoogleMobileAds.Api.AdPosition.Bottom);
    }

    public void HideAdMobBanner() 
    {
        _admobAD.HideBanner();
    }

    //Adcolony
    public void ShowAdColonyVideoAD()
    {
        _adColonyAD.Show();
    }

    //TnkAD
    public void ShowTnkAD()
    {
        _tnkAD.Show();
    }

    //Vungle
    public void ShowVungleAD()
    {
        if (_isRequest == false)
        {
            _isRequest = true;
            _vungleAD.Show();
        }
    }

    private void OnVideoADFinished(bool ad_was_shown)
    {
        Debug.Log("On Video Finished");
        // onVideoAdCallback must be assigned before any ad completes, since invoking a null
        // delegate throws NullReferenceException before _isRequest is cleared.
        onVideoAdCallback(ad_was_shown);

        _isRequest = false;
    }

    //unity Ad
    private void OnUnityADShowResultCallback(ShowResult result)
    {
        // Finished maps to true; Skipped and Failed both map to false.
        OnVideoADFinished(result == ShowResult.Finished);
    }

    //Adcolony
    private void OnADColonyVideoADResultCallback(bool ad_was_shown)
    {
        OnVideoADFinished(ad_was_shown);
    }

    //ADMob
    private void OnADMobShowResultCallback(bool ad_was_shown)
    {
        OnVideoADFinished(ad_was_shown);
    }

    private void OnVungleShowResultCallback(bool ad_was_shown)
    {
        OnVideoADFinished(ad_was_shown);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Forwards app pause and resume to the Vungle SDK.
        if (pauseStatus)
        {
            Vungle.onPause();
        }
        else
        {
            Vungle.onResume();
        }
    }
}
