// Stand-in for the Unity engine's WWW and WWWForm (Unity is not on these machines): a GET, or a
// POST of the form's fields, through the framework's HttpClient, which honours http_proxy
// (unset: the stand-in server on 127.0.0.1:23467).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString());
		}
	}

	public class WWW {
		readonly Task task;
		byte[] bytes = new byte[0];
		string failure;

		public WWW(string url) : this(url, null) {
		}

		public WWW(string url, WWWForm form) {
			task = Fetch(url, form);
		}

		async Task Fetch(string url, WWWForm form) {
			try {
				HttpClientHandler handler = new HttpClientHandler();
				if (HttpClient.DefaultProxy.IsBypassed(new Uri(url))) {
					// Without http_proxy the game's addresses still go to the stand-in server here.
					handler.Proxy = new WebProxy("http://127.0.0.1:23467");
				}
				using (HttpClient client = new HttpClient(handler)) {
					client.Timeout = TimeSpan.FromSeconds(10);
					HttpResponseMessage response = form == null
						? await client.GetAsync(url)
						: await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
					bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) {
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				failure = e.Message;
			}
		}

		public bool isDone {
			get { return task.IsCompleted; }
		}

		public string text {
			get { return isDone ? System.Text.Encoding.UTF8.GetString(bytes) : string.Empty; }
		}

		// Null on success; otherwise what failed.
		public string error {
			get { return isDone ? failure : null; }
		}

		public Texture2D texture {
			get {
				Texture2D t = new Texture2D();
				t.bytes = bytes;
				return t;
			}
		}
	}
}
