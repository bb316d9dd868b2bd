// Stand-in for the game's coupon, event and time servers: user IDs, coupon checks and time events from coupons.txt,
// the server time in the Date header. Issued users and used codes are kept in server.txt beside the save files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;

public static partial class GameServer
{
	static List<string[]> table;
	static readonly HashSet<string> users = new HashSet<string>();
	static readonly Dictionary<string, string> usedBy = new Dictionary<string, string>();	// code → user
	static string stateFile;

	static partial void CouponRoutes()
	{
		table = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Server", "coupons.txt"))
			.Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split('|')).ToList();
		routes["/coupon/user_id"] = r => { string id = Guid.NewGuid().ToString("N").Substring(0, 12); Remember("user", id); return Json(new { userId = id }); };
		routes["/coupon/check"] = CheckCoupon;
		routes["/event/list"] = r => Json(Rows("event").Where(e => DateTime.Parse(e[3]) <= DateTime.Now && DateTime.Now <= DateTime.Parse(e[4]))
			.Select(e => new { evtId = e[1], evtName = e[2], evtStartTime = e[3], evtEndTime = e[4], appId = "chunghak", compList = Rewards(e[5]) }));
		routes["/time"] = r => (200, "text/plain", Text(""));
	}

	// IC unknown code, CUA already used, CEA past its last day, CUBU a second code of a kind for one user, NEU unknown user.
	static (int, string, byte[]) CheckCoupon(HttpListenerRequest request)
	{
		Load();
		Dictionary<string, string> f = Fields(request);
		string user = f["userId"], code = f["code"];
		string[] c = Rows("coupon").FirstOrDefault(r => r[1] == code);
		string fail = !users.Contains(user) ? "NEU" : c == null ? "IC" : usedBy.ContainsKey(code) ? "CUA" : DateTime.Today > DateTime.Parse(c[3]) ? "CEA"
			: usedBy.Any(u => u.Value == user && Rows("coupon").First(r => r[1] == u.Key)[2] == c[2]) ? "CUBU" : null;
		if (fail != null) return Json(new { result = fail, desc = "coupon " + fail });
		Remember("used", code, user);
		return Json(new { result = "S", data = Rewards(c[4]) });
	}

	static IEnumerable<string[]> Rows(string kind) { return table.Where(r => r[0] == kind); }

	static object Rewards(string list)
	{
		return list.Split(';').Select(x => x.Split(':', 3)).Select(x => new { compIdx = int.Parse(x[0]), compCnt = int.Parse(x[1]), compDesc = x[2] }).ToArray();
	}

	static (int, string, byte[]) Json(object o) { return (200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(o)); }

	static void Load()
	{
		if (stateFile != null) return;
		string prefs = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(Path.GetTempPath(), "chunghak-playerprefs.json");
		stateFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(prefs)), "server.txt");
		if (File.Exists(stateFile)) foreach (string line in File.ReadAllLines(stateFile)) Apply(line.Split(' '));
	}

	static void Remember(params string[] fact)
	{
		Load();
		Apply(fact);
		File.AppendAllLines(stateFile, new[] { string.Join(" ", fact) });
	}

	static void Apply(string[] fact)
	{
		if (fact[0] == "user") users.Add(fact[1]);
		else usedBy[fact[1]] = fact[2];
	}
}
