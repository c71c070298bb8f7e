using UnityEngine;

/// <summary>
/// helps fix ANDROID_ID
/// </summary>
///
/// <remarks>
/// http://answers.unity3d.com/questions/430630/how-to-get-android-id-.html
/// </remarks>
public class AndroidPlugin
{
    /// <summary>
    /// holds current activity
    /// </summary>
    /// <remarks>
    /// static member to prevent reference lost
    /// </remarks>
    private static AndroidJavaObject activity = null;

    /// <summary>
    /// get ANDROID_ID
    /// </summary>
    /// <returns>ANDROID_ID</returns>
    public static string getANDROID_ID()
    {
        // The activity is looked up once and cached, so later calls reuse it even if the current
        // activity changes.
        if (activity == null)
        {
            // http://answers.unity3d.com/questions/430630/how-to-get-android-id-.html
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        AndroidJavaObject ContentResolver = activity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass Secure = new AndroidJavaClass("android.provider.Settings$Secure");
        // This reads the settings key name, which getString then uses to fetch the identifier's
        // value.
        string android_id = Secure.GetStatic<string>("ANDROID_ID");
        return Secure.CallStatic<string>("getString", ContentResolver, android_id);
    }
}
