/*
 * Wraps the Facebook Unity SDK in a singleton that survives scene loads and is reached through
 * Instance. Init must run before the other calls. Its SDK callback, SetInit, is also reused after
 * login to refresh the cached login and init flags. Profile loading chains two Graph requests,
 * first id and name and then a 128 pixel square picture, and reports once through
 * onGetMyProfileCallback. Login and share results go to their own delegates, which callers assign
 * beforehand because the result handlers invoke them directly. Invites only log their outcome, and
 * score queries only keep the raw response.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using System.Collections.Generic;

public class FacebookManager : MonoBehaviour
{
    // Callback for login
    public delegate void onLoginDelegate();
    public onLoginDelegate onLoginCallback;

    // Callback for get my profile
    public delegate void onGetMyProfileDelegate(bool isSucceed);
    public onGetMyProfileDelegate onGetMyProfileCallback;

    // Callback for feed share
    public delegate void onFeedShareDelegete(bool isSucceed);
    public onFeedShareDelegete onFeedShareCallback;


    private static FacebookManager _instance;
    private bool _isInitialized;
    private bool _isLoggedIn;

    private string _tag = "<FaceBookManager>";
    private FacebookUserInfo _myInfo = new FacebookUserInfo();
    private string _appLink = "https://fb.me/example-game";

    private string _scoredebug;

    public FacebookManager()
    {
    }

    #region Properties
    public static FacebookManager Instance
    {
        get
        {
            if (FacebookManager._instance == null)
            {
                // AddComponent runs Awake at once, and Awake stores the new component in
                // _instance, so the getter returns it on this same call.
                GameObject managerObject = new GameObject("FaceBookManager");
                managerObject.AddComponent<FacebookManager>();
            }
            return FacebookManager._instance;
        }
    }

    public bool IsInitialze
    {
        get { return _isInitialized; }
    }

    public bool IsLoggedIn
    {
        get { return _isLoggedIn; }
    }

    public FacebookUserInfo MyInfo
    {
        get { return _myInfo; }
    }

    public string AppLink
    {
        get { return _appLink; }
    }

    public string ScoreDebug
    {
        get { return _scoredebug; }
    }

    public string FacebookAccessToken
    {
        get
        {
            return AccessToken.CurrentAccessToken.TokenString;
        }
    }
    #endregion

    #region Unity LifeCycle
    void Awake()
    {
        // Keeps the manager and its cached profile alive across scene loads. Both flags start
        // false until Init or SetInit reads them from the SDK.
        DontDestroyOnLoad(gameObject);
        _instance = this;
        _isLoggedIn = false;
        _isInitialized = false;
    }
    #endregion

    #region Public Functions
    public void Init()
    {
        if (!FB.IsInitialized)
        {
            // SetInit runs when the SDK finishes initializing, and OnHideUnity runs when SDK views
            // hide or show the game.
            FB.Init(SetInit, OnHideUnity);
            Debug.Log(_tag + "initialize");
        }
        else
        {
            // When the SDK is already initialized no init callback will come, so the login state
            // is read here instead.
            _isLoggedIn = FB.IsLoggedIn;
            Debug.Log(_tag + "already Initialized");
        }

        // FB.Init finishes asynchronously, so on the first call this can still be false; SetInit
        // updates it once the SDK is ready.
        _isInitialized = FB.IsInitialized;
    }

    private void SetInit()
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log(_tag + "logged in");
        }
        else
        {
            Debug.Log(_tag + "not logged in");
        }

        _isLoggedIn = FB.IsLoggedIn;
        _isInitialized = FB.IsInitialized;
    }

    /// <summary>
    /// Freezes game time (timeScale 0) while the SDK covers the game and restores normal speed (1)
    /// when the game is shown again.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (isGameShown)
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 0;
        }
    }

    public void LogIn(List<string> permissions)
    {
        FB.LogInWithReadPermissions(permissions, LogInCallback);
    }

    private void LogInCallback(IResult result)
    {
        Debug.Log(result.RawResult);

        // Refreshes the cached flags from the SDK whatever the outcome, so a cancelled login
        // leaves IsLoggedIn false. The delegate gets no result, so listeners read IsLoggedIn.
        SetInit();

        onLoginCallback();
    }

    public void LogOut()
    {
        FB.LogOut();
        _isLoggedIn = false;
    }

    // Graph API

    public void GetMyProfile()
    {
        // Asks only for id and name, the two keys FacebookUserInfo.Initialize reads.
        FB.API("/me?fields=id,name", HttpMethod.GET, GetMyProfileCallback);
    }
    #endregion

    private void SetMyProfile(IResult result)
    {
        _myInfo.Initialize(result);
    }

    private void GetMyPicture()
    {
        FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, GetMyPictureCallback);
    }

    private void GetMyProfileCallback(IResult result)
    {
        Debug.Log(result.RawResult);

        if (result.Error == null)
        {
            SetMyProfile(result);
            // The profile delegate is left to the picture request, so success is reported only
            // after both requests succeed.
            GetMyPicture();
        }
        else
        {
            Debug.Log(_tag + "GetMyProfile Error : " + result.Error);

            onGetMyProfileCallback(false);
        }
    }

    private void GetMyPictureCallback(IGraphResult result)
    {
        // Success here is judged by a texture being present, not by the Error field.
        if (result.Texture != null)
        {
            _myInfo.SetPicture(result.Texture);

            onGetMyProfileCallback(true);
        }
        else
        {
            Debug.Log(_tag + "GetMyPicture Error : " + result.Error);

            onGetMyProfileCallback(false);
        }
    }

    public void Invite()
    {
        FB.Mobile.AppInvite(new Uri(_appLink), callback: InviteCallback);
    }

    private void InviteCallback(IResult result)
    {
        // Checks run in order: cancel, then error, then a non-empty raw result. A result matching
        // none of them is not logged.
        if (result.Cancelled)
        {
            Debug.Log(_tag + "Invite cancelled");
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            Debug.Log(_tag + "Error on invite : " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log(_tag + "Success on invite");
        }
    }

    // POST
    public void Share(string title, string caption, string desc, Uri pricture)
    {
        // The post always links to _appLink, and empty strings fill the first and seventh
        // arguments.
        FB.FeedShare(String.Empty, new Uri(_appLink), title, caption, desc, pricture, String.Empty, callback: ShareCallback);
    }

    private void ShareCallback(IResult result)
    {
        // If the result is not cancelled, has no error and has no raw result, onFeedShareCallback
        // is never called.
        if (result.Cancelled)
        {
            Debug.Log(_tag + "Share cancelled");

            onFeedShareCallback(false);
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            Debug.Log(_tag + "Error on share : " + result.Error);

            onFeedShareCallback(false);
        }
        else if (!String.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log(_tag + "Success on share");

            onFeedShareCallback(true);
        }
    }

    public void SetScore()
    {

    }

    public void QueryScores()
    {
        FB.API("/app/scores?fields=score,user.limit(30)", HttpMethod.GET, QueryScoresCallback);
    }

    private void QueryScoresCallback(IResult result)
    {
        Debug.Log(_tag + "QueryScoresCallback: " + result.RawResult);

        // The response is kept unparsed and is exposed only through ScoreDebug.
        _scoredebug = result.RawResult;
    }
}
