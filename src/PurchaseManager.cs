/*
 * Bridges in-app purchases to the Android activity. MakePurchase resets the status to NONE and
 * asks the activity to buy; the public string callbacks then set PurchaseStatus and Receipt, which
 * callers poll. GMSecurityVerify splits a signature from signed data and sends both to the account
 * service behind an indicator popup. It then reports the server's verdict back to the activity.
 * Only Android fetches the activity in Awake, and the iPhone branches only log.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PurchaseManager : MonoBehaviour 
{
	public AndroidJavaObject activity;
	public enum EPurchaseStatus { SUCCESSED, FAILED, NONE }


	private bool _isInitialized;
	private static PurchaseManager instance = null;
	private EPurchaseStatus _purchaseStatus = EPurchaseStatus.NONE;
	private string _receipt = string.Empty;



	public EPurchaseStatus PurchaseStatus
	{
		get
		{
			return _purchaseStatus;
		}
	}

	public string Receipt
	{
		get
		{
			return _receipt;
		}
	}

	public static PurchaseManager Instance
	{
		get
		{
			// Reuses a manager already in the scene before creating a new one that is kept across
			// scene loads.
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(PurchaseManager)) as PurchaseManager;
			}
			
			if(instance == null)
			{
				GameObject go = new GameObject("PurchaseManager");
				instance = go.AddComponent(typeof(PurchaseManager)) as PurchaseManager;
				DontDestroyOnLoad(go);
			}
			
			return instance;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad (this) ;

		if( Application.platform == RuntimePlatform.Android  )
		{
			AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
			activity = jc.GetStatic<AndroidJavaObject>( "currentActivity" );
		}
		else if( Application.platform == RuntimePlatform.IPhonePlayer  )
		{
		}

		_isInitialized = false;
	}

	public void Init()
	{
		transform.SetAsLastSibling ();

		Debug.Log ("PurchaseManagerinitialize");
		_isInitialized = true;
	}

	public void MakePurchase(string productID, string purchaserID)
	{
		Debug.Log ("MakePurchase : productID " + productID + ", purchaserID " + purchaserID);

		// Resetting to NONE before the native call lets callers wait for the status to change to
		// SUCCESSED or FAILED.
		_purchaseStatus = EPurchaseStatus.NONE;

		if (Application.platform == RuntimePlatform.Android ) {
			activity.Call("BuyProduct", productID, purchaserID);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer ) {
			Debug.Log("IOS Store Loaded ProcessPurchase");
		}
	}


	public void PurchaseSuccessCallback(string receipt)
	{
		Debug.Log("PurchaseSuccessCallback");
		_receipt = receipt;
		_purchaseStatus = EPurchaseStatus.SUCCESSED;
	}

	/// <summary>
	/// The result text is not kept; only the status changes, and Receipt keeps whatever an earlier
	/// success stored.
	/// </summary>
	public void PurchaseFailCallback(string result)
	{
		Debug.Log("PurchaseFailCallback");
		_purchaseStatus = EPurchaseStatus.FAILED;
	}

	public void ResultRestoreItem(string strRestoreItemId)
	{
		Debug.Log ("ResultRestoreItem " + strRestoreItemId);
	}

	public void GMSecurityVerify(string data)
	{
		activity.Call("nativeResetIsVerifyed");

		// For data "sig|payload" the signature is "sig" and the signed data is "payload"; text
		// after a second separator is ignored.
		string signiture = data.Split(new char[]{'|'})[0];
		string singedData = data.Split(new char[]{'|'})[1];
		StartCoroutine( GMSecurityVerifyCoroutine(signiture, singedData) );
	}

	private IEnumerator GMSecurityVerifyCoroutine(string signiture, string singedData)
	{
		Debug.Log ("GMSecurityVerify");

		// Waits one frame before showing the indicator and sending the request.
		yield return null;


		PopupBase popup = PopupManager.Instance.ShowPopUp (PopupType.IndicatorPopup);
		int requestHandle = Service.ACCOUNT.PurchaseItemGMSign (singedData, signiture);

		IService.HttpResult result;
		// PopResult stays null while the request is pending, so the coroutine checks once per
		// frame until a result arrives.
		while ((result = Service.ACCOUNT.PopResult(requestHandle)) == null)
			yield return null;
		
		popup.ClosePopUp ();
		requestHandle = InvalidDefine.InvalidHTTPRequestHandle();
		
		if (result.IsSuccess ()) {
			Debug.Log ("GmSign Success");
			activity.Call("SetVerifyedSuccess");
		} else {
			Debug.Log ("GmSign Failed");
			activity.Call("SetVerifyedFail");
		}

	}

	public void TestPurchase()
	{
		MakePurchase ("com.pango.panbingo.diamond100", "test");
	}
	
	public bool IsInitialze
	{
		get
		{
			return _isInitialized;
		}
	}
}
