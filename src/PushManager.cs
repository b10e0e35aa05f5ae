/*
 * Obtains a push token for callers that poll PushTokenLoaded and then read PushToken. Initialize
 * runs once. On Android it asks the activity to register with GCM and waits for OnPushTokenLoaded,
 * while other non-iPhone platforms get the placeholder token at once. PushTimer falls back to the
 * placeholder when no token has arrived within five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PushManager : MonoBehaviour 
{
	private static string NoPushTokenString = "NoPushToken";
	private static string GCM_APP_ID = "YOUR_GCM_SENDER_ID";
	
	private bool _initialized;
	private bool _pushTokenLoaded;
	private string _pushToken = string.Empty;
	
	private static PushManager instance;
	
	public string PushToken
	{
		get
		{
			return _pushToken;
		}
	}
	
	public static PushManager Instance
	{
		get
		{
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(PushManager)) as PushManager;
			}
			
			if( instance == null )
			{
				GameObject go = new GameObject("PushManager");
				instance = go.AddComponent(typeof(PushManager)) as PushManager;
				DontDestroyOnLoad(go);
			}
			
			return instance;
		}
	}
	
	void Awake()
	{
		
	}

	public bool PushTokenLoaded()
	{
		return _pushTokenLoaded;
	}
	
	public void Initialize()
	{
        // Repeat calls return here, so a second call starts no second PushTimer.
        if(_initialized == true)
        {
            return;
        }

		_initialized = true;
		
		
		StartCoroutine( PushTimer() );
		
		if( Application.platform == RuntimePlatform.Android  )
		{
			Debug.Log ("PushManager Initialize");
			AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("registerGCM", GCM_APP_ID );
		}
		else if( Application.platform == RuntimePlatform.IPhonePlayer  )
		{
		}
		else
		{
			_pushTokenLoaded = true;
			_pushToken = NoPushTokenString;
		}
	}
	
	IEnumerator PushTimer()
	{
		yield return null;
		
		float time = 0f;

		while( _pushTokenLoaded == false )
		{
			time += Time.deltaTime;
			
			// Frame deltas add up, so at 0.02 s per frame the fallback fires after 250 frames.
			if(time >= 5f)
			{
				_pushTokenLoaded = true;
				_pushToken = NoPushTokenString;
				break;
			}
			
			yield return null;
		}
	}
	
	
	public void OnPushTokenLoaded( string token )
	{
		Debug.Log ("OnPushTokenLoaded : " + token);
		
		// A token arriving after the timeout still replaces the placeholder, since nothing here
		// refuses a late call.
		_pushTokenLoaded = true;
		_pushToken = token;
	}
}
