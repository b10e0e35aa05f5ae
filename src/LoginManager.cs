/*
 * Runs the login scene as a per-frame state machine: it waits for game data and a push token,
 * tries to resume the saved session, and otherwise shows buttons for guest, Facebook or Google
 * sign-in. Awake starts the UpdateManager coroutine, which polls the current request handle each
 * frame. Button handlers and platform callbacks only set _platform and _token and call Login, Join
 * or AutoLogin, which issue the request and move _state. A successful Login leads to AutoLogin
 * when a session key came back or to Join otherwise. A successful Join leads to AutoLogin, and a
 * successful AutoLogin loads GameScene. Failures park the machine in Count, where nothing is
 * polled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

// 로그인씬 관리 객체 클래스
public class LoginManager : MonoBehaviour
{
	private string		_tag = "<LoginManager>";

	/// <summary>
	/// Count, which None aliases, is the idle state. No switch case matches it, so the loop only
	/// yields until a handler issues a new request.
	/// </summary>
	public enum State
	{
		DBLoad,				// db로딩 완료까지의 대기
		GetDeviceToken,		// 푸시 토큰 얻을 때의 대기
		AutoLogin,			// 자동로그인 요청 준비 상황
		Login,				// 로그인 요청 후 대기
		Join,				// 첫 로그인시 회원가입 진행 요청 후 대기
		Count,
		
		None = Count
	}

	/// <summary>
	/// Starts at DBLoad, the default first enum member. The _requestHandle below holds
	/// InvalidHTTPRequestHandle whenever no server request is pending.
	/// </summary>
	private State _state;

	//자동로그인 할 때 필요한 정보
	private int			_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
	private EPlatformType	_platform = EPlatformType.None;
	private string		_token = string.Empty;
	private string		_userID = string.Empty;
	/// <summary>
	/// Join sends these for every platform, but Login sends them only for Pango; Login's other
	/// branches pass empty strings.
	/// </summary>
	private string		_userPW = string.Empty;
	private string		_userPWConfirm = string.Empty;
	
	//로딩 UI 관련
	public GameObject	_dblaodUI;
	public GameObject	_dbloadCatPosition;
	public GameObject	_dbloadCat;
	public GameObject	_dbloadGauge;
	public Text			_dbloadText;
	
	//무로그인 UI
	public GameObject	_loginUI;
	public Text			_btnLoginForFacebookText;
	public Text			_btnLoginForGoogleText;
	public Text			_btnLoginForGuestText;

	//로그인된 UI
	public GameObject	_loggedinUI;
	public Image		_myPic;
	public Text			_myName;
	public Text			_myID;
	
	public Text			_scoreDebug;

	private PopupBase	_indicator = null;

	public List<string>	_facebookPermissions = new List<string>();

	//google
	private AndroidPermission _permission;
	/// <summary>
	/// The permission checked before Google sign-in; OnRequestResult matches denied entries against
	/// this exact string.
	/// </summary>
	string _strpermission = "android.permission.GET_ACCOUNTS";

	//====================================================================
	//초기화
	//====================================================================
	void Awake()
	{	
		//로그인UI숨기고
		SetLoginUI(false);
		
		//시스템 초기화
		if(!SystemManager.Instance.IsInitialze)
		{
			SystemManager.Instance.Init();
		}
		
		SoundManager.Instance.SetBgm(SOUND_BGM_TYPE.SOUND_BGM_TITLE);
		
		SetText();

		// Loops until the object is destroyed, handling one state step per frame.
		StartCoroutine(UpdateManager());
	}
	
	void Start()
	{
		// Created once. The handlers bound here route permission outcomes: the explain and
		// non-explain cases show a dialog, already-granted continues to Google sign-in, and
		// failures show an alert.
		if(_permission == null)
		{
			_permission = new AndroidPermission();
			_permission.Init();

			_permission.OnCheckExplainAction = OnCheckExplain;
			_permission.OnCheckNonExplainAction = OnCheckNonExplain;
			_permission.OnCheckAlreadyAction = OnCheckAlready;
			_permission.OnCheckFailedAction = OnCheckFailed;
			_permission.OnResultAction = OnRequestResult;
		}
	}
	
	void SetText()
	{
		_btnLoginForFacebookText.text	= TextManager.Instance.GetUIString("btn_loginforfacebook");
		_btnLoginForGoogleText.text		= TextManager.Instance.GetUIString("btn_loginforgoogleplus");
		_btnLoginForGuestText.text		= TextManager.Instance.GetUIString("btn_loginforguest");
	}
	
	//====================================================================
	//계속 호출되는 함수
	//====================================================================
	IEnumerator UpdateManager()
	{
		while(true)
		{
			//상황별 처리
			switch( _state )
			{
				//DB Load
				case State.DBLoad:
				{
					_dbloadText.text = "Load DB... " + DataManager.Instance.Progress.ToString() + "%";
					// Progress is a percentage, so at 50 the gauge's x scale becomes 0.5 and at
					// 100 it is full width.
					_dbloadGauge.transform.localScale = new Vector3(DataManager.Instance.Progress * 0.01f, 1.0f, 1.0f);
				
					//고양이 로딩
					_dbloadCat.transform.position = _dbloadCatPosition.transform.position;
				
					//데이터로딩 완료
					if(true == SystemManager.Instance.IsDataLoaded)
					{				
						//디바이스 토큰 얻기를 기다림
						_state = State.GetDeviceToken;
						
						//푸시 초기화
						PushManager.Instance.Initialize();
					}
				}
				break;
				
				//Get Device Token
				case State.GetDeviceToken:
				{
					// Because _state is no longer DBLoad, SetLoginUI(false) now shows the login
					// buttons. PrepareAutoLogin then picks the next state. If it leaves _state
					// unchanged, as with a signed-in platform whose token is null, this branch
					// runs again next frame.
					if(true == PushManager.Instance.PushTokenLoaded())
					{
						//로그인UI숨기고
						SetLoginUI(false);
						
						//자동로그인 준비
						PrepareAutoLogin();
					}
				}
				break;
				
				//AutoLogin
				case State.AutoLogin:
				{
					//응답을 기다리기 전에 Indicator UI를 띄움
					if(_requestHandle != InvalidDefine.InvalidHTTPRequestHandle() && _indicator == null)
					{
						// The indicator opens only while a handle is valid and none is already
						// shown, so one popup covers the whole wait.
						_indicator = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);
					}

					// A null result means the response has not arrived; the state is kept and
					// polled again next frame.
					IService.HttpResult result = Service.ACCOUNT.PopResult(_requestHandle, false);
					if(result != null)
					{
						if(_indicator != null)
						{
							_indicator.ClosePopUp();
							_indicator = null;
						}

						// Reset so that a later button press can start a new Login or Join.
						_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
						//로그인 성공
						if(result.IsSuccess() == true)
						{
							// Count stops the polling while the scene switch happens.
							_state = State.Count;
							
							//로그인이 성공 했으므로 메인 UI로 넘어감
							SceneManager.LoadScene("GameScene");						
						}
						else
						{
							// A failed resume leaves the login buttons visible, since the
							// GetDeviceToken step already turned them on.
							Debug.Log(string.Format("{0} Failed", _state));
							_state = State.Count;
						}
					}
				}
				break;
				
				//Login
				case State.Login:
				{
					//응답을 기다리기 전에 Indicator UI를 띄움
					if(_requestHandle != InvalidDefine.InvalidHTTPRequestHandle() && _indicator == null)
					{
						_indicator = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);
					}

					IService.HttpResult result = Service.ACCOUNT.PopResult(_requestHandle, false);
					if(result != null)
					{
						if(_indicator != null)
						{
							_indicator.ClosePopUp();
							_indicator = null;
						}

						// Cleared before branching because Join refuses to run while a handle is
						// set and would otherwise drop the follow-up request.
						_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
						//로그인 성공
						if(result.IsSuccess() == true)
						{
							Debug.Log(string.Format("{0} Successed ", _state));

							//세션키 있으면 자동 로그인, 없으면 초기 가입을 위해 Join 한테 넘김....
							if(Service.ACCOUNT.sessionInfo.sessionKey.Length > 0)
							{
								// Either follow-up issues a new request and moves _state,
								// replacing the Login state polled here.
								AutoLogin();
							}
							else
							{
								Join(_platform, _token);
							}
						}
						//로그인 실패
						else
						{
							Debug.Log(string.Format("{0} Failed", _state));
							_state = State.Count;
						}
					}
				}
				break;
				
				//Join
				case State.Join:
				{
					//응답을 기다리기 전에 Indicator UI를 띄움
					if(_requestHandle != InvalidDefine.InvalidHTTPRequestHandle() && _indicator == null)
					{
						_indicator = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);
					}

					IService.HttpResult result = Service.ACCOUNT.PopResult(_requestHandle, false);
					if(result != null)
					{
						if(_indicator != null)
						{
							_indicator.ClosePopUp();
							_indicator = null;
						}

						_requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
						//로그인 성공
						if(result.IsSuccess() == true)
						{
							Debug.Log(string.Format("{0} Successed", _state));

							// Registration does not enter the game directly; the new account is
							// resumed through AutoLogin, whose success loads GameScene.
							AutoLogin();
						}
						//로그인 실패
						else
						{
							Debug.Log(string.Format("{0} Failed", _state));
							_state = State.Count;
						}
					}
				}
				break;
			}
			
			yield return null;
		}
	}
	
	//====================================================================
	//로그인UI와 로그인된UI의 온오프
	//====================================================================
	void SetLoginUI(bool isLoggedin)
	{
		//로그인씬의 초기 상태이면 로딩 UI만!
		if(State.DBLoad == _state)
		{
			// In DBLoad the argument is ignored and only the loading panel shows.
			_dblaodUI.SetActive(true);
			
			_loginUI.SetActive(false);
			_loggedinUI.SetActive(false);
		}

		//아니면 로딩 UI 숨기고
		else
		{
			_dblaodUI.SetActive(false);
			// From here on, exactly one of the two login panels is active.
			_loginUI.SetActive(!isLoggedin);
			_loggedinUI.SetActive(isLoggedin);
		}
	}
	
	//====================================================================
	//로그인 된 UI의 정보 표시
	//====================================================================
	void SetMyFacebookProfile()
	{
		_myName.text = FacebookManager.Instance.MyInfo.Name;
		_myPic.sprite = FacebookManager.Instance.MyInfo.Picture;
		_myID.text = FacebookManager.Instance.MyInfo.ID;
	}

	void SetMyGoogleProfile()
	{
		_myName.text = GooglePlusManager.Instance.GetMyProfile();
		// Builds a sprite from the bottom-left 128 by 128 pixels of the profile texture, with a
		// pivot at (0, 0).
		_myPic.sprite = Sprite.Create(GooglePlusManager.Instance.GetMyPicture(), new Rect(0, 0, 128, 128), new Vector2());
		_myID.text = GooglePlusManager.Instance.GetMyID();
	}
	
	//Platform과 Token값으로 서버에서 자동로그인 요청
	void PrepareAutoLogin()
	{
		string token = string.Empty;
		
		// Only _platform drives the branch below; the token sent to the server comes from the
		// platform SDK.
		Singleton<GameConfigManager>.Instance.GetSession( out token, out _platform );

		switch(_platform)
		{
			case EPlatformType.Facebook:
			{
				//로그인 안되어 있으면
				if(FacebookManager.Instance.IsLoggedIn == false)
				{
					//로그인 처리...
					FacebookManager.Instance.onLoginCallback += onLoginForFacebookCallback;
					// The handler is added before LogIn so it receives the result, and it removes
					// itself when called. Meanwhile _state goes to Count, and the callback
					// restarts the flow by calling Login.
					FacebookManager.Instance.LogIn(_facebookPermissions);
					_state = State.Count;
				}
				//로그인 되어 있으면
				else
				{
					if(FacebookManager.Instance.FacebookAccessToken != null)
					{
						_token = FacebookManager.Instance.FacebookAccessToken;
						Login(_platform, _token);
					}
					else
					{
						Debug.Log("FaceBook AccessToken is Null");
					}
				}
			}
			break;
			
			case EPlatformType.Google:
			{
				//로그인 안되어 있으면
				if(GooglePlusManager.Instance.IsLoggedIn == false)
				{
					//로그인 처리...
					GooglePlusManager.Instance.onLoginCallback += onLoginForGoogleCallback;
					GooglePlusManager.Instance.LogIn();
					_state = State.Count;
				}
				//로그인 되어 있으면
				else
				{
					if(GooglePlusManager.Instance.GooglePlusAccessToken != null)
					{
						_token = GooglePlusManager.Instance.GooglePlusAccessToken;
						Login(_platform, _token);
					}
					else
					{
						Debug.Log("Google AccessToken is Null");
					}
				}
			}
			break;

			case EPlatformType.GameCenter:
			{
				// The machine idles with the login buttons shown; no request is sent for this
				// platform.
				_state = State.Count;
			}
			break;
			
			default:
			{
				// Any other saved platform, such as Guest or None, resumes directly with the push
				// token.
				AutoLogin();
			}
			break;
		}
	}
	
	//====================================================================
	//자동 로그인 처리
	//====================================================================
	void AutoLogin()
	{
		Debug.Log(_tag + "AutoLogin");

		// The language is sent as the enum name, so English becomes "English". A returned handle
		// equal to InvalidHTTPRequestHandle means the request was not issued.
		_requestHandle = Service.ACCOUNT.AutoLogin(PushManager.Instance.PushToken, Application.systemLanguage.ToString());
		if(_requestHandle != InvalidDefine.InvalidHTTPRequestHandle())
		{
			_state = State.AutoLogin;
		}
		else
		{
			//자동 로그인에 실패했으면 UI를 보여줌
			_state = State.Count;
		}
	}
	
	//====================================================================
	//로그인처리 - id, token 저장
	//====================================================================
	void Login(EPlatformType platform, string token)
	{
		Debug.Log(_tag + "Login");

		//세션 요청 중이라면!! 다시 하지 말자.
		if(_requestHandle != InvalidDefine.InvalidHTTPRequestHandle())
		{
			// Returning here keeps _state as it is, so a second press while a request is pending
			// does not overwrite the handle being polled.
			return;
		}
		
		// The case is chosen by the _platform field while the request sends the platform argument;
		// every caller passes _platform, so the two agree. Only Pango sends the stored id and
		// password.
		switch(_platform)
		{
			case EPlatformType.Guest:
			case EPlatformType.Facebook:
			case EPlatformType.Google:
			case EPlatformType.GameCenter:
			default:
			{
				Debug.Log(string.Format(_tag + "Login Platform({0})", platform));
				_requestHandle = Service.ACCOUNT.Login(platform, token, string.Empty, string.Empty);
			}
			break;
			case EPlatformType.Pango:
			{
				Debug.Log(string.Format(_tag + "Login Platform({0})", platform));
				_requestHandle = Service.ACCOUNT.Login(platform, token, _userID, _userPW);
			}
			break;
		}

		// UpdateManager shows the indicator and polls the new handle from the next frame.
		_state = State.Login;
	}
	
	//====================================================================
	//회원가입처리
	//====================================================================
	void Join(EPlatformType platform, string token)
	{
		Debug.Log(_tag + "Join");

		//세션 요청 중이라면!! 다시 하지 말자.
		if(_requestHandle != InvalidDefine.InvalidHTTPRequestHandle())
		{
			return;
		}
		
		// Guest sign-in registers straight away with an empty token. Other platforms reach here
		// only after a successful Login that returned no session key.
		_requestHandle = Service.ACCOUNT.Join(platform, token, _userID, _userPW);
		_state = State.Join;
	}
	
	//====================================================================
	//버튼으로 로그인
	//====================================================================
	public void OnBtnLoginForGuest()
	{
		Debug.Log(_tag + "Press Login For Guest Button");
		
		//효과음 재생
		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
		
		_platform = EPlatformType.Guest;
		_token = string.Empty;
		
		Join(_platform, _token);
	}

	public void OnBtnLoginForFacebook()
	{
		Debug.Log(_tag + "Press Login For FaceBook Button");
		
		//효과음 재생
		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
		
		// Follows the Facebook branch of PrepareAutoLogin, except that _state is left alone while
		// the SDK login runs.
		_platform = EPlatformType.Facebook;

		//로그인 안되어 있으면
		if(FacebookManager.Instance.IsLoggedIn == false)
		{
			//로그인 처리...
			FacebookManager.Instance.onLoginCallback += onLoginForFacebookCallback;
			FacebookManager.Instance.LogIn(_facebookPermissions);
		}
		//로그인 되어 있으면
		else
		{
			if(FacebookManager.Instance.FacebookAccessToken != null)
			{
				_token = FacebookManager.Instance.FacebookAccessToken;
				Login(_platform, _token);
			}
			else
			{
				Debug.Log("FaceBook AccessToken is Null");
			}
		}
	}
	
	//gamecenter
	public void OnBtnLoginForGameCenter()
	{
		Debug.Log(_tag + "Press Login For GameCenter Button");

		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
		// Only records the platform; no request is sent from here.
		_platform = EPlatformType.GameCenter;
	}

	public void OnBtnLoginForGooglePlus()
	{
		Debug.Log(_tag + "Press Login For GooglePlus Button");

		// Google sign-in waits for the permission check; the granted path continues in
		// OnCheckAlready.
		if(_permission != null)
			_permission.CheckPermission(_strpermission, 0);
	}

	public void OnBtnInviteForFacebook()
	{
		FacebookManager.Instance.Invite();
	}
	
	public void OnBtnShareForFacebook()
	{
	}
	
	public void OnBtnSetScoreForFacebook()
	{
		FacebookManager.Instance.SetScore();
	}
	public void OnBtnQueryScoresForFacebook()
	{
		FacebookManager.Instance.QueryScores();
	}

	public void OnBtnShowAD()
	{
		AdManager.Instance.ShowVideoAD(EADType.UNITY);
	}	
	
	public void OnBtnShowAdmobAD()
	{
		AdManager.Instance.ShowVideoAD(EADType.ADMOB);
	}	
	
	public void OnBtnShowAdColonyAD()
	{
		AdManager.Instance.ShowVideoAD(EADType.ADCOLONY);
	}
	
	public void OnBtnShowAlertPopUp()
	{
		//팝업 생성
		PopupBase popupBase = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
		(popupBase as AlertPopup).SetPopUp(TextManager.Instance.GetString ("notice_join_fail_nickname_short"), false);
	}

	//로그인 콜백
	void onLoginForFacebookCallback()
	{
		// Removed first because the handler is added on every attempt; removing it keeps it to one
		// call per attempt instead of stacking.
		FacebookManager.Instance.onLoginCallback -= onLoginForFacebookCallback;

		//페이스북 로그인 되어 있으면
		if(FacebookManager.Instance.IsLoggedIn == true)
		{
			Debug.Log(_tag + "logined in Facebook");

			FacebookManager.Instance.onGetMyProfileCallback += onGetMyProfileForFacebookCallback;
			FacebookManager.Instance.GetMyProfile();
		}
		//페북 로그인 안되어 있으면
		else
		{
			Debug.Log(_tag + "not Logined in Facebook");
			_state = State.Count;
		}
	}

	//로그인 콜백
	void onGetMyProfileForFacebookCallback(bool isSucceed)
	{
		FacebookManager.Instance.onGetMyProfileCallback -= onGetMyProfileForFacebookCallback;

		_token = FacebookManager.Instance.FacebookAccessToken;
		// Login is requested whether or not the profile fetch worked; only the on-screen profile
		// depends on isSucceed.
		Login(_platform, _token);

		if(isSucceed)
		{
			Debug.Log(_tag + "succeed get my profile in Facebook");
			SetMyFacebookProfile();
		}
		else
		{
			Debug.Log(_tag + "failed get my profile in Facebook");
		}
	}

	//로그인 콜백
	void onLoginForGoogleCallback()
	{
		GooglePlusManager.Instance.onLoginCallback -= onLoginForGoogleCallback;
		
		//구글플러스 로그인 되어 있으면
		if(GooglePlusManager.Instance.IsLoggedIn == true)
		{
			Debug.Log(_tag + "logined in Google");
			
			// The token is read after GooglePlusManager has finished polling for it, so Login
			// sends the filled-in value.
			_token = GooglePlusManager.Instance.GooglePlusAccessToken;
			Login (_platform, _token);
			
			SetMyGoogleProfile();
		}
		//구글플러스 로그인 안되어 있으면
		else
		{
			Debug.Log(_tag + "not Logined in Google");
			_state = State.Count;
		}
	}
	
	//android permission
	public void OnCheckExplain(CheckEventArgs args)
	{
		if(_permission != null)
			_permission.ShowDialog(_strpermission, 0, TextManager.Instance.GetUIString("android_permission_title"), TextManager.Instance.GetUIString("android_permission_description"));
	}

	public void OnCheckNonExplain(CheckEventArgs args)
	{
		if(_permission != null)
			_permission.ShowDialog(_strpermission, 0, TextManager.Instance.GetUIString("android_permission_title"), TextManager.Instance.GetUIString("android_permission_description"));
	}

	public void OnCheckAlready(CheckEventArgs args)
	{
		Debug.Log (_tag + "OnCheckAlready " + args.permission);

		// The platform is recorded here, once the permission is confirmed, rather than in the
		// button handler.
		_platform = EPlatformType.Google;

		//로그인 안되어 있으면
		if(GooglePlusManager.Instance.IsLoggedIn == false)
		{
			Debug.Log(_tag + "Go Login For Google " + args.permission);
			//로그인 처리...
			GooglePlusManager.Instance.onLoginCallback += onLoginForGoogleCallback;
			GooglePlusManager.Instance.LogIn();
		}
		//로그인 되어 있으면
		else
		{
			if(GooglePlusManager.Instance.GooglePlusAccessToken != null)
			{
				Debug.Log(_tag + "Go Login Game");
				_token = GooglePlusManager.Instance.GooglePlusAccessToken;
				Login(_platform, _token);
			}
			else
			{
				Debug.Log(_tag + "Google AccessToken is Null");
			} 
		}
	}

	public void OnCheckFailed(ErrorEventArgs errArgs)
	{
		//팝업 생성
		PopupBase popupBase = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
		(popupBase as AlertPopup).SetPopUp(TextManager.Instance.GetUIString("android_permission_failed"), false);
	}	
	
	public void OnRequestResult(ResultEventArgs args)
	{
		// Only a denial of this exact permission raises the alert; other denied permissions, or a
		// grant, show nothing here.
		if (args.denined.Length > 0)
		{
			bool isFind = false;
			for (int i = 0; i < args.denined.Length; i++)
			{
				if (args.denined [i] == _strpermission)
				{
					isFind = true;
					break;
				}
			}

			if (isFind)
			{
				//팝업 생성
				PopupBase popupBase = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
				(popupBase as AlertPopup).SetPopUp(TextManager.Instance.GetUIString("android_permission_nonexplain"), false);
			}
		}
	}

}
