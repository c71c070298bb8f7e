// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable): the phone.
// It answers the Java calls that the game and its plugin bridges make: the activity, Settings.Secure ANDROID_ID (a hash of this
// machine and the data folder, or the setting GAME_ANDROID_ID: another phone), wifi's MAC (this machine's), the phone
// (no SIM card), wifi and clipboard services, permissions, intents, `com.cross.storage` free space (this machine's
// disk), the local notification plugin and the billing plugin `<bundle id>/InAppBillingPlugin`, which answers
// unpaid.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	/// <summary>State of the phone shared by the Android and engine stand-ins.</summary>
	internal static class Phone
	{
		internal static string Clipboard = string.Empty;

		/// <summary>An id stable for this machine and data folder (one install = one phone), as hex digits.</summary>
		internal static string DeviceId(int hexDigits)
		{
			string machine = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(machine + "|" + Path.GetFullPath(Application.persistentDataPath)));
			return Convert.ToHexString(hash).ToLowerInvariant().Substring(0, hexDigits);
		}

		/// <summary>This machine's first hardware address (aa:bb:...), or what Android 6+ reports to apps when it has none.</summary>
		internal static string MacAddress()
		{
			foreach (System.Net.NetworkInformation.NetworkInterface n in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
			{
				byte[] mac = n.GetPhysicalAddress().GetAddressBytes();
				if (n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback && mac.Length == 6 && Array.Exists(mac, b => b != 0))
					return BitConverter.ToString(mac).Replace('-', ':').ToLowerInvariant();
			}
			return "02:00:00:00:00:00";
		}

		/// <summary>Free bytes on the disk that holds the data folder.</summary>
		internal static long FreeBytes()
		{
			string path = Path.GetFullPath(Application.persistentDataPath);
			DriveInfo best = null;
			foreach (DriveInfo d in DriveInfo.GetDrives())
			{
				string root = d.RootDirectory.FullName;
				if (d.IsReady && path.StartsWith(root, StringComparison.Ordinal) && (best == null || root.Length > best.RootDirectory.FullName.Length)) best = d;
			}
			return best != null ? best.AvailableFreeSpace : 0;
		}

		/// <summary>UnitySendMessage: the native side calls a method of the running scene's object that handles it.</summary>
		internal static void SendToGame(string method, string arg)
		{
			Debug.Log("[phone] UnitySendMessage " + method + "(" + arg + ")");
			foreach (GameObject g in Engine.SceneObjects().ToArray())
				foreach (Component c in g.components)
					if (c is MonoBehaviour && g.activeInHierarchy && Engine.HasMethod(c.GetType(), method)) { g.SendMessage(method, arg); return; }
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly string m_Class;
		object m_Value, m_Data;

		public AndroidJavaObject(string className, params object[] args) { m_Class = className.Replace('/', '.'); }

		static AndroidJavaObject Make(string className, object value)
		{
			AndroidJavaObject o = new AndroidJavaObject(className);
			o.m_Value = value;
			return o;
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
		public T GetStatic<T>(string fieldName) { return (T)Invoke("." + fieldName, new object[0]); }
		public void Dispose() { }

		object Invoke(string method, object[] a)
		{
			string cls = m_Class.EndsWith(".InAppBillingPlugin") ? "InAppBillingPlugin" : m_Class.EndsWith(".LocalNotification") ? "LocalNotification" : m_Class;
			switch (cls + "#" + method)
			{
				case "com.unity3d.player.UnityPlayer#.currentActivity": return Make("android.app.Activity", null);
				case "android.app.Activity#getContentResolver": return Make("android.content.ContentResolver", null);
				case "android.app.Activity#getSystemService":
					switch ((string)a[0])
					{
						case "phone": return Make("android.telephony.TelephonyManager", null);
						case "wifi": return Make("android.net.wifi.WifiManager", null);
						case "clipboard": return Make("android.content.ClipboardManager", null);
					}
					return null;
				case "android.app.Activity#runOnUiThread": ((AndroidJavaRunnable)a[0])(); return null;
				case "android.app.Activity#startActivity":
					AndroidJavaObject intent = (AndroidJavaObject)a[0];
					Debug.Log("[phone] startActivity " + intent.m_Value + " " + (intent.m_Data is AndroidJavaObject ? ((AndroidJavaObject)intent.m_Data).m_Value : null));
					return null;
				case "android.provider.Settings$Secure#.ANDROID_ID": return "android_id";
				case "android.provider.Settings$Secure#getString": return (string)a[1] == "android_id" ? Environment.GetEnvironmentVariable("GAME_ANDROID_ID") ?? Phone.DeviceId(16) : null;
				case "android.provider.Settings#.ACTION_APPLICATION_DETAILS_SETTINGS": return "android.settings.APPLICATION_DETAILS_SETTINGS";
				case "android.telephony.TelephonyManager#getSimSerialNumber": return null;	// no SIM card
				case "android.telephony.TelephonyManager#getSubscriberId": return null;
				case "android.net.wifi.WifiManager#getConnectionInfo": return Make("android.net.wifi.WifiInfo", null);
				case "android.net.wifi.WifiInfo#getMacAddress": return Phone.MacAddress();
				case "android.content.ClipData#newPlainText": return Make("android.content.ClipData", a[1]);
				case "android.content.ClipboardManager#setPrimaryClip":
					Phone.Clipboard = (string)((AndroidJavaObject)a[0]).m_Value;
					Debug.Log("[phone] clipboard: " + Phone.Clipboard);
					return null;
				case "android.support.v4.content.ContextCompat#checkSelfPermission": return 0;	// PERMISSION_GRANTED
				case "android.net.Uri#parse": return Make("android.net.Uri", a[0]);
				case "android.content.Intent#setAction": m_Value = a[0]; return this;
				case "android.content.Intent#setData": m_Data = a[0]; return this;
				case "com.cross.storage#storageAvailableMb": return Phone.FreeBytes();
				case "LocalNotification#sendNotification":
					Debug.Log("[phone] notification #" + a[3] + " in " + a[2] + "s: " + a[0] + ": " + a[1]);
					return null;
				case "LocalNotification#cancelNotification":
					Debug.Log("[phone] notification #" + a[0] + " cancelled");
					return null;
				case "InAppBillingPlugin#init":
					Debug.Log("[store] init products=" + a[2] + " session=" + a[3]);
					return null;
				case "InAppBillingPlugin#onBuyButtonClicked": Buy((string)a[0], (string)a[1]); return null;
			}
			throw new Exception("java.lang.NoSuchMethodError: " + m_Class + "." + method.TrimStart('.'));
		}

		/// <summary>The store's answer: unpaid (error "0").</summary>
		static void Buy(string session, string productId)
		{
			Debug.Log("[store] buy product=" + productId + " session=" + session);
			Debug.Log("[store] not paid: " + productId);
			Phone.SendToGame("naitiveCallBackError", "0");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
