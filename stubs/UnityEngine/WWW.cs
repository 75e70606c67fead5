// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP request (through the http_proxy
// setting, if any) started at construction. A coroutine that yields it, or a read of its
// results, waits for the answer in real time.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly Task request;
		string _text = string.Empty;
		string _error;

		/// <summary>Posts the form's fields as application/x-www-form-urlencoded.</summary>
		public WWW(string url, WWWForm form) {
			request = post(url, new FormUrlEncodedContent(form.fields));
		}

		async Task post(string url, HttpContent content) {
			try {
				using (HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(false)) {
					_text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (TaskCanceledException) {
				_error = "timeout";
			}
			catch (Exception e) {
				_error = e.Message;
			}
		}

		void wait() { request.Wait(); }

		public override bool keepWaiting {
			get {
				wait();
				return false;
			}
		}

		/// <summary>The answer's body ("" when none came).</summary>
		public string text {
			get {
				wait();
				return _text;
			}
		}

		/// <summary>Null on success, else what went wrong (e.g. "404 Not Found").</summary>
		public string error {
			get {
				wait();
				return _error;
			}
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
