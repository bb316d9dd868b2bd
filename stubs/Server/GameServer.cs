// Stand-in for the game's servers (coupon, event, server time, asset bundles, house ads): one small HTTP server on
// 127.0.0.1; WWW reaches it through UNITY_HOST_MAP. Each area adds its routes in its own file.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static partial class GameServer
{
	public delegate (int status, string type, byte[] body) Route(HttpListenerRequest request);

	static readonly Dictionary<string, Route> routes = new Dictionary<string, Route>();
	static HttpListener listener;

	public static int Port { get; private set; }

	// Starts the server once and maps every host name to it, unless a map is already set.
	public static void Start()
	{
		if (listener == null)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener = new HttpListener();
			listener.Prefixes.Add("http://*:" + Port + "/");
			listener.Start();
			CouponRoutes();
			AdRoutes();
			new Thread(Serve) { IsBackground = true }.Start();
		}
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_HOST_MAP")))
			Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "*=127.0.0.1:" + Port);
	}

	static void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context = listener.GetContext();
			(int status, string type, byte[] body) answer;
			try
			{
				answer = routes.TryGetValue(context.Request.Url.AbsolutePath, out Route route) ? route(context.Request) : (404, "text/plain", Text("not found"));
			}
			catch (Exception e)
			{
				answer = (500, "text/plain", Text(e.Message));
			}
			context.Response.StatusCode = answer.status;
			context.Response.ContentType = answer.type;
			context.Response.OutputStream.Write(answer.body, 0, answer.body.Length);
			context.Response.Close();
		}
	}

	public static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }

	// The form fields of a POST (or the query of a GET).
	public static Dictionary<string, string> Fields(HttpListenerRequest request)
	{
		string body = request.HasEntityBody ? new System.IO.StreamReader(request.InputStream).ReadToEnd() : request.Url.Query.TrimStart('?');
		var fields = new Dictionary<string, string>();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=', 2);
			fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
		}
		return fields;
	}

	static partial void CouponRoutes();
	static partial void AdRoutes();
}
