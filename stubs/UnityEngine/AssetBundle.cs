// Stand-in for Unity's asset bundles and their cache. A bundle's bytes are a UTF-8 JSON object
// {"<assetName>": "<base64 bytes>", ...}. A TextAsset the bundle holds comes back with its bytes; any other
// type comes back as a blank placeholder (Resources.Load's template). The manifest bundle holds an asset
// "AssetBundleManifest" whose bytes are UTF-8 JSON:
//   {"<bundle name>": {"hash": "<32 hex digits>", "dependencies": ["<bundle name>", ...]}, ...}
// (bundle names with a '.' are variants). Caching keeps downloaded bundles under
// <persistentDataPath>/AssetBundleCache, keyed as Unity keys them by the bundle's name (the URL's file name,
// so another host or port finds the same entry): one file per name and versions.json {"<name>": "<version>"}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> m_Assets = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		bool m_Unloaded;

		/// <summary>Parses the placeholder bundle format; null when the bytes are not one.</summary>
		internal static AssetBundle FromBytes(byte[] bytes, string name)
		{
			try
			{
				int length = bytes.Length;
				while (length > 0 && bytes[length - 1] == 0) length--;	// the zero padding of a decrypted bundle
				using (JsonDocument doc = JsonDocument.Parse(new ReadOnlyMemory<byte>(bytes, 0, length)))
				{
					if (doc.RootElement.ValueKind != JsonValueKind.Object) return null;
					AssetBundle bundle = new AssetBundle();
					bundle.name = name ?? string.Empty;
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						bundle.m_Assets[p.Name] = Convert.FromBase64String(p.Value.GetString());
					return bundle;
				}
			}
			catch (Exception) { return null; }
		}

		byte[] Find(string assetName)
		{
			byte[] data;
			if (m_Unloaded || assetName == null) return null;
			if (m_Assets.TryGetValue(assetName, out data)) return data;
			foreach (KeyValuePair<string, byte[]> a in m_Assets)
				if (string.Equals(Path.GetFileNameWithoutExtension(a.Key), assetName, StringComparison.OrdinalIgnoreCase)) return a.Value;
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

		public Object LoadAsset(string name, Type type)
		{
			byte[] data = Find(name);
			if (type == typeof(TextAsset)) return data == null ? null : TextAsset.FromBytes(name, data);
			if (type == typeof(AssetBundleManifest)) return AssetBundleManifest.FromBytes(data);
			return Resources.Load(name, type);
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(FromBytes(binary, null)); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			// The argument is ignored and objects already loaded from the bundle stay usable,
			// whereas Unity destroys them when it is true.
			m_Unloaded = true;
			m_Assets.Clear();
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public readonly AssetBundle assetBundle;
		// Done from the next frame on, as an asynchronous load never is at once.
		readonly int made = Engine.frameCount;
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }
		public override bool isDone => Engine.frameCount > made;
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public readonly Object asset;
		internal AssetBundleRequest(Object loaded) { asset = loaded; Complete(); }
	}

	public struct Hash128 : IEquatable<Hash128>
	{
		readonly string m_Hex;
		Hash128(string hex) { m_Hex = hex; }

		public static Hash128 Parse(string hashString)
		{
			string hex = (hashString ?? string.Empty).Trim().ToLowerInvariant();
			return new Hash128(hex.Length >= 32 ? hex.Substring(0, 32) : hex.PadLeft(32, '0'));
		}

		public override string ToString() { return m_Hex ?? new string('0', 32); }
		public bool Equals(Hash128 other) { return ToString() == other.ToString(); }
		public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
		public override int GetHashCode() { return ToString().GetHashCode(); }
		public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
	}

	public class AssetBundleManifest : Object
	{
		class Entry { public Hash128 hash; public string[] dependencies = new string[0]; }
		readonly Dictionary<string, Entry> m_Bundles = new Dictionary<string, Entry>();

		internal static AssetBundleManifest FromBytes(byte[] data)
		{
			AssetBundleManifest m = new AssetBundleManifest();
			m.name = "AssetBundleManifest";
			// With no manifest asset in the bundle, an empty manifest comes back, where Unity's
			// LoadAsset would give null.
			if (data == null) return m;
			using (JsonDocument doc = JsonDocument.Parse(data))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					Entry e = new Entry();
					JsonElement v;
					if (p.Value.TryGetProperty("hash", out v)) e.hash = Hash128.Parse(v.GetString());
					if (p.Value.TryGetProperty("dependencies", out v))
					{
						List<string> deps = new List<string>();
						foreach (JsonElement d in v.EnumerateArray()) deps.Add(d.GetString());
						e.dependencies = deps.ToArray();
					}
					m.m_Bundles[p.Name] = e;
				}
			}
			return m;
		}

		public string[] GetAllAssetBundlesWithVariant()
		{
			List<string> list = new List<string>();
			foreach (string n in m_Bundles.Keys) if (n.Contains(".")) list.Add(n);
			return list.ToArray();
		}

		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			Entry e;
			return m_Bundles.TryGetValue(assetBundleName, out e) ? e.hash : default(Hash128);
		}

		/// <summary>Direct and indirect dependencies, each once.</summary>
		public string[] GetAllDependencies(string assetBundleName)
		{
			List<string> all = new List<string>();
			Stack<string> todo = new Stack<string>();
			todo.Push(assetBundleName);
			while (todo.Count > 0)
			{
				Entry e;
				if (!m_Bundles.TryGetValue(todo.Pop(), out e)) continue;
				foreach (string d in e.dependencies)
					if (d != assetBundleName && !all.Contains(d)) { all.Add(d); todo.Push(d); }
			}
			return all.ToArray();
		}
	}

	public static class Caching
	{
		static readonly object sync = new object();
		static Dictionary<string, string> s_Versions;

		public static long maximumAvailableDiskSpace = long.MaxValue;

		static string Folder { get { return Path.Combine(Application.persistentDataPath, "AssetBundleCache"); } }
		static string IndexFile { get { return Path.Combine(Folder, "versions.json"); } }

		static string DataFile(string name)
		{
			return Path.Combine(Folder, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(name))).ToLowerInvariant());
		}

		/// <summary>The bundle's name: the last segment of the URL's path, without its query.</summary>
		static string BundleName(string url)
		{
			string path = url.Split('?', '#')[0];
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		static Dictionary<string, string> Versions
		{
			get
			{
				if (s_Versions == null)
					s_Versions = File.Exists(IndexFile)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(IndexFile))
						: new Dictionary<string, string>();
				return s_Versions;
			}
		}

		internal static string VersionKey(int version) { return "v" + version; }
		internal static string VersionKey(Hash128 hash) { return hash.ToString(); }

		public static bool IsVersionCached(string url, int version) { return Read(url, VersionKey(version)) != null; }
		public static bool IsVersionCached(string url, Hash128 hash) { return Read(url, VersionKey(hash)) != null; }

		internal static byte[] Read(string url, string version)
		{
			lock (sync)
			{
				string v, name = BundleName(url);
				string file = DataFile(name);
				return Versions.TryGetValue(name, out v) && v == version && File.Exists(file) ? File.ReadAllBytes(file) : null;
			}
		}

		internal static void Store(string url, string version, byte[] data)
		{
			lock (sync)
			{
				if (spaceOccupied + data.Length > maximumAvailableDiskSpace) return;
				Directory.CreateDirectory(Folder);
				string name = BundleName(url);
				File.WriteAllBytes(DataFile(name), data);
				Versions[name] = version;
				File.WriteAllText(IndexFile, JsonSerializer.Serialize(Versions));
			}
		}

		public static long spaceOccupied
		{
			get
			{
				lock (sync)
				{
					long total = 0;
					if (Directory.Exists(Folder))
						foreach (string f in Directory.GetFiles(Folder)) if (f != IndexFile) total += new FileInfo(f).Length;
					return total;
				}
			}
		}

		public static bool CleanCache()
		{
			lock (sync)
			{
				if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
				s_Versions = new Dictionary<string, string>();
				// Always reports success, whereas Unity returns false when it cannot clean because
				// cached bundles are in use.
				return true;
			}
		}
	}
}
