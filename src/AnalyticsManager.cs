/*
 * Sends Google Analytics events and item hits through a GoogleAnalyticsV4 component held by a
 * singleton.
 */
using UnityEngine;


public class AnalyticsManager : MonoBehaviour   {

    /// <summary>
    /// Must be assigned in the scene; an instance created by Instance leaves it null, and logging is
    /// then skipped.
    /// </summary>
    public GoogleAnalyticsV4 gav4;

    private static AnalyticsManager instance = null;

    public static AnalyticsManager Instance
    {
        get
        {
            if (instance == null)
            {
                // An instance already in the scene is preferred, so one with gav4 assigned in the
                // editor is found before a bare one is created.
                instance = FindObjectOfType(typeof(AnalyticsManager)) as AnalyticsManager;
            }

            if (instance == null)
            {
                GameObject go = new GameObject("AnalyticsManager");
                instance = go.AddComponent(typeof(AnalyticsManager)) as AnalyticsManager;
                // A created instance persists across scene loads.
                DontDestroyOnLoad(go);
            }

            return instance;
        }
    }

    public void LogEvent(string category, string action)
    {
        if (gav4 == null)
            return;
        gav4.LogEvent(new EventHitBuilder()
            .SetEventCategory(category)
            .SetEventAction(action)
            );
    }

    /// <summary>
    /// Each call logs a single unit, and price is passed through unchanged.
    /// </summary>
    public void LogItem(string transactionID, string name, string sku, double price )
    {
        if (gav4 == null)
            return;
        gav4.LogItem(new ItemHitBuilder()
            .SetTransactionID(transactionID)
            .SetName(name)
            .SetSKU(sku)
            .SetPrice(price)
            .SetQuantity(1)
            );
    }
}
