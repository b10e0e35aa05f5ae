/*
 * Asynchronously loads the scene named by the static LOAD_SCEAN_NAME, which must be set before
 * Start, and shows progress each frame; a progress of 0.45 displays as 45%.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {
	
	public static string LOAD_SCEAN_NAME;
	public Text _progressLabel;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(Load ());
	}
	
	IEnumerator Load () 
	{
		AsyncOperation async = SceneManager.LoadSceneAsync (LOAD_SCEAN_NAME);

		while (!async.isDone) 
		{
			float progress = async.progress*100;
			int pRounded = Mathf.RoundToInt (progress);
			
			_progressLabel.text = "Loading…" + pRounded + "%";
			yield return null;
		}
	}
}
