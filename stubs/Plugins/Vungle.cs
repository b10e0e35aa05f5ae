// Stands in for the Vungle Unity plugin (Vungle, AdFinishedEventArgs, global namespace): a plain ad service. After
// init an ad is always playable (a listener added then hears so at once), and playAdWithOptions plays it at once and
// reports a completed view through onAdFinishedEvent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
    public bool WasCallToActionClicked { get; set; }
    public double TimeWatched { get; set; }
    public double TotalDuration { get; set; }
}

public class Vungle
{
    private const double VideoDuration = 30;

    private static bool _initialized;
    private static Action<bool> _adPlayable;

    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static event Action<bool> adPlayableEvent
    {
        add
        {
            _adPlayable += value;
            if (_initialized)
            {
                value(true);
            }
        }
        remove { _adPlayable -= value; }
    }

    public static void init(string androidAppId, string iosAppId, string winAppId = "")
    {
        _initialized = true;
        if (_adPlayable != null)
        {
            _adPlayable(true);
        }
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        Debug.Log("Vungle playAdWithOptions");
        if (onAdFinishedEvent != null)
        {
            onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true, WasCallToActionClicked = false, TimeWatched = VideoDuration, TotalDuration = VideoDuration });
        }
    }

    public static void onPause()
    {
        Debug.Log("Vungle onPause");
    }

    public static void onResume()
    {
        Debug.Log("Vungle onResume");
    }
}
