/*
 * Wraps Unity Ads: Init starts the SDK outside test mode and stores the result callback, and Show
 * plays the default placement using that callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class UnityAD
{
    private string _unityADGameID = "YOUR_UNITY_ADS_GAME_ID";
    private ShowOptions _showOpt = new ShowOptions();

    public void Init(Action<ShowResult> callback)
    {
        Advertisement.Initialize(_unityADGameID, false);
        _showOpt.resultCallback = callback;
    }

    public void Show()
    {
        Advertisement.Show(null, _showOpt);
    }

    public bool IsAvailableShowAD
    {
        get { return Advertisement.IsReady(); }
    }
}
