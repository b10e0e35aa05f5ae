/*
 * Base for client services that track HTTP requests by integer handle. A subclass calls Start with
 * a handle from MessageManager, receives responses through OnNotified and calls Complete. Complete
 * drops the handle from the waiting set and stores an HttpResult, which callers collect with
 * PopResult. Status reflects only the latest Start or Complete across all requests. The Get
 * helpers expect each JSON value to be a string and parse it.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class IService {
	public class HttpResult {
		public EResult result;
		public EResultDetail resultDetail;
		public int httpRequestHandle;

		public bool IsSuccess() {
			return result == EResult.Success;
		}
	}
	
	public enum EResult {
		None,
		
		Success,
		Fail
	};
	
	public enum EResultDetail {
		InvalidResult = -1,
		None,
		Maintanance,
		Disconnected,
		
		Error		= 3,
		HTTPError 	= 4,
		HTTPTimeOut  = 5,
		
		UsedCoupon = 41,
		InvalidCoupon = 42,
		AleadyInstall = 43
	};
	
	public enum EStatus {
		Networking,
		Complete,		
		None
	};
	
	Dictionary <int, HttpResult> _resultMap = new Dictionary <int, HttpResult>();
	HashSet<int> _waitingRequestHandleSet = new HashSet<int>();
	
	EStatus _status;
	
	public IService() {
		_status = EStatus.None;
	}
	
	public EStatus Status { get { return _status; } }
	public abstract void Update(float dt);
	public abstract EResultDetail GetNetworkResultDetail(int code);

	public virtual void Clear() {
		_status = EStatus.None;		
		_resultMap.Clear();
		_waitingRequestHandleSet.Clear();
	}
	
	/// <summary>
	/// Returns null when no result is stored for the handle. With eraseLegacyResult set, every
	/// other stored result is discarded after the requested one is taken.
	/// </summary>
	public HttpResult PopResult(int httpRequestHandle, bool eraseLegacyResult = false) {
		HttpResult result = null;
		if (_resultMap.ContainsKey(httpRequestHandle)) {
			result = _resultMap[httpRequestHandle];
			_resultMap.Remove(httpRequestHandle);
		}
		
		if (eraseLegacyResult)
			_resultMap.Clear();
		
		return result;
	}
	
	public void PushResult(HttpResult result) {
		// Dictionary.Add throws if a result for the same handle is still unpopped, so a handle
		// must be popped before it completes again.
		_resultMap.Add(result.httpRequestHandle, result);
	}
		
	public int Start(int handle) {
		_status = EStatus.Networking;
		_waitingRequestHandleSet.Add(handle);
		
		return handle;
	}
	
	public void OnNotified(MessageManager.NetworkKind networkKind, object message){
		if (networkKind == MessageManager.NetworkKind.HTTP) {
			OnHTTPNotified((Network.HTTPResponseData)message);
		}
		else if (networkKind == MessageManager.NetworkKind.UDP) {
			OnUDPNotified((Network.UDPResponseData)message);
		}
	}
	
	protected void Complete(EResult result, int requestHandle){
		Complete (result, requestHandle, EResultDetail.None);
	}
	/// <summary>
	/// Status becomes Complete even while other handles are still waiting.
	/// </summary>
	protected void Complete(EResult result, int requestHandle,EResultDetail resultDetail) {
		_status = EStatus.Complete;
		
		HttpResult response = new HttpResult();
		response.result = result;
		response.resultDetail = resultDetail;
		response.httpRequestHandle = requestHandle;
		
		_waitingRequestHandleSet.Remove(requestHandle);
		PushResult(response);
		
		Debug.Log (string.Format("\t Result : {0}, handle {1}, detail {2}",
			result, requestHandle, resultDetail.ToString()));
	}
	
	protected bool IsErrorNetworkResultCode(int code) {
		return code == 1 || code == 2;
	}
	
	protected bool IsWaitingRequestHandle(int requestHandle) {
		return _waitingRequestHandleSet.Contains(requestHandle);
	}

	/// <summary>
	/// Any code the subclass maps to a detail other than None fails the request with that detail.
	/// For Game, whose mapping is a plain cast, code 42 fails with InvalidCoupon and code 0
	/// succeeds.
	/// </summary>
	protected void ParseSimpleResult(int resultCode, int handle) {
		EResultDetail detailResult = GetNetworkResultDetail(resultCode);
		if(detailResult != EResultDetail.None) {
			Complete(EResult.Fail, handle, detailResult);
		} else {
			Complete(EResult.Success, handle, EResultDetail.None);
		}
	}
	
	protected abstract void OnHTTPNotified(Network.HTTPResponseData httpResponseData);
	protected abstract void OnUDPNotified(Network.UDPResponseData udpResponseData);

	protected int GetNetworkResultCode(Dictionary<string,object> jsonDic){
		if(!jsonDic.ContainsKey("code")){
			return -1;
		}
		// Throws if the value is not a string holding an integer.
		return int.Parse((string)jsonDic["code"]);
	}

	// Conversion Method
	protected bool GetBool(Dictionary<string, object> jsonDic, string key) {
		// Any string that parses to 1 is true, other integers are false, and non-numeric text
		// throws.
		return int.Parse((string)jsonDic[key]) == 1;
	}
	protected string GetString(Dictionary<string, object> jsonDic, string key) {
		return (string)jsonDic[key];
	}
	protected uint GetUInt(Dictionary<string, object> jsonDic, string key) {
		return uint.Parse((string)jsonDic[key]);
	}
	protected int GetInt(Dictionary<string, object> jsonDic, string key) {
		return int.Parse((string)jsonDic[key]);
	}
	protected ulong GetULong(Dictionary<string, object> jsonDic, string key) {
		return ulong.Parse((string)jsonDic[key]);
	}
	protected float GetFloat(Dictionary<string, object> jsonDic, string key) {
		return float.Parse((string)jsonDic[key]);
	}
	/// <summary>
	/// Fills results with one entry per element, using 0 for each null element, and returns the
	/// same values as an array. If the key holds null, it returns null and leaves results empty.
	/// </summary>
	protected int[] GetArrayInt(Dictionary<string, object> jsonDic, string key,out List<int> results) {
		results = new List<int>();
		object[] jsonArray = (object[])jsonDic[key];

		if(jsonArray == null) {
			return null;
		}

		for(int i=0;i<jsonArray.Length;++i){
			if(jsonArray[i] == null) {
				results.Add(0);
			} else {
				results.Add(int.Parse((string)jsonArray[i]));
			}
		}
		return results.ToArray();
	}
};
