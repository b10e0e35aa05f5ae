/*
 * Decides when to show tutorials. Each frame, while a user is logged in, the active scene is
 * GameScene and no tutorial is on screen, Update walks the account's per-tutorial cleared flags.
 * It shows the first uncleared tutorial whose open condition CheckTutoring accepts, using its
 * position plus one as the ID. Showing sets a flag that blocks further checks until CloseTutoring
 * clears it and records the clear on the account. The press and open flags are set from outside
 * through the properties, and nothing here resets them.
 */
using UnityEngine;

public class TutoringManager : MonoBehaviour {

	private static TutoringManager _instance = null;

	// Variables.
	private bool _isInitialized = false;
	private bool _isShownTutoring = false;
	private bool _isPressJobBtn = false;
	private bool _isPressPTJobBtn = false;
	private bool _isPressPetShopBtn = false;
	private bool _isPressHouseBtn = false;
	private bool _isOpenCatPopup = false;
	private bool _isOpenPlayPopup = false;
	private bool _isOpenBookPopup = false;
	
	private string _tag = "<TutoringManager>";

	public static TutoringManager Instance
	{
		get{
			if (_instance == null)
			{
				GameObject container = new GameObject("TutoringManager");			
				// AddComponent runs Awake at once, which assigns _instance, so the getter returns
				// the new component.
				container.AddComponent<TutoringManager>();
			}
			return _instance;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		_instance = this;

		_isInitialized = false;
	}

	void Update()
	{
		if (!Service.ACCOUNT.userInfoDetail.user.login || _isShownTutoring || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "GameScene")
		{
			return;
		}

		// An uncleared tutorial whose condition fails does not block later ones: with flags [true,
		// false, false], if ID 2 fails and ID 3 passes, ID 3 is shown.
		for (int i=0; i<Service.ACCOUNT.userInfoDetail.tutoring.Count; i++)
		{
			if (Service.ACCOUNT.userInfoDetail.tutoring[i])
			{
				continue;
			}

			if (CheckTutoring(i+1))
			{
				ShowTutoring(i+1) ;
				break;
			}
		}
	}

	// Initializes.
	public void Initialize()
	{
		Debug.Log (_tag + "initialize");

		_isInitialized = true;
	}



	public bool CheckTutoring(int tutoringID)
	{
		TUTORIAL_DATA checkTutoring = TutorialDB.GET_TUTORIAL_DBDATA (tutoringID);

		switch (checkTutoring.open_type)
		{
		case ETutorialOpenConditionType.GAME_START:
			break;

		case ETutorialOpenConditionType.TUTORIAL_CLEAR:
			// open_value is a 1-based tutorial ID, so an open_value of 3 checks tutoring[2].
			if (!Service.ACCOUNT.userInfoDetail.tutoring[checkTutoring.open_value - 1])
			{
				return false;
			}
			break;
		case ETutorialOpenConditionType.JOB_BUTTON_PRESS:
			if (!_isPressJobBtn)
			{
				return false;
			}
			break;
		case ETutorialOpenConditionType.PTJOB_BUTTON_PRESS:
			if (!_isPressPTJobBtn)
			{
				return false;
			}
			break;
		case ETutorialOpenConditionType.PETSHOP_BUTTON_PRESS:
			if (!_isPressPetShopBtn)
			{
				return false;
			}
			break;
		case ETutorialOpenConditionType.HOUSE_BUTTON_PRESS:
			if (!_isPressHouseBtn)
			{
				return false;
			}
			break;
		case ETutorialOpenConditionType.CAT_POPUP_OPEN:
			if (!_isOpenCatPopup)
			{
				return false;
			}
			break;
		case ETutorialOpenConditionType.PLAY_POPUP_OPEN:
			if (!_isOpenPlayPopup)
			{
				return false;
			}
			break;
		case ETutorialOpenConditionType.BOOK_POPUP_OPEN:
			if (!_isOpenBookPopup)
			{
				return false;
			}
			break;
		}

		// GAME_START and any open type not listed in the switch pass at once.
		return true;
	}

	public void ShowTutoring (int tutoringID)
	{
		_isShownTutoring = true ;
		
		TutoringPopup popup = PopupManager.Instance.ShowPopUp (PopupType.TutoringPopup) as TutoringPopup ;
		popup.SetPopUp (tutoringID);
	}

	public void CloseTutoring(int tutoringID)
	{
		// Clearing the on-screen flag lets Update resume its checks on the next frame.
		_isShownTutoring = false;

		Service.ACCOUNT.ClearTutoring (tutoringID);
	}
	

	// Property.
	public bool IsInitialze
	{
		get{
			return _isInitialized;
		} 
	}

	public bool IsShownTutoring
	{
		get{
			return _isShownTutoring;
		}
	}

	public bool IsPressJobBtn{
		get{
			return _isPressJobBtn;
		}
		set{
			_isPressJobBtn = value;
		}
	}

	public bool IsPressPTJobBtn{
		get{
			return _isPressPTJobBtn;
		}
		set{
			_isPressPTJobBtn = value;
		}
	}

	public bool IsPressPetShopBtn{
		get{
			return _isPressPetShopBtn;
		}
		set{
			_isPressPetShopBtn = value;
		}
	}

	public bool IsPressHouseBtn{
		get{
			return _isPressHouseBtn;
		}
		set{
			_isPressHouseBtn = value;
		}
	}

	public bool IsOpenCatPopup{
		get{
			return _isOpenCatPopup;
		}
		set{
			_isOpenCatPopup = value;
		}
	}

	public bool IsOpenPlayPopup{
		get{
			return _isOpenPlayPopup;
		}
		set{
			_isOpenPlayPopup = value;
		}
	}

	public bool IsOpenBookPopup{
		get{
			return _isOpenBookPopup;
		}
		set{
			_isOpenBookPopup = value;
		}
	}
}
