/*
 * Starts the SmartBeat SDK on Awake with the app key and the flag from enabled(), which is always
 * true, then forwards pause and resume events to it.
 */
using UnityEngine;

namespace SmartBeat
{

	public class SmartBeatBehaviour : MonoBehaviour
	{
        private const string APP_KEY = "YOUR_SMARTBEAT_APP_KEY";

        void Awake()
		{
			SmartBeat.init(APP_KEY,enabled());
			init();
            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "smart beat start");
		}

		private void init()
		{

		}

		private bool enabled()
		{
            return true;
		}
		private void OnApplicationPause(bool pauseStatus)
		{
			SmartBeat.onPause(pauseStatus);
		}
	}
}
