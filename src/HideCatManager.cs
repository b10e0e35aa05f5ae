using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Once per second counts down a cooldown and, at zero, hides one owned cat in an empty furniture
/// slot.
/// </summary>
public class HideCatManager : MonoBehaviour {

	private static HideCatManager	_instance;
	public static HideCatManager	Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject obj = new GameObject("HideCatManager");
				obj.AddComponent<HideCatManager>();
			}
			return _instance;
		}
	}

	private bool	_isInitialized = false;

	private string	_tag = "<HideCatManager>";

	private int		_cooltime = 0;


	void Awake()
	{
		DontDestroyOnLoad( gameObject );
		_instance = this;
		_isInitialized = false;

		// Reads account data, so the account must be loaded before Instance is first used.
		// Random.Range on ints excludes the max: time_min 60 and time_max 120 give 60 to 119
		// seconds.
		CAT_HIDE_DATA cat_hide_data = CatHideDB.GET_CAT_HIDE_DBDATA_BY_CATCOUNT(Service.ACCOUNT.GetHideCatCount());
		_cooltime = Random.Range(cat_hide_data.time_min, cat_hide_data.time_max);

		StartCoroutine(UpdateManager());
	}

	IEnumerator UpdateManager()
	{
		while(true)
		{
			yield return new WaitForSeconds(1.0f);	//매초 조사

			if(_cooltime > 0)
				_cooltime--;
			else
			{
				// The hide table's row count caps how many cats hide at once. When it is full, the
				// cooldown waits 3000 one-second ticks, about 50 minutes, before checking again.
				if(CatHideDB.GET_CAT_HIDE_DB().Count > Service.ACCOUNT.GetHideCatCount())
					HideCat();
				else
					_cooltime = 3000;		//잠수한다 히키코모리
			}
		}
	}

	public void Initialize()
	{
		Debug.Log (_tag + "initialize");
		_isInitialized = true;
	}

	//보유중인 고양이 하나와 비어있는 가구 하나를 랜덤하게 골라 숨긴다.
	void HideCat()
	{
		List<int> idList = new List<int>();		//보유중인 고양이 리스트
		List<int> indexList = new List<int>();		//보유중 이면서 숨김이 있는 가구 리스트

		//방에 있는 고양이 id만 저장합니다
		for(int i = 0 ; i < Service.ACCOUNT.userInfoDetail.cats.Count ; i++)
		{
			if(Service.ACCOUNT.userInfoDetail.cats[i].ishave && !Service.ACCOUNT.IsHideCat(Service.ACCOUNT.userInfoDetail.cats[i].id))
				idList.Add(Service.ACCOUNT.userInfoDetail.cats[i].id);		//ishave (보유중) 이고 숨어 있지 않으면
		}

		//숨길수 있으면서, 고양이가 숨어있지 않은 가구를 리스트에 포함시킨다.
		for(int i = 0 ; i< Service.ACCOUNT.hidefurnitureinfo.furnitures.Count ; i++)
		{
			// Stores list positions, not furniture ids, because Service.ACCOUNT.HideCat takes the
			// index.
			if(Service.ACCOUNT.hidefurnitureinfo.furnitures[i].catid == InvalidDefine.InvalidDBIndex())
				indexList.Add(i);			//고양이가 숨어 있지 않은 가구이면.. 추가시킨다.
		}
		
		//2개의 리스트 모두 개수가 0보다 크면!
		if(idList.Count > 0 && indexList.Count > 0)
		{
			//각각 범위 안에서 랜덤하게 인덱스 하나를 얻는다
			int furnitureIndex = indexList[Random.Range(0, indexList.Count)];
			int catID = idList[Random.Range(0, idList.Count)];


			//숨겨지지 않은 가구에 숨겨지지 않은 고양이를 대입시킨다.
			Service.ACCOUNT.HideCat(furnitureIndex, catID);
		}
		
		// The cooldown is reset even when nothing was hidden, using the range for the current
		// hidden count.
		CAT_HIDE_DATA cat_hide_data = CatHideDB.GET_CAT_HIDE_DBDATA_BY_CATCOUNT(Service.ACCOUNT.GetHideCatCount());
		_cooltime = Random.Range(cat_hide_data.time_min, cat_hide_data.time_max);
	}

	public void HideCatTouch(int furnitureID)	//숨어있는 고양이를 잠깐 움직이게 함
	{
		Service.ACCOUNT.HideCatTouch(furnitureID);
	}

	public void FindCat(int furnitureID)
	{
		Service.ACCOUNT.FindCat(furnitureID);

		// The timer restarts after a find, so the range matches the hidden count after it.
		CAT_HIDE_DATA cat_hide_data = CatHideDB.GET_CAT_HIDE_DBDATA_BY_CATCOUNT(Service.ACCOUNT.GetHideCatCount());
		_cooltime = Random.Range(cat_hide_data.time_min, cat_hide_data.time_max);
	}

}
