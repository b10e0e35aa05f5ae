/*
 * Wraps the Vungle SDK: Init stores a completion callback and subscribes to the SDK's finish and
 * availability events, which keep _isADAvailable current. Show plays an incentivized ad tagged
 * with the account uid only while that flag is true. Each completion reports whether the view was
 * complete.
 */
using UnityEngine;
using System.Collections.Generic;

public class VungleAD
{
    public bool _isADAvailable;

    public delegate void VungleCallback();      //테스트용

    public delegate void onVungleDelegate(bool finished);
    public onVungleDelegate onVungleAdCallback;

    public bool IsVungleAvailable
    {
        get { return _isADAvailable; }
    }

    public void Init(onVungleDelegate onVungleAdCallback_)
    {
        onVungleAdCallback = onVungleAdCallback_;

        Vungle.init("YOUR_VUNGLE_APP_ID", string.Empty, string.Empty);

        // Each Init call adds another pair of subscriptions, so a second Init would report each
        // finish twice.
        Vungle.onAdFinishedEvent += (AdFinishedEventArgs args) => {
            Debug.Log("Ad finished - watched time:" + args.TimeWatched + ", total duration:" + args.TotalDuration + ", was call to action clicked:" + args.WasCallToActionClicked + ", is completed view:" + args.IsCompletedView);

            ShowResultCallback(args.IsCompletedView);
        };

        Vungle.adPlayableEvent += (bool isAdAvailable) => {
            _isADAvailable = isAdAvailable;

            if (isAdAvailable)
            {
                Debug.Log("An ad is ready to show!");
            }
            else
            {
                Debug.Log("No ad is available at this moment.");
            }
        };
    }

    public void Show()
    {
        // Before the first adPlayableEvent the flag is false, so Show does nothing.
        if (_isADAvailable)
        {
            Debug.Log("Show Vungle AD");
            Dictionary<string, object> options = new Dictionary<string, object>();
            options["incentivized"] = true;
            options["userTag"] = Service.ACCOUNT.userInfoDetail.user.uid.ToString();

            Vungle.playAdWithOptions(options);
        }
    }

    public void ShowResultCallback(bool isCompletedView)
    {
        onVungleAdCallback(isCompletedView);
    }
}
