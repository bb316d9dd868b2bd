/*
 * Downloads and loads the app's asset bundles in two steps. InitData fetches the bundle list for
 * the running app version as JSON and records how many bundles it names. LoadAllBundles then walks
 * that list in order, downloading a bundle only when no cache file exists for its name and
 * version, and loads every bundle from its cache file into a dictionary keyed by name. Both steps
 * run as coroutines and report only through the public callbacks, so CacheCheck and LoadAllBundles
 * need InitData to have finished first, since bundleList is null until then. A failed request ends
 * its step right after the failure callback.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.IO;

// The asset-bundle downloader: the bundle list of this app version from the bundle server, then each bundle
// downloaded once into the cache and loaded from there.
public class AdvancedBundleManager : Singleton<AdvancedBundleManager>
{
	const string url = "https://bundle.chunghak.example/bundle/";

	public enum ProcessState { None, InitComplete }

	public ProcessState nowState;
	public int bundleIdx;
	public int buildStatesCount;

	public UnityAction OnCompleteLoad;
	public UnityAction<string> OnBundleLoadFailed;
	public UnityAction<string> OnInitFailed;
	public UnityAction<float> OnDLProgress;

	List<JSONObject> bundleList;
	Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	string cachePath { get { return Application.temporaryCachePath + "/bundle/"; } }

	string CacheFile(JSONObject info)
	{
		// The version is part of the file name: a bundle named map at version 3 is cached as
		// map_3. A new version therefore misses the cache and is downloaded again, and the older
		// file stays on disk.
		return cachePath + info["name"].str + "_" + (int)info["version"].n;
	}

	public void InitData(UnityAction onDone)
	{
		StartCoroutine(InitRoutine(onDone));
	}

	IEnumerator InitRoutine(UnityAction onDone)
	{
		WWW www = new WWW(url + Application.version + "/list");
		yield return www;
		if(www.error != null)
		{
			if(OnInitFailed != null) OnInitFailed(www.error);
			www.Dispose();
			yield break;
		}
		bundleList = new JSONObject(www.text)["bundles"].list;
		www.Dispose();
		buildStatesCount = bundleList.Count;
		nowState = ProcessState.InitComplete;
		onDone();
	}

	public bool isAllBundleLoaded()
	{
		// Before InitData both counts are zero, so this is true then too. If the list names one
		// bundle twice, the dictionary keeps a single entry and this never becomes true.
		return bundles.Count == buildStatesCount;
	}

	public bool CacheCheck()
	{
		return bundleList.TrueForAll(info => File.Exists(CacheFile(info)));
	}

	public void LoadAllBundles()
	{
		StartCoroutine(LoadRoutine());
	}

	IEnumerator LoadRoutine()
	{
		Directory.CreateDirectory(cachePath);
		for(bundleIdx = 0; bundleIdx < buildStatesCount; bundleIdx++)
		{
			// Progress counts the bundles done before this one, so the third of five reports 0.4.
			// The final 1 is sent after the loop.
			if(OnDLProgress != null) OnDLProgress((float)bundleIdx / buildStatesCount);
			JSONObject info = bundleList[bundleIdx];
			string file = CacheFile(info);
			if(File.Exists(file))
			{
				// A cached bundle still takes a frame, so every bundle, cached or not, takes at
				// least one frame.
				yield return null;
			}
			else
			{
				WWW www = new WWW(url + Application.version + "/" + info["name"].str);
				yield return www;
				if(www.error != null)
				{
					// The routine stops here. Bundles loaded earlier stay in the dictionary, and
					// OnCompleteLoad is not called.
					if(OnBundleLoadFailed != null) OnBundleLoadFailed(www.error);
					www.Dispose();
					yield break;
				}
				File.WriteAllBytes(file, www.bytes);
				www.Dispose();
			}
			// The bundle is read back from the cache file even right after a download. A later
			// entry with the same name overwrites this one.
			bundles[info["name"].str] = AssetBundle.LoadFromMemory(File.ReadAllBytes(file));
			Debug.Log(string.Format("번들 로드 : {0} ({1} / {2})", info["name"].str, bundleIdx + 1, buildStatesCount));
		}
		if(OnDLProgress != null) OnDLProgress(1f);
		if(OnCompleteLoad != null) OnCompleteLoad();
	}

	public AssetBundle getAssetBundle(string name)
	{
		AssetBundle bundle;
		bundles.TryGetValue(name, out bundle);
		return bundle;
	}
}
