// Stand-in for UnityEngine.WWW: real HTTP over HttpClient (GET, or POST with a body and headers),
// with a timeout of a few seconds. Only loopback hosts exist on this machine: any other host fails
// at once, as an offline device would.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : CustomYieldInstruction {
		/// <summary>
		/// Unity's WWW has no timeout of its own; here a request still waiting after five seconds
		/// ends with "Request timeout".
		/// </summary>
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		volatile bool _done;
		string _error;
		byte[] _bytes = new byte[0];

		public WWW(string url) : this(url, null, null) {
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			Task.Run(() => Send(url, postData, headers));
		}

		public string url { get; private set; }
		public bool isDone { get { return _done; } }
		public string error { get { return _error; } }
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
		/// <summary>
		/// A new empty texture whatever was downloaded, unlike Unity, which builds it from the
		/// response bytes.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(); } }
		public override bool keepWaiting { get { return !_done; } }

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers) {
			try {
				Uri uri = new Uri(url);
				if (!uri.IsLoopback) {
					throw new HttpRequestException("Cannot resolve destination host");
				}
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null) {
					request.Content = new ByteArrayContent(postData);
				}
				if (headers != null) {
					foreach (KeyValuePair<string, string> h in headers) {
						if (h.Key == "Content-Length") {
							continue;
						}
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null) {
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				HttpResponseMessage response = await _client.SendAsync(request);
				_bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) {
					_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				_error = e is TaskCanceledException ? "Request timeout" : e.Message;
			}
			_done = true;
		}
	}
}
