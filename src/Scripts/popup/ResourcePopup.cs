/*
 * Each frame, shows bundle loading progress as bundleIdx out of buildStatesCount. Ends itself when
 * AdvancedBundleManager raises OnCompleteLoad, which it only listens for while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using SimpleJSON;

public class ResourcePopup : mLayer
{
	public Text progressText;

	void OnEnable()
	{
		Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad += EndLayer;
	}

	void OnDisable()
	{
		Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad -= EndLayer;
	}

	void Update()
	{
		progressText.text = string.Format("로드 중 ({0} / {1})", Singleton<AdvancedBundleManager>.Instance.bundleIdx, Singleton<AdvancedBundleManager>.Instance.buildStatesCount);
	}
}
