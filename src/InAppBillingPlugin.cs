/*
 * Wraps one shared Java plugin object for in-app purchases: init creates and configures it, then
 * tap forwards buy clicks to it.
 */
using UnityEngine;

public class InAppBillingPlugin
{
    private static AndroidJavaObject m_plugin = null;

    public static void init(string bundleId, string apiUrl, string licensKey, string productIdList, string sessionId)
    {
        m_plugin = new AndroidJavaObject(bundleId + "/InAppBillingPlugin");
        m_plugin.Call("init", apiUrl, licensKey, productIdList, sessionId);
    }

    public static void tap(string sessionId, string itemId)
    {
        // Call init first, since m_plugin stays null until then.
        m_plugin.Call("onBuyButtonClicked", sessionId, itemId);
    }
}
