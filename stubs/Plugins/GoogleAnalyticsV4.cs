// Stands in for the Google Analytics v4 Unity plugin (GoogleAnalyticsV4, EventHitBuilder, ItemHitBuilder, global
// namespace): only so the game compiles; nothing in the game reaches it. Hits are only logged.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("GoogleAnalyticsV4 LogEvent");
    }

    public void LogItem(ItemHitBuilder builder)
    {
        Debug.Log("GoogleAnalyticsV4 LogItem");
    }
}

public class EventHitBuilder
{
    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        return this;
    }
}

public class ItemHitBuilder
{
    public ItemHitBuilder SetTransactionID(string transactionID)
    {
        return this;
    }

    public ItemHitBuilder SetName(string name)
    {
        return this;
    }

    public ItemHitBuilder SetSKU(string SKU)
    {
        return this;
    }

    public ItemHitBuilder SetPrice(double price)
    {
        return this;
    }

    public ItemHitBuilder SetQuantity(long quantity)
    {
        return this;
    }
}
