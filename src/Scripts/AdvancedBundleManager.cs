using UnityEngine;
using UnityEngine.Events;

// The asset-bundle downloader (declared here; its behaviour comes with the resource-download issue).
public class AdvancedBundleManager : Singleton<AdvancedBundleManager>
{
	public enum ProcessState { None, InitComplete }

	public ProcessState nowState;
	public int bundleIdx;
	public int buildStatesCount;

	public UnityAction OnCompleteLoad;
	public UnityAction<string> OnBundleLoadFailed;
	public UnityAction<string> OnInitFailed;
	public UnityAction<float> OnDLProgress;

	public void InitData(UnityAction onDone)
	{
	}

	public bool isAllBundleLoaded()
	{
		return false;
	}

	public bool CacheCheck()
	{
		return false;
	}

	public void LoadAllBundles()
	{
	}

	public AssetBundle getAssetBundle(string name)
	{
		return null;
	}
}
