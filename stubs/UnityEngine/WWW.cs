// Stand-in for Unity's WWW: a real HTTP request (HttpClient) started by the constructor; a coroutine waits on it
// (CustomYieldInstruction), and the next frame waits for the request (Engine.TrackWork), so runs do not depend on
// timing. `https://api.example/` is rewritten to the GAME_SERVER_URL setting; only loopback hosts and file:// are
// reached. LoadFromCacheOrDownload keeps the bytes in Caching under the version given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		const string GAME_SERVER = "https://api.example/";
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string m_Url;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Error;
		long m_Received, m_Length = -1;
		AssetBundle m_Bundle;
		string m_CacheVersion;

		public WWW(string url) : this(url, null, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers, null) { }

		WWW(string url, byte[] postData, Dictionary<string, string> headers, string cacheVersion)
		{
			m_Url = url;
			m_CacheVersion = cacheVersion;
			if (cacheVersion != null)
			{
				byte[] cached = Caching.Read(url, cacheVersion);
				if (cached != null) { m_CacheVersion = null; Finish(cached, null); return; }
			}
			Engine.TrackWork(Task.Run(() => Fetch(Rewrite(url), postData, headers)));
		}

		/// <summary>
		/// The crc argument is ignored in this stub, while Unity compares a nonzero CRC against the
		/// loaded content and reports an error when it does not match.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, null, null, Caching.VersionKey(version)); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url, null, null, Caching.VersionKey(hash)); }

		/// <summary>The game's fixed server address goes to the server stand-in named by GAME_SERVER_URL.</summary>
		internal static string Rewrite(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (!string.IsNullOrEmpty(server) && url != null && url.StartsWith(GAME_SERVER, StringComparison.Ordinal))
				return server.TrimEnd('/') + "/" + url.Substring(GAME_SERVER.Length);
			return url;
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile) { Finish(File.ReadAllBytes(uri.LocalPath), null); return; }
				if (!uri.IsLoopback) { Finish(null, "Cannot resolve destination host"); return; }
				using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
				{
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
								req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					using (HttpResponseMessage res = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
					{
						m_Length = res.Content.Headers.ContentLength ?? -1;
						MemoryStream body = new MemoryStream();
						using (Stream s = await res.Content.ReadAsStreamAsync(m_Cancel.Token))
						{
							byte[] buf = new byte[81920];
							int n;
							while ((n = await s.ReadAsync(buf, 0, buf.Length, m_Cancel.Token)) > 0)
							{
								body.Write(buf, 0, n);
								Interlocked.Add(ref m_Received, n);
							}
						}
						int code = (int)res.StatusCode;
						string error = code >= 400 ? code + " " + res.ReasonPhrase : null;
						Finish(body.ToArray(), error);
					}
				}
			}
			catch (OperationCanceledException) when (m_Cancel.IsCancellationRequested) { Finish(null, "Request aborted"); }
			catch (Exception e) { Finish(null, e.InnerException != null ? e.InnerException.Message : e.Message); }
		}

		void Finish(byte[] bytes, string error)
		{
			if (error == null && bytes != null && m_CacheVersion != null && !m_Done) Caching.Store(m_Url, m_CacheVersion, bytes);
			m_Bytes = bytes ?? new byte[0];
			m_Error = error;
			m_Done = true;
		}

		public override bool keepWaiting { get { return !m_Done; } }
		public bool isDone { get { return m_Done; } }
		public string url { get { return m_Url; } }
		public string error { get { return m_Done ? m_Error : null; } }
		/// <summary>
		/// Bytes are given even for a request made by LoadFromCacheOrDownload in this stub, while
		/// Unity lets the data of such a cached request be read only through assetBundle.
		/// </summary>
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : string.Empty; } }

		public float progress
		{
			get
			{
				if (m_Done) return 1f;
				long len = m_Length, got = Interlocked.Read(ref m_Received);
				return len > 0 ? Math.Min(0.99f, (float)got / len) : 0f;
			}
		}

		/// <summary>The downloaded placeholder bundle (null while loading, after an error, or when the bytes are no bundle).</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle == null && m_Done && m_Error == null)
					m_Bundle = AssetBundle.FromBytes(m_Bytes, m_Url.Split('?')[0].Substring(m_Url.Split('?')[0].LastIndexOf('/') + 1));
				return m_Bundle;
			}
		}

		public void Dispose()
		{
			if (!m_Done) m_Cancel.Cancel();
		}
	}
}
