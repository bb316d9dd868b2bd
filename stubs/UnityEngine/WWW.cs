// Stand-in for the Unity engine (UnityEngine.WWW, WWWForm): real HTTP, done in the constructor, only to hosts mapped by env UNITY_HOST_MAP (an https URL goes as plain HTTP to its mapped stand-in server).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(5) };

		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Always true here because Send finishes the whole request inside the constructor. In
		/// Unity a WWW runs asynchronously and isDone stays false until the download ends, so
		/// yielding on it waits there but not here.
		/// </summary>
		public bool isDone { get { return true; } }
		public override bool keepWaiting { get { return false; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public WWW(string url) { Send(url, null); }
		public WWW(string url, WWWForm form) { Send(url, new FormUrlEncodedContent(form.fields)); }

		void Send(string url, HttpContent content)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) { error = "Cannot connect to destination host"; return; }
			try
			{
				var uri = new Uri(url);
				string target = Target(uri.Host);
				if (target == null) { error = "Cannot resolve destination host"; return; }
				var request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, new Uri("http://" + target + uri.PathAndQuery)) { Content = content };
				request.Headers.Host = uri.Authority;
				using (HttpResponseMessage response = client.Send(request))
				{
					var body = new MemoryStream();
					response.Content.ReadAsStream().CopyTo(body);
					bytes = body.ToArray();
					responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers.Concat(response.Content.Headers)) responseHeaders[h.Key] = string.Join(", ", h.Value);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
		}

		// The "ip:port" that UNITY_HOST_MAP ("host=ip:port,...", "*" for any host) gives for a host, or null.
		static string Target(string host)
		{
			string any = null;
			foreach (string entry in (Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "").Split(','))
			{
				int eq = entry.IndexOf('=');
				if (eq < 0) continue;
				string name = entry.Substring(0, eq).Trim(), to = entry.Substring(eq + 1).Trim();
				if (string.Equals(name, host, StringComparison.OrdinalIgnoreCase)) return to;
				if (name == "*") any = to;
			}
			return any;
		}

		public void Dispose() { }
	}
}
