using System.Runtime.InteropServices;

/// <summary>
/// helps fix native uid generation for iOS
/// </summary>
///
/// <remarks>
/// http://answers.unity3d.com/questions/284045/itunes-review-unique-id-need-advice.html
/// </remarks>
public class CFUUIDPlugin
{
    /// <summary>
    /// bridge GetCFUUID() in CFUUIDPlugin.m
    /// </summary>
    /// <returns>system uid</returns>
    [DllImport("__Internal")]
    private static extern string CFUUIDPlugin_get();

    /// <summary>
    /// get system uid
    /// </summary>
    /// <returns>system uid</returns>
    public static string get()
    {
        // The __Internal import binds to code linked statically into the iOS player, so this call
        // only resolves in iOS builds.
        return CFUUIDPlugin_get();
    }
}
