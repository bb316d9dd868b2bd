// Stand-in for the game's asset-bundle server (the bundle list and zip bundles of 4x4 PNGs, from bundles.txt) and the
// publisher's house-ad server (ad lists from ads.txt, each ad image an 8x8 PNG).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;

public static partial class GameServer
{
	const string bundlePath = "/bundle/1.0.0/";

	static partial void AdRoutes()
	{
		string[][] bundles = Table("bundles.txt");
		routes[bundlePath + "list"] = r => Json(new { bundles = bundles.Select(b => new { name = b[0], version = int.Parse(b[1]) }) });
		foreach (string[] b in bundles)
		{
			byte[] zip = Zip(b[2].Split(' ', StringSplitOptions.RemoveEmptyEntries));
			routes[bundlePath + b[0]] = r => (200, "application/zip", zip);
		}

		string[][] ads = Table("ads.txt");
		routes["/adnetwork/init/excuteGetADList.ctv"] = AdList(ads);
		byte[] png = Png.Encode(Enumerable.Repeat(new Color(0.9f, 0.6f, 0.7f), 64).ToArray(), 8, 8);
		foreach (string image in ads.SelectMany(a => new[] { a[4], a[5] }).Where(i => i != ""))
			routes["/adnetwork/img/" + image] = r => (200, "image/png", png);
	}

	static string[][] Table(string file)
	{
		return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Server", file)).Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split('|')).ToArray();
	}

	// The ads of the requested type and codes ("c1,c2," for the app lists); front and mid give their image as a list,
	// the alert as a string, the app lists an icon and an end-list graphic.
	static Route AdList(string[][] ads)
	{
		return request =>
		{
			var f = Fields(request);
			string img = "http://" + request.Url.Host + "/adnetwork/img/";
			string[] codes = f["code"].Split(',');
			return Json(new
			{
				data = ads.Where(a => a[0] == f["type"] && codes.Contains(a[1])).Select(a => new
				{
					code = a[1], package = a[2], urlSchemes = a[3],
					img = a[0] == "AlertCPM" ? (object)(img + a[4]) : new[] { a[4], a[5] }.Where(i => i != "").Select(i => new { Path = img + i }),
					url = a[6], name = a[7], content = a[8]
				})
			});
		};
	}

	static byte[] Zip(string[] names)
	{
		byte[] art = Png.Encode(new Color[16], 4, 4);
		var bytes = new MemoryStream();
		using (var zip = new ZipArchive(bytes, ZipArchiveMode.Create))
			foreach (string name in names)
				using (Stream s = zip.CreateEntry(name + ".png").Open())
					s.Write(art);
		return bytes.ToArray();
	}
}
