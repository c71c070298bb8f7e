// Service stand-in for the SmartBeat crash-report SDK (SmartBeat.SmartBeat): logs what it was asked.
using UnityEngine;

namespace SmartBeat
{
	public static class SmartBeat
	{
		static bool s_Enabled;

		public static void init(string appKey, bool enabled)
		{
			s_Enabled = enabled;
			Debug.Log("[SmartBeat] init appKey=" + appKey + " enabled=" + enabled);
		}

		public static void onPause(bool pause)
		{
			if (s_Enabled) Debug.Log("[SmartBeat] " + (pause ? "pause" : "resume"));
		}
	}
}
