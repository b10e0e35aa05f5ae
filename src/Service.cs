/*
 * Owns one Account and one Game service and forwards Update, Initialize and Destroy to both,
 * Account first. The body of Initialize runs only on the first call; later calls return at once,
 * even after Destroy.
 */
using UnityEngine;

public class Service : Singleton<Service> {
	bool _initialized = false;

	Account _account = null;
	Game _game = null;

	public Service(){
		_account = new Account ();
		_game = new Game ();
	}

	public static Account ACCOUNT { get { return Instance._account; } }
	public static Game GAME{get { return Instance._game;}}
	
	public void Update(float dt) {
		_account.Update (dt);
		_game.Update (dt);
	}

	public void Initialize() {
		if(_initialized) {
			return;
		}
		
		_account.Initialize ();
		_game.Initialize ();

		_initialized = true;
		
		Debug.Log ("<Service> initialize");
	}
	
	public void Destroy() {
		_account.Destroy ();
		_game.Destroy ();
	}
}
