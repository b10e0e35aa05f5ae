/*
 * Wraps the Google Play Games plugin as a singleton that survives scene loads, signs the user in,
 * waits for an access token and exposes the token, profile name, id and picture, along with
 * leaderboard, achievement and progress calls. Init must run before LogIn so that
 * PlayGamesPlatform is configured and activated as Social.Active. LogIn either authenticates first
 * or, when already authenticated, goes straight to polling for the token. Both routes end by
 * invoking onLoginCallback, and IsLoggedIn tells the subscriber whether sign-in worked. The
 * getters and UI calls check Social.localUser.authenticated and do nothing or return null when
 * signed out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using JsonFx.Json;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms.GameCenter;

//구글 플러스 관리 클래스
public class GooglePlusManager : MonoBehaviour
{
	private static GooglePlusManager	_instance;
	/// <summary>
	/// Adding the component runs Awake during AddComponent, and Awake assigns _instance, so the
	/// first access already returns the new component.
	/// </summary>
	public static GooglePlusManager		Instance
	{
		get
		{
			if( _instance == null )
			{
				GameObject obj = new GameObject("GooglePlusManager");
				obj.AddComponent<GooglePlusManager>();
			}

			return _instance;
		}
	}
	
	private bool	_isInitialized = false;
	public bool 	IsInitialze
	{
		get	{ return _isInitialized; }
	}

	private bool	_isLoggedIn = false;
	public bool 	IsLoggedIn
	{
		get	{ return _isLoggedIn; }
	}
	
	private string	_tag = "<GooglePlusManager>";
	
	private string	_accessToken = string.Empty;
	public string GooglePlusAccessToken
	{
		get	{ return _accessToken; }
	}
	
	/// <summary>
	/// Invoked once per LogIn attempt: after the token arrives on success, or directly when
	/// authentication fails. Subscribers read IsLoggedIn to tell which.
	/// </summary>
	public delegate void onLoginDelegate();
	public onLoginDelegate onLoginCallback;

	public delegate void onGetMyProfileDelegate(bool isSucceed);

	//컴포넌트로서 초기화
	void Awake()
	{
		DontDestroyOnLoad( gameObject );
		
		_instance = this;
		_isLoggedIn = false;
		_isInitialized = false;
	}

	//구글 플러스 초기화
	public void Init ()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequireGooglePlus().Build();
		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();

		_isInitialized = true;
		Debug.Log (_tag + "initialize");
	}
	
	//안드로이드에서는 Google Play Game Service를 이용해 Google Plus에 로그인한다.
	public void LogIn()
	{
		Debug.Log (_tag + "LogIn Authenticated " + Social.localUser.authenticated);

		//안드로이드에 인증되어 있지 않은 상태이면
		if( !Social.localUser.authenticated )
		{
			PlayGamesLocalUser user = new PlayGamesLocalUser(PlayGamesPlatform.Instance);
			user.Authenticate((bool result)=>{
				LogInCallback(result);
			});
		}
		//안드로이드에 인증되어 있는 상태이면
		else
		{
			StartCoroutine(WaitingAccessToken());				
		}
	}
	
	//로그인 콜백 함수
	private void LogInCallback(bool result)
	{
		Debug.Log (_tag + "LogInCallback " + result);
		if(result)
		{
			StartCoroutine(WaitingAccessToken());				
		}
		else
		{
			_isLoggedIn = result;
			onLoginCallback();
		}
	}
	
	IEnumerator WaitingAccessToken()
	{
		Debug.Log (_tag + "WaitingAccessToken Start");
		
		// Polls once per frame, with no timeout, until GetAccessToken returns non-null; only then
		// are the token and IsLoggedIn set.
		while(PlayGamesPlatform.Instance.GetAccessToken() == null)
		{
			yield return null;
		}
		_accessToken = PlayGamesPlatform.Instance.GetAccessToken();
		_isLoggedIn = true;
		
		Debug.Log (_tag + "WaitingAccessToken End");
		
		//로그인이 성공하면 콜백
		onLoginCallback();
	}
	
	public void LogOut()
	{
		if(Social.localUser.authenticated)
		{
			//로컬 계정으로 돌아감.
			((PlayGamesPlatform)Social.Active).SignOut();
			_isLoggedIn = false;
		}
	}
	
	public void ShowLeaderboard()
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
	}
	
	public void ShowAchievement()
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
	}
	
	//업적 달성
	public void ProgressAchievement(ServiceData.AchievementInfo aInfo, string gid)
	{
		if(Social.localUser.authenticated)
		{
			// Reports 100 percent, which completes the achievement. The callback copies the
			// outcome into aInfo.isClear, so a failed report leaves it false.
			Social.ReportProgress( gid, 100, (bool success) => 
			                  {
				                  aInfo.isClear = success;
				                  Debug.Log ("ProgressAchievement " + success);
			                  });
		}
	}

	//내 프로필 사진 얻어오기
	public Texture2D GetMyPicture()
	{
		if(Social.localUser.authenticated)
		{
			return Social.localUser.image;
		}
		else
			return null;
	}

	//내 프로필 정보 얻어오기
	public string GetMyProfile()
	{
		if(Social.localUser.authenticated)
		{
			return Social.localUser.userName;
		}
		else
			return null;
	}

	//내 프로필 정보 얻어오기
	public string GetMyID()
	{
		if(Social.localUser.authenticated)
		{
			return Social.localUser.id;
		}
		else
			return null;
	}

	//안드로이드에서는 Google Plus 사용 끝...
}
