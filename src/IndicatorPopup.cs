/*
 * A wait indicator popup; the cat popup opens it while polling a server result and closes it once
 * the result arrives.
 */
using UnityEngine;

public class IndicatorPopup : PopupBase
{
	// Use this for initialization
	void Start ()
    {
        Initialize();
	}

    public override void Initialize()
    {
        Type = PopupType.IndicatorPopup;

        // depth management
        transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");

        base.ClosePopUp();
    }
}
