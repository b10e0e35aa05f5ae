/*
 * Central hub between the game services and the HTTP layer. Each request method builds a string
 * parameter dictionary, takes a fresh handle and passes the request to Network, then returns the
 * handle so the caller can match the later response. Update drains finished responses and
 * broadcasts each one to every registered observer in registration order; each observer decides
 * whether the handle is its own. Initialize must run before any request, because it creates the
 * Network and the protocol table that every request uses.
 */
using UnityEngine;
using UnityEngine.Advertisements;

using System;
using System.Collections.Generic;

public class MessageManager : MonoSingleton<MessageManager> {
	public interface IMessageObserver {
		void OnNotified(NetworkKind networkKind, object message);
	}
	public enum NetworkKind {
		UDP,
		HTTP,
		None
	};

	/// <summary>
	/// Network adds a slash and the script name from the protocol table to this base for every
	/// request.
	/// </summary>
	private const string HTTP_SERVER_URL = "http://games.server.example/cat/";

	bool _initialized = false;

	Network _network = null;

	/// <summary>
	/// A LinkedList keeps observers in registration order, and Remove deletes the first matching
	/// entry.
	/// </summary>
	private LinkedList<IMessageObserver> _messageObserverContainer = new LinkedList<IMessageObserver>();

	/// <summary>
	/// Indexed by the EHTTPProtocol value cast to int, mapping each protocol to the server script
	/// its request targets.
	/// </summary>
	string[] _httpProtocolTable = null;

	int _currentHTTPRequestHandle = 0;

	string _deviceToken = string.Empty;

	public void Initialize () {
		_network = new Network ();
		_network.HttpURL = HTTP_SERVER_URL;

		MakeProtocolTable ();

		_deviceToken = string.Empty;

		Debug.Log ("<MessageManager> initialize");

		_initialized = true;
	}

	/// <summary>
	/// Responses queued by Network's coroutines reach observers only through this method; each call
	/// delivers every pending one, oldest first.
	/// </summary>
	public void Update() {
		if (_initialized == false)
			return;

		while(_network.IsExistHTTPResponseData()){
			Notify(NetworkKind.HTTP, _network.PopHTTPResponseData());
		}
	}
	/// <summary>
	/// Only the handle counter is reset, so the next request gets handle 1.
	/// </summary>
	public void Clear() {
		_currentHTTPRequestHandle = 0;
	}

	/// <summary>
	/// Every observer receives every message. An observer that registers or unregisters from inside
	/// OnNotified changes the list during enumeration, and the foreach then throws
	/// InvalidOperationException.
	/// </summary>
	public void Notify(NetworkKind networkKind, object data){
		foreach (IMessageObserver observer in _messageObserverContainer) {
			observer.OnNotified( networkKind, data );
		}
	}

	/// <summary>
	/// Handles start at 1 after Initialize or Clear. If the increment reaches the value
	/// InvalidDefine.InvalidHTTPRequestHandle returns, the counter resets and 0 is returned
	/// instead, so that value is never handed out.
	/// </summary>
	public int NextRequestHandle(){
		++_currentHTTPRequestHandle;
		if(_currentHTTPRequestHandle == InvalidDefine.InvalidHTTPRequestHandle()){
			_currentHTTPRequestHandle = 0;
		}
		
		return _currentHTTPRequestHandle;
	}
	
	public void RegisterObserver(IMessageObserver observer){
		_messageObserverContainer.AddLast (observer);
	}
	
	public void UnregisterObserver(IMessageObserver observer){
		_messageObserverContainer.Remove (observer);
	}

	void MakeProtocolTable() {
		// Holds 17 entries. A protocol whose int value is 17 or more has no slot, and a slot left
		// unassigned gives a null method.
		_httpProtocolTable = new string[ 17 ];
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.Version] = "version.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.Join] = "pjoin.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.Login] = "plogin.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.LoginAuto] = "login_auto.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.ServerMaintenanceCheck] = "mt.html";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.UseCash] = "usecash.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.GetCash] = "getcash.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.SettingPush] = "setting_push.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.MailInfo] = "mail_info.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.MailAccept] = "mail_accept.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.MailAcceptAll] = "mail_accept_all.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.PurchaseItemGMSign] = "item_purchase_gm.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.PurchaseItemAOS] = "item_purchase_gm_sign.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.Coupon] = "coupon.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.TutorialClear] = "tutorial_clear.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.AppInstallReward] = "banner_install.php";
		_httpProtocolTable[(int)HTTPProtocol.EHTTPProtocol.AppLinkReward] = "banner_link.php";
	}
	
	/// <summary>
	/// Sends the parameters as a POST form through Network and returns the handle at once. The
	/// response arrives later through Update and Notify and carries this handle in its requestData.
	/// </summary>
	public int RequestHTTP(HTTPProtocol.EHTTPProtocol protocol, Dictionary<string, string> param) {
		Network.HTTPRequestData requsetData = new Network.HTTPRequestData ();
		int currentHandle = NextRequestHandle ();
		requsetData.handle = currentHandle;
		requsetData.protocol = protocol;
		requsetData.method = _httpProtocolTable [(int)protocol];
		requsetData.param = param;

		_network.RequestHTTP (this, requsetData);

		return currentHandle;
	}
	/// <summary>
	/// Network issues a plain GET for this path, and Network.RequestHTML does not send param,
	/// although it is stored in the request data.
	/// </summary>
	public int RequestHTML(HTTPProtocol.EHTTPProtocol protocol, Dictionary<string, string> param){
		Network.HTTPRequestData requsetData = new Network.HTTPRequestData ();
		int currentHandle = NextRequestHandle ();
		requsetData.handle = currentHandle;
		requsetData.protocol = protocol;
		requsetData.method = _httpProtocolTable [(int)protocol];
		requsetData.param = param;
		
		_network.RequestHTML (this, requsetData);
		
		return currentHandle;
	}

	public void ConnectToBattleServer(string ip, int port){

	}

	public void DisconnectToBattleServer(){

	}

	/// <summary>
	/// Game.OnHTTPNotified returns early for this protocol, so its reply is never parsed as JSON.
	/// </summary>
	public int ServerMaintenanceCheck() {
		Dictionary<string, string> param = new Dictionary<string, string> ();
		return RequestHTML (HTTPProtocol.EHTTPProtocol.ServerMaintenanceCheck, param);
	}

	public int Version(string version){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("version", version);
		return RequestHTTP (HTTPProtocol.EHTTPProtocol.Version, param);
	}

	/// <summary>
	/// Join and Login send identical fields; only the target script differs.
	/// </summary>
	public int Join(int platformCode, string platformToken, string userID, string userPW){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("code", platformCode.ToString());
		param.Add ("token", platformToken);
		param.Add ("id", userID);
		param.Add ("pw", userPW);

		return RequestHTTP (HTTPProtocol.EHTTPProtocol.Join, param);
	}
	public int Login(int platformCode, string platformToken, string userID, string userPW) {
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("code", platformCode.ToString());
		param.Add ("token", platformToken);
		param.Add ("id", userID);
		param.Add ("pw", userPW);
		
		return RequestHTTP (HTTPProtocol.EHTTPProtocol.Login, param);
	}

	public int AutoLogin(string key,string pushtoken,string language,int device){
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("auth",key);
		param.Add("pushToken",pushtoken);
		param.Add("language",language);
		param.Add("device",device.ToString());

		return RequestHTTP (HTTPProtocol.EHTTPProtocol.LoginAuto, param);
	}

	public int UseCash(string key,ulong amount){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add("auth",key);
		param.Add("cash",amount.ToString());
		
		return RequestHTTP (HTTPProtocol.EHTTPProtocol.UseCash, param);
	}
	public int GetCash(string key,ulong amount){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add("auth",key);
		param.Add("cash",amount.ToString());
		
		return RequestHTTP (HTTPProtocol.EHTTPProtocol.GetCash, param);
	}

	public int SettingPush(string auth){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("auth", auth);

		return RequestHTTP (HTTPProtocol.EHTTPProtocol.SettingPush, param);
	}

	public int MailInfo(string auth){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("auth", auth);

		return RequestHTTP (HTTPProtocol.EHTTPProtocol.MailInfo, param);
	}
	/// <summary>
	/// The mail ID goes out as decimal text, like every numeric parameter here, because the
	/// parameter dictionary holds only strings.
	/// </summary>
	public int RecieveMail(string auth, int mailID) {
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("auth", auth);
		param.Add ("mail_id", mailID.ToString());

		return RequestHTTP (HTTPProtocol.EHTTPProtocol.MailAccept, param);
	}
	public int RecieveAllMail(string auth) {
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("auth", auth);

		return RequestHTTP (HTTPProtocol.EHTTPProtocol.MailAcceptAll, param);
	}

	public int PurchaseItemGMSign(int uid, string auth,string data,string sign){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("uid", uid.ToString());
		param.Add ("auth", auth);
		param.Add ("data", data);
		param.Add ("sign", sign);

		return RequestHTTP (HTTPProtocol.EHTTPProtocol.PurchaseItemGMSign, param);
	}
	public int PurchaseItemAOS(int uid, string auth,string receipt){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("uid", uid.ToString());
		param.Add ("auth", auth);
		param.Add ("receipt", receipt);

		return RequestHTTP (HTTPProtocol.EHTTPProtocol.PurchaseItemAOS, param);
	}

	public int Coupon(int uid, string auth,string coupon){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("uid", uid.ToString());
		param.Add ("number", coupon);

		return RequestHTTP (HTTPProtocol.EHTTPProtocol.Coupon, param);
	}

	public int TutorialClear(int uid, string auth){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("uid", uid.ToString());
		
		return RequestHTTP (HTTPProtocol.EHTTPProtocol.TutorialClear, param);
	}

	/// <summary>
	/// The game name goes out under the key banner_name here, but under game in AppLinkReward.
	/// </summary>
	public int AppInstallReward(int uid, string auth,string gamename){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("uid", uid.ToString());
		param.Add ("auth", auth);
		param.Add ("banner_name", gamename);
		
		return RequestHTTP (HTTPProtocol.EHTTPProtocol.AppInstallReward, param);
	}

	public int AppLinkReward(int uid, string auth,string gamename,string gameid){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("uid", uid.ToString());
		param.Add ("auth", auth);
		param.Add ("game", gamename);
		param.Add ("id", gameid);
		
		return RequestHTTP (HTTPProtocol.EHTTPProtocol.AppLinkReward, param);
	}
}
