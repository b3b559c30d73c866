// Stand-in for Unity's WWW (UnityEngine): a real HTTP request through HttpClient (to this machine only), polled by coroutines.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		byte[] data;
		string failure;
		Texture2D tex;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			task = Run(url, postData, headers);
		}

		async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsLoopback)
			{
				failure = "Cannot resolve destination host (the stand-in only reaches this machine)";
				return;
			}
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (HttpResponseMessage resp = await client.SendAsync(req).ConfigureAwait(false))
				{
					data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!resp.IsSuccessStatusCode) failure = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.GetBaseException().Message;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Reports only 0 before the request finishes and 1 after, unlike Unity, which reports
		/// partial progress while downloading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// Gives an empty 2 by 2 texture and ignores the downloaded bytes, unlike Unity, which
		/// decodes the response as an image.
		/// </summary>
		public Texture2D texture { get { if (tex == null) tex = new Texture2D(2, 2); return tex; } }

		public void Dispose() { }
	}
}
