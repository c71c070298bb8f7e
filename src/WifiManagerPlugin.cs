/*
 * Returns the Wi-Fi MAC address from Android's "wifi" system service, fetched once through the
 * current Unity activity and cached.
 */
using UnityEngine;

public class WifiManagerPlugin
{
	private static AndroidJavaObject plugin = null;

	public static string getMACADDRESS(){
		if (plugin == null){
			using (AndroidJavaObject Activity = new AndroidJavaClass("com/unity3d/player/UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")) {
				plugin = Activity.Call<AndroidJavaObject>("getSystemService","wifi");
			}
		}
		// Connection info is fetched anew on each call; only the service is cached.
		AndroidJavaObject info = plugin.Call<AndroidJavaObject> ("getConnectionInfo");
		return info.Call<string> ("getMacAddress");
	}

}
