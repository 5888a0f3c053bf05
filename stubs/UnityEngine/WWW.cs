// Stand-in for the Unity 4 engine (UnityEngine.dll): WWW and WWWForm, doing the HTTP request for
// real through HttpClient. HttpClient.DefaultProxy honours the standard http_proxy setting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		readonly List<KeyValuePair<string, byte[]>> _files = new List<KeyValuePair<string, byte[]>>();
		const string Boundary = "unity-form-boundary";

		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { _files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }

		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = _files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=" + Boundary;
				return h;
			}
		}

		/// <summary>The body: url-encoded fields, or a multipart form when it holds binary data.</summary>
		public byte[] data
		{
			get
			{
				if (_files.Count == 0)
					return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
				var body = new List<byte>();
				Action<string> text = s => body.AddRange(Encoding.UTF8.GetBytes(s));
				foreach (var f in _fields) text("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
				foreach (var f in _files)
				{
					text("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"; filename=\"" + f.Key + ".dat\"\r\nContent-Type: application/octet-stream\r\n\r\n");
					body.AddRange(f.Value);
					text("\r\n");
				}
				text("--" + Boundary + "--\r\n");
				return body.ToArray();
			}
		}
	}

	/// <summary>An HTTP request started at construction: a GET, or a POST when there is a body.</summary>
	public sealed class WWW : IDisposable
	{
		static int _inFlight;
		readonly Task _task;
		volatile bool _done;
		byte[] _bytes = new byte[0];
		string _error;
		Dictionary<string, string> _headers = new Dictionary<string, string>();

		/// <summary>How many requests are still running.</summary>
		public static int inFlight { get { return _inFlight; } }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			Interlocked.Increment(ref _inFlight);
			_task = Task.Run(() => Send(url, postData, headers));
		}

		async Task Send(string url, byte[] postData, Hashtable headers)
		{
			try
			{
				using (var handler = new HttpClientHandler { Proxy = HttpClient.DefaultProxy, UseProxy = true })
				using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) })
				{
					var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						if (headers != null)
							foreach (DictionaryEntry h in headers)
								request.Content.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
					}
					using (var response = await client.SendAsync(request))
					{
						_bytes = await response.Content.ReadAsByteArrayAsync();
						_headers = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
						_headers["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
						if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				_error = e.GetBaseException().Message;
			}
			finally
			{
				Interlocked.Decrement(ref _inFlight);
				_done = true;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return _done; } }
		/// <summary>
		/// Progress jumps from 0 to 1 when the request ends, while Unity's progress rises through
		/// the download.
		/// </summary>
		public float progress { get { return _done ? 1 : 0; } }
		public float uploadProgress { get { return _done ? 1 : 0; } }
		public string error { get { return _done ? _error : null; } }
		public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return _done ? _headers : new Dictionary<string, string>(); } }
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

		// Nothing is decoded into engine assets here: there is no renderer or audio.
		public Texture2D texture { get { return null; } }
		public AudioClip audioClip { get { return null; } }
		public AudioClip oggVorbis { get { return null; } }
		public MovieTexture movie { get { return null; } }
		public AssetBundle assetBundle { get { return null; } }

		/// <summary>
		/// Does nothing, so a running request goes on to completion, while Unity's Dispose aborts a
		/// download in progress.
		/// </summary>
		public void Dispose() { }
	}
}
