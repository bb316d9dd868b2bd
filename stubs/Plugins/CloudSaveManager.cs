// Stand-in for the sign-in and cloud-save plug-in (Google Play saved games): sign-in always succeeds; the save is a local file (env CLOUDSAVE_FILE).
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class CloudSaveManager : MonoBehaviour
{
	public static event Action<bool> ActionLogin;
	public static event Action<string, string, long> ActionGameLoadSuccess;	// data, description (the save time), last-modified timestamp
	public static event Action ActionGameLoadFail;
	public static event Action ActionGameLoadEmpty;

	public static CloudSaveManager Instance => PluginObject.Get<CloudSaveManager>();

	static string SavePath => Environment.GetEnvironmentVariable("CLOUDSAVE_FILE") ?? Path.Combine(Path.GetTempPath(), "chunghak-cloudsave.json");

	bool login;

	public bool IsLogin() => login;

	public void Login()
	{
		login = true;
		Debug.Log("[CloudSave] signed in");
		ActionLogin?.Invoke(true);
	}

	public void Logout() => login = false;

	public void Save(string data)
	{
		File.WriteAllText(SavePath, JsonSerializer.Serialize(new { time = DateTimeOffset.Now.ToUnixTimeMilliseconds(), data }));
		Debug.Log("[CloudSave] saved");
	}

	public void Load()
	{
		if (!File.Exists(SavePath)) { ActionGameLoadEmpty?.Invoke(); return; }
		string data; long time;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(SavePath)))
			{
				time = doc.RootElement.GetProperty("time").GetInt64();
				data = doc.RootElement.GetProperty("data").GetString();
			}
		}
		catch (Exception e)
		{
			Debug.Log("[CloudSave] load failed: " + e.Message);
			ActionGameLoadFail?.Invoke();
			return;
		}
		ActionGameLoadSuccess?.Invoke(data, DateTimeOffset.FromUnixTimeMilliseconds(time).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss"), time);
	}
}
