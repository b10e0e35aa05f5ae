/*
 * Keeps three key-to-text tables for one language (general strings, UI labels and error messages).
 * They are loaded either from Resources under Systext/ plus the lowercased nation name, or from an
 * asset bundle named after the nation. Initialize clears and then loads, and both load methods
 * return at once while _initialized is set, so a reload for another language needs Clear first.
 * Lookups log and return the key itself when it is missing, and turn each literal backslash-n into
 * a line break.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextManager : MonoBehaviour
{
	private static TextManager instance = null;

	// constants
	private	const string ASSETBUNDLE_NAME_PREFIX = "mireto.text";
	private	const string TEXT_PATH = "Systext" ;
	private	const string STRING_TEXT_FILENAME = "string" ;
	private	const string UI_TEXT_FILENAME = "ui" ;
	private	const string ERROR_TEXT_FILENAME = "error" ;

	// private var
	private bool		_initialized = false;
	private Dictionary<string, string> _dicstring = new Dictionary<string, string>() ;
	private Dictionary<string, string> _dicui = new Dictionary<string, string>() ;
	private Dictionary<string, string> _dicerror = new Dictionary<string, string>() ;
	
	// property.
	public static TextManager Instance
	{
		get {
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(TextManager)) as TextManager;//find
			}
			if (instance == null)
			{
				var _container = new GameObject ("TextManager");
				instance = _container.AddComponent (typeof(TextManager)) as TextManager;
			}
			return instance;
		}
	}

	// init
	private void Awake() {
		// Keeps the manager and its loaded tables across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	// Initialize.
	public void Initialize(NationCode nation, bool fromAssetBundle = false)
	{
		Clear () ;

		if (fromAssetBundle)
		{
			// The bundle's string table is loaded by the name passed here, while the ui and error
			// tables come from the fixed names.
			InitializeFromAssetBundleJSON ("systext", nation) ;
		}
		else
		{
			InitializeFromJSON (nation) ;
		}

		Debug.Log ("<TextManager> initialize") ;
	}
	
	public void Clear() {

		// On the first call nothing is cleared, because the flag is false and the empty tables
		// from the field initializers stay. After a real clear the tables are null, so the Get
		// methods need a successful load before their next call.
		if (_initialized) {
			_dicstring.Clear();
			_dicui.Clear();
			_dicerror.Clear();

			_dicstring = null;
			_dicui = null;
			_dicerror = null;

			_initialized = false;
		}
	}

	public void InitializeFromJSON(NationCode nation)
	{
		if (_initialized) {
			return;
		}

		// systext
		string filepath = TEXT_PATH + "/" + nation.ToString ().ToLower () + "/" + STRING_TEXT_FILENAME ;
		TextAsset stringTable = Resources.Load(filepath) as TextAsset;
		_dicstring = JsonFx.Json.JsonReader.Deserialize<Dictionary<string,string>>(stringTable.text);

		filepath = TEXT_PATH + "/" + nation.ToString ().ToLower () + "/" + UI_TEXT_FILENAME ;
		TextAsset uiTable = Resources.Load(filepath) as TextAsset;
		_dicui = JsonFx.Json.JsonReader.Deserialize<Dictionary<string,string>>(uiTable.text);

		filepath = TEXT_PATH + "/" + nation.ToString ().ToLower () + "/" + ERROR_TEXT_FILENAME ;
		TextAsset errTable = Resources.Load(filepath) as TextAsset;
		_dicerror = JsonFx.Json.JsonReader.Deserialize<Dictionary<string,string>>(errTable.text);

		_initialized = true;
	}

	public void InitializeFromAssetBundleJSON(string filename, NationCode nation)
	{
		if (_initialized) {
			return ;
		}
		
		string assetBundleName = ASSETBUNDLE_NAME_PREFIX + "." + nation.ToString ().ToLower();
		string out_message ;
		AssetBundleRef assetBundleRef = MonoSingleton<AssetBundleManager>.Instance.GetAssetBundleRef (assetBundleName, out out_message) ;
		// When the bundle is missing this only logs, so _initialized stays false and no table is
		// loaded.
		if (assetBundleRef == null)
		{
			Debug.Log (out_message);
		}
		else
		{
			TextAsset stringTable = assetBundleRef.LoadAsset(filename) as TextAsset ;
			_dicstring = JsonFx.Json.JsonReader.Deserialize<Dictionary<string,string>>(stringTable.text);

			TextAsset uiTable = assetBundleRef.LoadAsset(UI_TEXT_FILENAME) as TextAsset ;
			_dicui = JsonFx.Json.JsonReader.Deserialize<Dictionary<string,string>>(uiTable.text);

			TextAsset errTable = assetBundleRef.LoadAsset(ERROR_TEXT_FILENAME) as TextAsset ;
			_dicerror = JsonFx.Json.JsonReader.Deserialize<Dictionary<string,string>>(errTable.text);
			
			_initialized = true;
		}
	}

	public string GetString(string key)
	{
		if (!_dicstring.ContainsKey(key)) {
			Debug.Log("Not Exist String Key[" + key + "]");
			return key;
		}
		// Text stored with a backslash followed by n comes back with a real newline there, so A\nB
		// as typed in the file prints on two lines.
		return _dicstring[key].Replace("\\n", "\n") ;
	}
	
	public string GetUIString(string key) {

		if (!_dicui.ContainsKey(key)) {
			Debug.Log("Not Exist UI String Key[" + key + "]");
			return key;
		}
		return _dicui[key].Replace("\\n", "\n") ;
	}

	public string GetErrorString(string key)
	{
		if (!_dicerror.ContainsKey(key)) {
			Debug.Log("Not Exist Error String Key[" + key + "]");
			return key;
		}
		return _dicerror[key].Replace("\\n", "\n") ;
	}
}
