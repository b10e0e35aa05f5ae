/*
 * Shows one tutoring hint. SetPopUp looks up the tutorial row for an id and reveals only the panel
 * and text slot at that row's one-based index. Closing reports the id to TutoringManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutoringPopup : PopupBase
{
	int _tutoringID;
	public GameObject[] _tutoringObjs = new GameObject[22];
	public Text[] _tutoringTexts = new Text[22];
	void Start()
	{
		Initialize();
	}

	public override void Initialize()
	{
		Type = PopupType.TutoringPopup;
		transform.SetAsLastSibling();
	}

	public override void ClosePopUp()
	{
		Debug.Log("ClosePopUp ");
		base.ClosePopUp();
	}

	public void SetPopUp( int tutoringID_ )
	{
		_tutoringID = tutoringID_;

		TUTORIAL_DATA tutorialDB = TutorialDB.GET_TUTORIAL_DBDATA(_tutoringID);
		for( int i = 0 ; i < _tutoringObjs.Length ; i++ )
		{
			_tutoringObjs[i].SetActive(false);
		}
		// The index is one-based, so index 5 fills slot 4. It must lie between 1 and the array
		// length.
		_tutoringObjs[tutorialDB.index-1].SetActive(true);
		_tutoringTexts[tutorialDB.index-1].text = tutorialDB.context;
	}


	public void OnBtnClose()
	{
		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);
		TutoringManager.Instance.CloseTutoring(_tutoringID);
		ClosePopUp();
	}
}
