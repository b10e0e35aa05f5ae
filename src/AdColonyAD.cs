/*
 * Wraps AdColony: Init configures the SDK with the app and zone IDs and installs the completion
 * callback, and Show plays the first zone only.
 */
using UnityEngine;

public class AdColonyAD
{
    private string _veriosn = "0.0.1";
    private string _appID = "YOUR_ADCOLONY_APP_ID";

    private string[] _zoneID = new string[2] {
        "YOUR_ADCOLONY_ZONE_ID_1",
        "YOUR_ADCOLONY_ZONE_ID_2"
    };


    public void Init(AdColony.VideoFinishedDelegate OnVideoFinished)
    {
        AdColony.Configure(_veriosn, _appID, _zoneID);

        AdColony.OnVideoFinished = OnVideoFinished;
    }

    public void Show()
    {
        AdColony.ShowVideoAd(_zoneID[0]);
    }
}
