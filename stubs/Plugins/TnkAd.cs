// Stands in for the Tnk offerwall plugin (TnkAd.Plugin, TnkAd.EventHandler): a plain ad service. The offer wall is
// only logged; the plugin sends no events to the handler.
using UnityEngine;

namespace TnkAd
{
    public class Plugin
    {
        private static Plugin _instance;

        public static Plugin Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Plugin();
                }
                return _instance;
            }
        }

        public void setUserName(string userName)
        {
            Debug.Log("TnkAd setUserName " + userName);
        }

        public void showAdList()
        {
            Debug.Log("TnkAd showAdList");
        }
    }

    /// <summary>
    /// Base of the component that receives the plugin's events, found by handlerName.
    /// </summary>
    public class EventHandler : MonoBehaviour
    {
        public string handlerName;

        public virtual void onClose(int type) { }
        public virtual void onFailure(int errCode) { }
        public virtual void onLoad() { }
        public virtual void onReturnPurchaseItem(long curPoint, long seqId) { }
        public virtual void onReturnQueryPoint(int point) { }
        public virtual void onReturnQueryPublishState(int state) { }
        public virtual void onReturnWithdrawPoints(int point) { }
        public virtual void onShow() { }
        public virtual void onVideoCompleted(bool skipped) { }
    }
}
