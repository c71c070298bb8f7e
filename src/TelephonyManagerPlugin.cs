/*
 * Reads the SIM serial number and subscriber id from Android's "phone" system service, fetched
 * through the current Unity activity and cached in a static field.
 */
using UnityEngine;

public class TelephonyManagerPlugin
{
	private static AndroidJavaObject plugin = null;

	// Android only
	private static void init(){
		using (AndroidJavaObject Activity = new AndroidJavaClass("com/unity3d/player/UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")) {
			plugin = Activity.Call<AndroidJavaObject>("getSystemService","phone");
		}
	}

	public static string getICCID(){
		// Both getters fetch the service only on first use and then share it.
		if (plugin == null)init();
		return plugin.Call<string>("getSimSerialNumber");
	}

	public static string getIMSI(){
		if (plugin == null)init();
		return plugin.Call<string>("getSubscriberId");
	}

}
