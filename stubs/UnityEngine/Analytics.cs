// Stand-in for Unity Analytics (UnityEngine.Analytics): the events sent are recorded in memory, in Analytics.Events.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // Each event sent, by name with its parameters, in order.
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
        }

        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>("Transaction", new Dictionary<string, object>
            {
                { "productId", productId },
                { "amount", amount },
                { "currency", currency },
                { "receiptPurchaseData", receiptPurchaseData },
                { "signature", signature }
            }));
        }
    }
}
