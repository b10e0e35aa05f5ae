/*
 * Loads a JSON sound table from Resources when Initialize runs and turns it into three Sound lists
 * (background music, effects and direct effects), loading their clips up front, plus named BGM
 * order tables. SetBgm picks one order table, copies its keys into a play list of bgm-list
 * positions and starts it. Update then polls each frame and moves to the next entry, wrapping to
 * the first, whenever the music source has stopped on its own. _isStopBgm tells a deliberate
 * StopBGM apart from a finished clip. Mute flags come from GameConfigManager and are written back
 * to it, and each play method returns early while its flag is set.
 */
using UnityEngine;

// Resources폴더에서 json을 읽어 메모리에 올려놓고 입력받은 키에 맞는 사운드를 매니저에 등록하여 출력.
// 사운드 파일정보 : Reosurces/Sound/soundlist.json

public class SoundManager : MonoBehaviour
{
	private static SoundManager instance = null ;
	/// <summary>
	/// Position in _bgmPlayList, not in _bgmList. SetBgm leaves it unchanged, so a new play list
	/// starts at the old position; if that is past the list's end, PlayBGM plays nothing and the
	/// next Update wraps it to 0.
	/// </summary>
	private int			_currentBgmIndex = 0 ;
	private bool		_bgmMute = false ;
	private bool		_effectMute = false ;
	/// <summary>
	/// Set by StopBGM and cleared by PlayBGM. While it is true, BGMEndedCallback treats a silent
	/// source as stopped on purpose rather than finished.
	/// </summary>
	private bool		_isStopBgm = false ;

	private string 		_tag = "<SoundManager> " ;
	private string 		_soundPath = "Sound/" ;
	private string 		_soundfilename = "soundlist" ;

	/// <summary>
	/// Maps an order name to a dictionary from bgm-list position to level; SetBgm uses only the
	/// keys.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, int>> _bgmOrder =
		new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, int>>() ;
	
	private System.Collections.Generic.List<Sound> _bgmList = new System.Collections.Generic.List<Sound> () ;
	private System.Collections.Generic.List<Sound> _effectList = new System.Collections.Generic.List<Sound> () ;
	private System.Collections.Generic.List<Sound> _directEffectList = new System.Collections.Generic.List<Sound> () ;
	/// <summary>
	/// Each value is a position in _bgmList, taken from the keys of one _bgmOrder table.
	/// </summary>
	private System.Collections.Generic.List<int> _bgmPlayList = new System.Collections.Generic.List<int>() ;

	public AudioSource _bgmAudioSource ;
	public AudioSource _effectAudioSource ;
	public AudioSource _directEffectAudioSource ;
	public AudioSource _announceAudioSource ;
	public AudioSource _bossSkillAudioSource ;


	private SOUND_BGM_TYPE 	_bgmType = SOUND_BGM_TYPE.SOUND_BGM_NONE ;

	public static SoundManager Instance
	{
		get {
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;//find
			}
			
			// A container is built only when no SoundManager exists in the scene; it gets five
			// AudioSources and is kept across scene loads, while a found instance keeps the
			// sources it already references.
			if (instance == null)
			{
				var _container = new GameObject ("SoundManager");
				instance = _container.AddComponent (typeof(SoundManager)) as SoundManager;
				
				instance._bgmAudioSource = _container.AddComponent(typeof(AudioSource)) as AudioSource;
				instance._effectAudioSource = _container.AddComponent(typeof(AudioSource)) as AudioSource;
				instance._directEffectAudioSource = _container.AddComponent(typeof(AudioSource)) as AudioSource;
				instance._announceAudioSource = _container.AddComponent(typeof(AudioSource)) as AudioSource;
				instance._bossSkillAudioSource = _container.AddComponent(typeof(AudioSource)) as AudioSource;

				DontDestroyOnLoad (_container);
			}
			return instance;
		}
	}

	// Initialize
	public void Initialize()
	{
		// The lists stay empty until this load runs, so the Play methods need Initialize first;
		// the mute flags are read afterwards from the stored config.
		InitializeFromJSON () ;
		
		Singleton<GameConfigManager>.Instance.GetBgmMute(out _bgmMute) ;
		Singleton<GameConfigManager>.Instance.GetEffectMute(out _effectMute) ;
		
		Debug.Log(_tag + "initialize") ;
	}

	/// <summary>
	/// Polling once per frame is what advances the play list; no clip-end event is used.
	/// </summary>
	private void Update()
	{
		//자체에서 Bgm이 끝났는지 감판한다.
		BGMEndedCallback () ;
	}

	private void InitializeFromJSON()
	{
		TextAsset tableAsset = Resources.Load (_soundPath + _soundfilename) as TextAsset ;
		// The table is read with direct casts and indexers, so a missing key throws
		// KeyNotFoundException and a value boxed as another type than the cast expects throws
		// InvalidCastException.
		System.Collections.Generic.Dictionary<string,object> json =  JsonFx.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string,object>>(tableAsset.text);

		// bgm order listup
		System.Collections.Generic.Dictionary<string,object> orderlist = (System.Collections.Generic.Dictionary<string,object>)json["bgmorder"];
		System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, int>> orderdic =
			new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, int>> ();
		foreach(var e in orderlist)
		{
			object[] list =  (object[])orderlist[e.Key];
			int iArrSize = list.Length;
			
			System.Collections.Generic.Dictionary<int, int> orderitem = new System.Collections.Generic.Dictionary<int, int> ();
			for(int i = 0; i < iArrSize; i++)
			{
				System.Collections.Generic.Dictionary<string, object> dict = (System.Collections.Generic.Dictionary<string, object>)list[i];
				
				//check parsing
				if (dict.ContainsKey("index") && dict.ContainsKey("level"))
				{
					// Entries lacking index or level are skipped, and a repeated index within one
					// order list makes Add throw. For example
					// [{index:2,level:1},{index:0,level:1}] yields keys 2 and 0, which SetBgm
					// copies in the dictionary's enumeration order and PlayBGM plays as
					// _bgmList[2] and _bgmList[0].
					orderitem.Add((int)dict["index"], (int)dict["level"]) ;
				}
			}
			orderdic.Add(e.Key, orderitem) ;
		}
		_bgmOrder = orderdic ;

		// soundlist
		System.Collections.Generic.Dictionary<string,object> soundlist = (System.Collections.Generic.Dictionary<string,object>)json["soundlist"];
		foreach(var e in soundlist)
		{
			object[] list =  (object[])soundlist[e.Key];
			int iArrSize = list.Length;
			
			if (e.Key == "bgmlist")
			{
				_bgmList.Clear();
				
				for(int i = 0; i < iArrSize; i++)
				{
					System.Collections.Generic.Dictionary<string, object> dict = (System.Collections.Generic.Dictionary<string, object>)list[i];
					
					Sound item = new Sound();
					item._filename 		= (string)dict["file"];
					// _id is the entry's position in its own list, which is what the order keys
					// and the Play methods index by; _index keeps the JSON value.
					item._id 			= i ;
					item._index			= (int)dict["index"] ;
					item._loop			= (bool)dict["loop"] ;
					
					// The file value is a path relative to Resources/Sound.
					item._audioCilp = Resources.Load(_soundPath + item._filename) as AudioClip;
					
					_bgmList.Add(item);
					
				}
			}
			else if (e.Key == "effectlist")
			{
				_effectList.Clear();
				
				for(int i = 0; i < iArrSize; i++)
				{
					System.Collections.Generic.Dictionary<string, object> dict = (System.Collections.Generic.Dictionary<string, object>)list[i];
					
					Sound item = new Sound();
					item._filename 		= (string)dict["file"];
					item._id 			= i ;
					item._index			= (int)dict["index"] ;
					item._loop			= (bool)dict["loop"] ;
					
					item._audioCilp = Resources.Load(_soundPath + item._filename) as AudioClip;

					_effectList.Add(item);

				}
			}
			else if (e.Key == "directeffectlist")
			{
				_directEffectList.Clear();
				
				for(int i = 0; i < iArrSize; i++)
				{
					System.Collections.Generic.Dictionary<string, object> dict = (System.Collections.Generic.Dictionary<string, object>)list[i];
					
					Sound item = new Sound();
					item._filename 		= (string)dict["file"];
					item._id 			= i ;
					item._index			= (int)dict["index"] ;
					item._loop			= (bool)dict["loop"] ;

					item._audioCilp = Resources.Load(_soundPath + item._filename, typeof(AudioClip)) as AudioClip;
					
					_directEffectList.Add(item);
				}
			}
		}
	}

	public void SetBgm(SOUND_BGM_TYPE type)
	{
		// Requesting the type already active returns without restarting, so the music continues;
		// SOUND_BGM_NONE is ignored rather than used to silence.
		if (type == SOUND_BGM_TYPE.SOUND_BGM_NONE || _bgmType == type)
		{
			return ;
		}

		// The current track stops before the play list is replaced. The three cases differ only in
		// which order table they read; any other type leaves the play list empty, so PlayBGM
		// returns without playing.
		StopBGM() ;
		
		_bgmType = type;
		_bgmPlayList.Clear();

		switch (_bgmType)
		{
			case SOUND_BGM_TYPE.SOUND_BGM_TITLE:
				System.Collections.Generic.Dictionary<int, int> title = _bgmOrder["title"] ;
				foreach( var e in title)
				{
					_bgmPlayList.Add(e.Key) ;
				}
				break ;
				
			case SOUND_BGM_TYPE.SOUND_BGM_GAME:
				System.Collections.Generic.Dictionary<int, int> game = _bgmOrder["game"] ;
				foreach( var e in game)
				{
					_bgmPlayList.Add(e.Key) ;
				}
				break ;
				
			case SOUND_BGM_TYPE.SOUND_BGM_MISSION:
				System.Collections.Generic.Dictionary<int, int> mission = _bgmOrder["mission"] ;
				foreach( var e in mission)
				{
					_bgmPlayList.Add(e.Key) ;
				}
				break ;
		}

		PlayBGM () ;
	}

	// BGM틀기
	public void PlayBGM()
	{
		if (_bgmPlayList.Count <= 0 || _bgmMute)
		{
			return ;
		}

		_isStopBgm = false ;
		
		// Both the play-list position and the stored bgm-list position are bounds-checked. If
		// either is out of range nothing plays, but _isStopBgm is already false, so the next
		// Update advances.
		if (_currentBgmIndex < _bgmPlayList.Count && _bgmPlayList[_currentBgmIndex] < _bgmList.Count)
		{
			_bgmAudioSource.clip = _bgmList[_bgmPlayList[_currentBgmIndex]]._audioCilp;
			
			_bgmAudioSource.Play() ;
		}
	}

	public void BGMEndedCallback()
	{
		if (_bgmPlayList.Count <= 0 || _bgmMute)
		{
			return ;
		}
		// BGM이 끝날때 다음 BGM틀기.
		if (!_bgmAudioSource.isPlaying && !_isStopBgm)
		{
			// With three entries, index 0 goes to 1, 1 goes to 2 and 2 wraps to 0, so each track
			// plays once and the list itself repeats.
			if (_currentBgmIndex + 1 < _bgmPlayList.Count)
			{
				_currentBgmIndex++ ;
			}
			else
			{
				_currentBgmIndex = 0;
			}
			
			PlayBGM() ;
		}
	}

	 /// <summary>
	 /// An empty play list also turns off the polling and StopBGM, which both return early on it.
	 /// </summary>
	 public void ClearBGM()
	{
		_bgmPlayList.Clear () ;
		
		_bgmAudioSource.Stop() ;
	}

	// BGM 스탑
	public void StopBGM()
	{
		// With an empty play list this returns without stopping the source or setting _isStopBgm.
		if (_bgmPlayList.Count <= 0)
		{
			return ;
		}

		_isStopBgm = true;
		_bgmAudioSource.Stop() ;
	}

	public void PlayEffect(SOUND_EFFECT_TYPE type)
	{
		if (_effectMute)
		{
			return ;
		}
		
		// The enum value is used directly as a position in _effectList, so the enum order must
		// match the effectlist order in the JSON; replacing the clip cuts off an effect still
		// playing on this source.
		_effectAudioSource.clip = _effectList[(int)type]._audioCilp;
		_effectAudioSource.Play();
	}

	public void StopEffect()
	{
		_effectAudioSource.Stop() ;
	}

	public void PlayDirectEffect(SOUND_DIRECT_EFFECT_TYPE type)
	{
		if (_effectMute)
		{
			return ;
		}

		// PlayOneShot lets several direct effects overlap on one source, unlike PlayEffect.
		_directEffectAudioSource.PlayOneShot(_directEffectList[(int)type]._audioCilp) ;
	}
	public void PlayDirectEffect(int index)
	{
		if (_effectMute)
		{
			return ;
		}
		
		_directEffectAudioSource.PlayOneShot(_directEffectList[index]._audioCilp) ;
	}
	public void PlayDirectEffect(string filename)
	{
		if (_effectMute)
		{
			return;
		}
		int count = _directEffectList.Count ;
		// Linear search by file name: the first match plays, and an unknown name plays nothing.
		for (int i=0; i < count; i++)
		{
			if (_directEffectList[i]._filename == filename)
			{
				_directEffectAudioSource.PlayOneShot(_directEffectList[i]._audioCilp) ;
				break ;
			}
		}
	}

	public void StopDirectEffect()
	{
		// Disabling and re-enabling the source halts its overlapping one-shot clips and leaves it
		// ready for the next call.
		_directEffectAudioSource.enabled = false ;
		_directEffectAudioSource.enabled = true ;
	}
	
	public void SetIsBgmMute(bool mute)
	{
		_bgmMute = mute ;
		Singleton<GameConfigManager>.Instance.SetBgmMute(_bgmMute) ;
		
		// Unmuting restarts the current play-list entry from its beginning through PlayBGM.
		if (_bgmMute)
		{
			StopBGM() ;
		}
		else
		{
			PlayBGM() ;
		}
	}
	
	public void SetIsEffectMute(bool mute)
	{
		_effectMute = mute ;
		// Only stores the flag, so an effect already playing keeps playing.
		Singleton<GameConfigManager>.Instance.SetEffectMute(_effectMute) ;
	}
	
	public bool GetBgmMute()
	{
		return _bgmMute ;
	}
	
	public bool GetEffectMute()
	{
		return _effectMute ;
	}
}

// One entry of the sound list: the clip and what the list says about it.
public class Sound
{
	public string		_filename ;
	public int			_id ;
	public int			_index ;
	public bool			_loop ;
	/// <summary>
	/// Null when no AudioClip is found at Sound/ plus the file name, since the load result is cast
	/// with as.
	/// </summary>
	public AudioClip	_audioCilp ;
}
