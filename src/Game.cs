/*
 * Turns HTTP responses broadcast by MessageManager into failed results, but only for requests this
 * service started and still waits on, using the result bookkeeping inherited from IService.
 * Initialize unregisters before it registers, so repeated calls leave one registration, and then
 * empties the waiting set, the result map and the key.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class Game : IService, MessageManager.IMessageObserver {
	string _gameKey = string.Empty;

	public Game(){

	}

	public string GameKey{
		get{ return _gameKey;}
	}
	
	public void Initialize(){
		Destroy ();
		MessageManager.Instance.RegisterObserver (this);

		Clear ();
	}
	public void Destroy() {
		MessageManager.Instance.UnregisterObserver (this);
	}

	public override void Update(float dt) {

	}
	public override EResultDetail GetNetworkResultDetail(int code){
		return (EResultDetail)code;
	}

	protected override void OnHTTPNotified(Network.HTTPResponseData httpResponseData){
		// Responses for handles this service did not start, or has already completed, are dropped
		// without a result, because every observer receives every response.
		bool isRequested = IsWaitingRequestHandle (httpResponseData.requestData.handle);

		if (httpResponseData.networkNoti == Network.ENetworkNoti.HTTPError) {
			if(isRequested){
				Complete(EResult.Fail, httpResponseData.requestData.handle, EResultDetail.HTTPError);
			}
			return;
		} else if (httpResponseData.networkNoti == Network.ENetworkNoti.HTTPTimeOut) {
			if(isRequested){
				Complete(EResult.Fail, httpResponseData.requestData.handle, EResultDetail.HTTPTimeOut);
			}
			return;
		} else if (httpResponseData.networkNoti == Network.ENetworkNoti.HTTPData) {
			// Maintenance-check requests go out through RequestHTML rather than as JSON requests,
			// so their replies return here before the JSON parse.
			switch(httpResponseData.requestData.protocol){
			case HTTPProtocol.EHTTPProtocol.ServerMaintenanceCheck:
				return;
			default:
				break;
			}
			var jsonDic = JsonReader.Deserialize<Dictionary<string, object>>(httpResponseData.result);
			if(jsonDic == null){
				if(isRequested){
					Complete(EResult.Fail, httpResponseData.requestData.handle, EResultDetail.InvalidResult);
				}
				return;
			}
			
			// A missing code field yields -1, which is not an error; only 1 and 2 count as errors.
			int code = GetNetworkResultCode(jsonDic);
			if(IsErrorNetworkResultCode(code)){
				if(isRequested){
					Complete(EResult.Fail, httpResponseData.requestData.handle, EResultDetail.Error);
				}
				return;
			}
		}
	}
	protected override void OnUDPNotified(Network.UDPResponseData udpResponseData){
	}
	
	public override void Clear(){
		base.Clear ();
		_gameKey = string.Empty;
	}
}
