/*
 * Connects the Tnk ad SDK: Init tags the SDK with the account uid and attaches a TnkADHandler to
 * the AdManager object. Show sets the user again before opening the ad list, and the handler only
 * logs SDK events.
 */
using UnityEngine;
using System;

public class TnkAD
{
    public void Init()
    {
        Debug.Log("TnkAD Init");

        // Needs Service.ACCOUNT.userInfoDetail to be loaded, since the uid becomes the SDK user
        // name.
        TnkAd.Plugin.Instance.setUserName(Service.ACCOUNT.userInfoDetail.user.uid.ToString());

        // Each Init call adds another handler component to the AdManager GameObject.
        TnkADHandler tnkADHandler = AdManager.Instance.gameObject.AddComponent<TnkADHandler>();
        tnkADHandler.handlerName = "TnkADHandler";
    }

    public void Show()
    {
        Debug.Log("TnkAD Show");
        // The user name is set on every Show, not only at Init.
        TnkAd.Plugin.Instance.setUserName(Service.ACCOUNT.userInfoDetail.user.uid.ToString());
        TnkAd.Plugin.Instance.showAdList();
    }
}

/// <summary>
/// Every override only writes a log line; no reward or point handling happens here.
/// </summary>
public class TnkADHandler : TnkAd.EventHandler
{
    public override void onClose(int type)
    {
        Debug.Log("Tnk OnClose " + type);
    }

    public override void onFailure(int errCode)
    {
        Debug.Log("Tnk OnFailur " + errCode);
    }

    public override void onLoad()
    {
        Debug.Log("Tnk OnLoad");
        
    }

    public override void onShow()
    {
        Debug.Log("Tnk OnShow");
    }

    public override void onVideoCompleted(bool skipped)
    {
        Debug.Log("Tnk onVideoCompleted " + skipped);
    }

    public override void onReturnQueryPoint(int point)
    {
        Debug.Log("Tnk onReturnQueryPoint " + point);
    }

    public override void onReturnWithdrawPoints(int point)
    {
        Debug.Log("Tnk onReturnWithdrawPoints " + point);
    }

    public override void onReturnPurchaseItem(long curPoint, long seqId)
    {
        Debug.Log("Tnk onReturnWithdrawPoints " + curPoint);
    }

    public override void onReturnQueryPublishState(int state)
    {
        Debug.Log("Tnk onReturnQueryPublishState " + state);
    }
}
