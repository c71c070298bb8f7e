// Stand-in for Unity's SystemInfo and GUIUtility: the device id of this install (see Phone.DeviceId) and this machine's memory.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Phone.DeviceId(32); } }

		/// <summary>Memory available to this process, in MB.</summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		/// <summary>No graphics card is used: the frame is never drawn.</summary>
		public static int graphicsMemorySize { get { return 0; } }
	}

	// Stand-in for Unity's GUIUtility: the system clipboard is the phone stand-in's clipboard.
	public static class GUIUtility
	{
		public static string systemCopyBuffer
		{
			get { return Phone.Clipboard; }
			set { Phone.Clipboard = value; }
		}
	}
}
