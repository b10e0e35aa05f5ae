// Stands in for the AdColony 2.x Unity plugin (AdColony, global namespace): a plain ad service. ShowVideoAd plays the
// video at once and reports it watched to the end through OnVideoFinished.
using UnityEngine;

public class AdColony : MonoBehaviour
{
    public delegate void VideoFinishedDelegate(bool ad_was_shown);

    public static VideoFinishedDelegate OnVideoFinished;

    public static void Configure(string app_version, string app_id, params string[] zone_ids)
    {
        Debug.Log("AdColony Configure " + app_id);
    }

    public static bool ShowVideoAd(string zone_id = null)
    {
        Debug.Log("AdColony ShowVideoAd " + zone_id);
        if (OnVideoFinished != null)
        {
            OnVideoFinished(true);
        }
        return true;
    }
}
