/*
 * Static wrappers pass each call unchanged to native functions linked into the app binary,
 * resolved through the "__Internal" import.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class StoreKitPlugin
{
    [DllImport("__Internal")]
    private static extern void StoreKitPlugin_init(string api_url, string session_id);

    [DllImport("__Internal")]
    private static extern void StoreKitPlugin_tap(string session_id, string itemId);

    public static void init(string api_url, string session_id)
    {
        StoreKitPlugin_init(api_url, session_id);
    }
    /// <summary>
    /// The session id is passed again on every tap, as well as at init.
    /// </summary>
    public static void tap(string session_id, string itemId)
    {
        StoreKitPlugin_tap(session_id, itemId);
    }
}
