/*
 * Performs HTTP requests with Unity's WWW class and queues their outcomes for polling. RequestHTTP
 * and RequestHTML start a WaitForHTTPRequest coroutine on the MonoBehaviour passed in. When a
 * download finishes, the coroutine appends an HTTPResponseData to a first-in, first-out list, and
 * MessageManager.Update drains that list with IsExistHTTPResponseData and PopHTTPResponseData.
 */
using UnityEngine;
using System.Diagnostics;

using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

public class Network {
	public class HTTPRequestData {
		public HTTPProtocol.EHTTPProtocol protocol;
		public string method;
		public int handle;
		public Dictionary<string, string> param;		
	};

	public enum ResultCode {
		Done,
		Error,
		None
	};
	
	public class HTTPResponseData {
		public ENetworkNoti networkNoti;
		public HTTPRequestData requestData;
		public string result;
		public ResultCode resultCode;
	};
	
	public struct UDPResponseData {
		public ENetworkNoti networkNoti;
		public ushort command;
		public byte[] buffer;
		
		public void AllocBuffer() {
			buffer = new byte[ENetClientPlugin.MaxUDPBufferSize()];
		}
	};	
	
	public enum ENetworkNoti {
		UDPConnection,
		UDPData,
		UDPDisconnection,
		HTTPData,
		HTTPError,
		HTTPTimeOut,
		
		None
	};
	
	LinkedList <HTTPResponseData> _httpResponseDataList = null;

	/// <summary>
	/// While true, RequestHTTP joins all parameters, XOR-encrypts them and sends them as a single
	/// form field named a.
	/// </summary>
	bool _encryption = true;
	
	public Network() {
		_httpResponseDataList = new LinkedList<HTTPResponseData>();
	}
	
	public string UdpURL{get; set;}
	public string HttpURL{get; set;}

	public void ConnectToUDPServer(string ip, int port){

	}
	public void DisconnectToUDPServer(){
	}
	
	public bool SendUDP<T>(ref T payload) where T : UDPProtocol.IBufferWriter {
		return false;
	}	
	
	public bool PopUDPResponseData(ref UDPResponseData responseData) {
		responseData.networkNoti = ENetworkNoti.None;
		return false;;
	}

	/// <summary>
	/// Joins pairs as key=value separated by ||, in dictionary enumeration order, so uid 7 and auth
	/// k give "uid=7||auth=k" before encryption. An empty dictionary encrypts an empty string.
	/// </summary>
	string encryptParam(ref Dictionary<string,string> dic){
		string str = string.Empty;
		
		int i=0;
		foreach( KeyValuePair<string,string> pair in dic){
			if(i>0){
				str += string.Format("||{0}={1}",pair.Key,pair.Value);
			} else {
				str += string.Format("{0}={1}",pair.Key,pair.Value);
			}
			++i;
		}
		return TextSupport.EncryptXOR(str,Defines.ENCRYPT_KEY_STRING);
	}


	public void RequestHTTP(MonoBehaviour manager, HTTPRequestData requestData) {
		WWWForm form = new WWWForm();

		string url = GetHTTPUrl (requestData.method);
		UnityEngine.Debug.Log ("Request WWW : " + url);
		if (_encryption) {
			string param = encryptParam(ref requestData.param);
			form.AddField("a",param);
		} else {
			foreach(KeyValuePair<string, string> pair in requestData.param){
				form.AddField(pair.Key, pair.Value);
				UnityEngine.Debug.Log(string.Format("Param {0}",pair.Key));
			}
		}
		
		WWW www = new WWW(url, form);
		manager.StartCoroutine (WaitForHTTPRequest (www, requestData));		
	}

	public void RequestHTML(MonoBehaviour manager, HTTPRequestData requestData) {
		string url = GetHTTPUrl (requestData.method);
		UnityEngine.Debug.Log ("Request WWW : " + url);

		WWW www = new WWW(url);
		manager.StartCoroutine (WaitForHTTPRequest (www, requestData));
	}
	
	public bool IsExistHTTPResponseData() {
		return (_httpResponseDataList.Count != 0);
	}
	
	/// <summary>
	/// Returns null when the queue is empty; otherwise it removes and returns the oldest response.
	/// </summary>
	public HTTPResponseData PopHTTPResponseData() {
		if (IsExistHTTPResponseData() == false)
			return null;
		
		HTTPResponseData netResponseData = _httpResponseDataList.First.Value;
		_httpResponseDataList.RemoveFirst();
		
		return netResponseData;
	}
	/// <summary>
	/// Logs text in chunks of 15000 characters, so 32000 characters log as 15000, 15000 and 2000.
	/// The Conditional attribute drops calls in builds where UNITY_EDITOR is not defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")] void PutSpliteLog(string text){
		for(int i=0;i<text.Length;i+=15000){
			int len = 15000;
			if(text.Length - i < 15000) {
				len = text.Length - i;
			}
			UnityEngine.Debug.Log (text.Substring (i,len));
		}
	}
	
	public IEnumerator WaitForHTTPRequest(WWW www, HTTPRequestData requestData) {
		yield return www;		
		
		HTTPResponseData httpResponseData = new HTTPResponseData();
		if (www.error == null)
		{
			httpResponseData.requestData = requestData;
			httpResponseData.networkNoti = ENetworkNoti.HTTPData; 
			httpResponseData.result = www.text;
			httpResponseData.resultCode = ResultCode.Done;
			UnityEngine.Debug.Log ("WWW '" + www.url + "' Done.");
			UnityEngine.Debug.Log ("text length:"+(www.text == null ? 0 : www.text.Length));
		}
		else 
		{
			httpResponseData.requestData = requestData;
			httpResponseData.networkNoti = ENetworkNoti.HTTPError; 
			httpResponseData.result = www.error;
			httpResponseData.resultCode = ResultCode.Error;
			UnityEngine.Debug.Log ("WWW '" + www.url + "' Error : " + www.error);			
		}
		// The result is queued rather than delivered here, so observers run from
		// MessageManager.Update and not inside the coroutine.
		_httpResponseDataList.AddLast(httpResponseData);		
		www.Dispose();
	}

	// Private Method
	string GetHTTPUrl(string method) {
		// HttpURL, then a slash, then the script name from the protocol table.
		return HttpURL + "/" + method;
	}
}
