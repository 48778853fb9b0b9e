// Stand-in for the engine's WWW: real HTTP through .NET's HttpClient. isDone waits for the answer,
// since the frames here run in simulated time.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		public string text { get; private set; } = "";
		public string error { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers = null)
		{
			task = Fetch(url, postData, headers);
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try {
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) {
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/json");
				}
				if (headers != null) foreach (var h in headers) if (h.Key != "Content-Type") request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (var response = await client.SendAsync(request).ConfigureAwait(false)) {
					text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) error = ((int)response.StatusCode) + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		/// <summary>
		/// This blocks until the request ends and then is always true; Unity's isDone returns false
		/// at once while loading.
		/// </summary>
		public bool isDone { get { task.Wait(); return true; } }

		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
	}
}
