// Stand-in for the iOS player's linking of `__Internal`: DllImport("__Internal") in the game's assembly resolves to
// the native library built from stubs/iOS/ios.c (beside Stubs.dll), whose host calls reach the phone stand-in.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	internal static unsafe class Internal
	{
		static IntPtr s_Library;
		static bool s_Hooked;

		[ModuleInitializer]
		internal static void Init()
		{
			AppDomain.CurrentDomain.AssemblyLoad += (s, e) => Hook(e.LoadedAssembly);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) Hook(a);
		}

		static void Hook(Assembly a)
		{
			if (a.GetName().Name != "Assembly-CSharp") return;
			lock (typeof(Internal))
			{
				if (s_Hooked) return;	// loaded while the loaded ones were listed
				s_Hooked = true;
				NativeLibrary.SetDllImportResolver(a, Resolve);
			}
		}

		static IntPtr Resolve(string name, Assembly assembly, DllImportSearchPath? path)
		{
			if (name != "__Internal") return IntPtr.Zero;
			lock (typeof(Internal))
				if (s_Library == IntPtr.Zero)
				{
					IntPtr lib = NativeLibrary.Load(Path.Combine(Path.GetDirectoryName(typeof(Internal).Assembly.Location), "libios.so"));
					var register = (delegate* unmanaged<delegate* unmanaged<byte*, byte*, byte*, byte*>, byte*, void>)NativeLibrary.GetExport(lib, "ios_register");
					IntPtr dataPath = Marshal.StringToCoTaskMemUTF8(Application.persistentDataPath);
					register(&Host, (byte*)dataPath);
					Marshal.FreeCoTaskMem(dataPath);
					s_Library = lib;
				}
			return s_Library;
		}

		// The phone's side of the native calls; a string answer is malloc'd (the caller frees it).
		[UnmanagedCallersOnly]
		static byte* Host(byte* call, byte* a, byte* b)
		{
			string arg = Marshal.PtrToStringUTF8((IntPtr)a), answer = null;
			switch (Marshal.PtrToStringUTF8((IntPtr)call))
			{
				case "log": Debug.Log(arg); break;
				case "send": Phone.SendToGame(arg, Marshal.PtrToStringUTF8((IntPtr)b)); break;
				case "clipboard.set": Phone.Clipboard = arg ?? string.Empty; Debug.Log("[phone] clipboard: " + Phone.Clipboard); break;
				case "clipboard.get": answer = Phone.Clipboard; break;
				case "id": answer = Guid.ParseExact(Phone.DeviceId(32), "N").ToString().ToUpperInvariant(); break;
			}
			return (byte*)Marshal.StringToCoTaskMemUTF8(answer);
		}
	}
}
