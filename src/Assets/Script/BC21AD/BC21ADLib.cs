using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

#if UNITY_EDITOR || UNITY_IPHONE
#elif UNITY_ANDROID
#endif

public class BC21ADLib : MonoBehaviour {
	const string url = "http://uniad.adnetwork.example/adnetwork/init/excuteGetADList.ctv";
	const int addListCnt = 12;
	
	public enum Domain	{ _21G, _7DAY, _0BACK, _1SEC }
	public enum Orientation { portrait, landscape }
	public enum ADType { front, mid, alert, icon, ingame, end }
	enum STType { C, L, AL, M, A, O }
	enum CPMType { CPM, LiveCPM, AlertCPM, AppsCPM }
	public enum AniType { position, scale, none }
	
	public delegate void Del();
	
	[System.Serializable]
	class ADInfo {
		public int idx;
		public ADType type;
		public string code;
		public string pkgName;
		public string urlSchemes;
		public string imageURL;
		public string link;
		public string name;
		public string content;
		public string graphicImageURL;
		public ADInfo() {}
		public ADInfo(int idx, ADType type, string code, string pkgName, string urlSchemes, string imageURL, string link, string name = null, string content = null, string graphicImageURL = null) {
			this.idx = idx;
			this.type = type;
			this.code = code;
			this.pkgName = pkgName;
			this.urlSchemes = urlSchemes;
			this.imageURL = imageURL;
			this.link = link;
			this.name = name;
			if(content != null) this.content = content.Replace(@"\r\n", "\n");
			this.graphicImageURL = graphicImageURL;
		}
	}
	
	static BC21ADLib instance	{ get; set; }
	string cachePath {
		get {
			return Application.temporaryCachePath + "/";
		}
	}
	string domainResPath {
		get {
			return "BC21ADLib/" + domain;
		}
	}
	
	ADType adType;
	ADInfo adInfoFrtMd;
	ADInfo adInfoAlert;
	ADInfo[] adInfo;
	AniType aniType = AniType.none;
	Vector2 ingameADPos;
	bool isLodingList;
	bool isClosedADFront;
	
	public static Domain domain;
	public static Orientation orientation;
	public static ADType AdType	{ get { return instance.adType; } }
	public static bool IsClosedADFront	{ get { return instance.isClosedADFront; } }
	public static bool IsActiveADMid	{ get { return instance.mid.activeSelf; } }
	[System.Obsolete("Use 'PelraRaPlugin.Instance.getAdFree()' instead")]
	public static bool IsADFree	{ get { return bool.Parse(PlayerPrefs.GetString("ADFree", bool.FalseString)); } }

	public CanvasScaler cs;
	public GameObject front, mid, alert, alert1sec;
	public GameObject[] icon, end, end1sec;
	public Image[] midImage;
	public Image[] alertImage;
	public Image[] iconImage;
	public Image[] endPortImage, endLandImage;
	public Text[] textAlert, textAlert1sec;
	public RawImage[] endGraphicImage;
	public GameObject iconADPrefab, end1secADPrefab;
	public Transform iconParent;
	public Transform[] endParent, endParent1sec;
	public static CanvasScaler Cs {
		get { return instance.cs; }
		set { instance.cs = value; }
	}

	bool[] useBanner = new bool[2];
	void Awake () {
		instance = this;
		DontDestroyOnLoad(transform.parent);
	}
	
	public static void Init(Domain domain, Orientation orientation, Vector2 screenResolution, bool useBannerMain = true, bool useBannerIngame = true) {
		if(!instance) return;
		BC21ADLib.domain = domain;
		BC21ADLib.orientation = orientation;
		instance.cs.referenceResolution = screenResolution;
		instance.useBanner[0] = useBannerMain;
		instance.useBanner[1] = useBannerIngame;
	}
	
	public static void ReqADFront(Del closeDelegate, bool reqADEnd = true) {
		if(Singleton<PelraRaPlugin>.Instance.getAdFree()) return;
		if(!Singleton<PelraRaPlugin>.Instance.isUsePelraRa()) return;
		if(IsClosedADFront) return;
		instance.StartCoroutine(instance.RequestADInfo(ADType.front));
		instance.ADFrontDel = closeDelegate;
		if(reqADEnd) instance.StartCoroutine(instance.RequestADInfo(ADType.end));
	}
	
	public static void ReqADMid(AniType type = AniType.none) {
		if(Singleton<PelraRaPlugin>.Instance.getAdFree()) return;
		if(!Singleton<PelraRaPlugin>.Instance.isUsePelraRa()) return;
		instance.StartCoroutine(instance.RequestADInfo(ADType.mid));
		instance.aniType = type;
	}
	
	public static void ReqADIcon(bool serverRequest = true) {
		if(BC21ADLib.domain == Domain._1SEC) return;
		if(Singleton<PelraRaPlugin>.Instance.getAdFree()) return;
		if(!Singleton<PelraRaPlugin>.Instance.isUsePelraRa()) return;
		if(instance.adInfo == null) instance.StartCoroutine(instance.RequestADInfo(ADType.icon));
		instance.SetDomainUI(ADType.icon);
		instance.InitADList(instance.iconParent);
		instance.icon[0].SetActive(true);
		instance.iconImage[0].rectTransform.anchoredPosition = new Vector2(instance.iconImage[0].rectTransform.anchoredPosition.x, 
			BecomeSettings.Instance.BannerAdmobAPI ? Singleton<PelraRaPlugin>.Instance.dpToPixel(50): 0);
	}
	
	public static void ReqADIngameIcon(Vector2 pos) {
		if(Singleton<PelraRaPlugin>.Instance.getAdFree()) return;
		if(!Singleton<PelraRaPlugin>.Instance.isUsePelraRa()) return;
		instance.StartCoroutine(instance.RequestADInfo(ADType.ingame));
		instance.ingameADPos = pos;
	}
	
	public static void ReqADEnd() {
        if (Singleton<PelraRaPlugin>.Instance.getAdFree()) {
            instance.Quit();
        }
		if(!Singleton<PelraRaPlugin>.Instance.isUsePelraRa()) return;
		if(instance.end[(int)orientation].activeSelf || instance.end1sec[(int)orientation].activeSelf) {
			instance.CloseADEnd();
			return;
		}
		if(instance.adInfo == null) instance.StartCoroutine(instance.RequestADInfo(ADType.end));
		instance.SetDomainUI(ADType.end);
		if(domain != Domain._1SEC) instance.InitADList(instance.endParent[(int)orientation]);
		else instance.InitADList(instance.endParent1sec[(int)orientation]);
		if(domain != Domain._1SEC) instance.end[(int)orientation].SetActive(true);
		else instance.end1sec[(int)orientation].SetActive(true);
		instance.NGUIUICameraInput(false);
		Singleton<PelraRaPlugin>.Instance.hideBanner();
	}

    public static void HideADIcon() {
        instance.icon[0].SetActive(false);
		instance.icon[1].SetActive(false);
    }
	[System.Obsolete("Use 'PelraRaPlugin.Instance.setAdFree()' instead")]
	public static void SetADFree() {
		PlayerPrefs.SetString("ADFree", bool.TrueString);
		HideADIcon();
		Singleton<PelraRaPlugin>.Instance.hideBanner();
	}
	
	IEnumerator RequestADInfo(ADType type) {
		if(!Singleton<PelraRaPlugin>.Instance.isInitSuccess) yield break;
		adType = type;
		yield return StartCoroutine(GetADInfo(type));
		StartCoroutine(UpdateUI(type));
	}
	
	IEnumerator CachingImg(string url, RawImage ri) {
		yield return null;
		var s = url.Split('/');
		var fileName = s[s.Length - 1];
		if(System.IO.File.Exists(cachePath + fileName)) {
			ri.texture = GetTexture(fileName);
		} else {
			var www = new WWW(url);
		    yield return www;
			if(www.responseHeaders.ContainsKey("STATUS") && www.responseHeaders["STATUS"].Contains("200") == false) print("STATUS=" + www.responseHeaders["STATUS"]);
		    if (www.error == null && www.texture != null && www.responseHeaders.Count > 0 && www.responseHeaders["STATUS"].Contains("200")) {
				ri.texture = www.texture;
				SaveFile(www.texture, fileName);
		    }
			www.Dispose();
		}
	}
	
	IEnumerator GetADInfo(ADType type) {
		JSONObject json = null;
		string code = null;
		switch(type) {
			case ADType.front:
				adInfoFrtMd = null;
				json = new JSONObject(Singleton<PelraRaPlugin>.Instance.getCPMData());
				if(json == null || json.list == null) {
					ReqADAlert();
					if(useBanner[0]) Singleton<PelraRaPlugin>.Instance.showBannerMain(true, false);
					yield break;
				}
				code = GetADCode(type, json);
				break;
			case ADType.mid:
				adInfoFrtMd = null;
				json = new JSONObject(Singleton<PelraRaPlugin>.Instance.getLiveCPMData());
				if(json == null || json.list == null) yield break;
				code = GetADCode(type, json);
				break;
			case ADType.alert:
				json = new JSONObject(Singleton<PelraRaPlugin>.Instance.getAlertData());
				if(json == null || json.list == null) yield break;
				code = GetADCode(type, json);
				break;	
			case ADType.ingame:
				json = new JSONObject(Singleton<PelraRaPlugin>.Instance.getAppsData());
				if(json == null || json.list == null) yield break;
				code = json[Random.Range(0, json.Count)].str;
				break;
			case ADType.icon:
			case ADType.end:
				json = new JSONObject(Singleton<PelraRaPlugin>.Instance.getAppsData());
				if(json == null || json.list == null) yield break;
				code = CreateCodeArray(json);
				break;
		}
		WWWForm form = new WWWForm();
		form.AddField("code", code);
		form.AddField("appCode", Singleton<PelraRaPlugin>.Instance.getAppCode());
		if(type == ADType.alert && domain == Domain._1SEC) form.AddField("type", "AlertGraphicCPM");
		else form.AddField("type", type >= ADType.icon ? CPMType.AppsCPM.ToString() : ((CPMType)type).ToString());
		WWW www = new WWW(url, form);
		yield return www;
		if(www.error != null) {
			Debug.LogError(www.error);
			www.Dispose();
			yield break;
		}
		json = new JSONObject(www.text);
		www.Dispose();
		switch(type) {
			case ADType.front:
			case ADType.mid:
				var _json = json["data"][0];
				adInfoFrtMd = new ADInfo(0, type, _json["code"].str, _json["package"].str, _json["urlSchemes"].str, _json["img"][_json["img"].Count == 1 ? 0 : (int)orientation]["Path"].str, 
					_json["url"].str);
				break;
			case ADType.alert:
				_json = json["data"][0];
				adInfoAlert = new ADInfo(0, type, _json["code"].str, _json["package"].str, _json["urlSchemes"].str, _json["img"].str, 
					_json["url"].str, _json["name"].str, _json["content"].str);
				break;
			case ADType.icon:
			case ADType.ingame:
			case ADType.end:
				adInfo = new ADInfo[json["data"].Count];
				for(int i = 0; i < json["data"].Count; i++) {
					var item = json["data"][i];
					adInfo[i] = new ADInfo(i, type, item["code"].str, item["package"].str, item["urlSchemes"].str, item["img"][0]["Path"].str,
						item["url"].str, item["name"].str, item["content"].str, item["img"][1]["Path"].str);
				}
				break;
		}
	}
	
	string GetADCode(ADType type, JSONObject json) {
		var serverADCode = PlayerPrefs.GetString(type.ToString(), string.Empty);
		var clientADCode = serverADCode.Split(new char[] { '_' });
		var adCodeList = json.list.ConvertAll<string>((JSONObject obj) => { return obj.str; });
		var firstADCode = adCodeList[0];
		for(int i = 0; i < clientADCode.Length; i++) adCodeList.Remove(clientADCode[i]);
		if(adCodeList.Count <= 0) {
			serverADCode = firstADCode;
		} else {
			firstADCode = adCodeList[0];
			serverADCode = serverADCode + "_" + firstADCode;
		}
		PlayerPrefs.SetString(type.ToString(), serverADCode);
		return firstADCode;
	}
	
	string CreateCodeArray(JSONObject json) {
		string str = null;
		foreach(var item in json.list) str += item.str + ",";
		print(str);
		return str;
	}
	
	IEnumerator UpdateUI(ADType type) {
		SetDomainUI(type);
		switch(type) {
			case ADType.front:
				if(adInfoFrtMd == null) yield break;
				yield return StartCoroutine(CachingImg(adInfoFrtMd.imageURL, front.transform.GetChild(0).GetComponent<RawImage>()));
				front.SetActive(true);
				front.transform.GetChild(0).GetComponent<RawImage>().color = Color.white;
				Singleton<PelraRaPlugin>.Instance.hideBanner();
				NGUIUICameraInput(false);
				break;			
			case ADType.mid:
				if(adInfoFrtMd == null) yield break;
				yield return StartCoroutine(CachingImg(adInfoFrtMd.imageURL, mid.transform.GetChild(0).GetComponent<RawImage>()));
				mid.SetActive(true);
				if(aniType != AniType.none) {
					mid.transform.GetChild(0).GetComponent<Animator>().Play("midAnimationStart_" + aniType);
					aniType = AniType.none;
				}
				Singleton<PelraRaPlugin>.Instance.hideBanner();
				NGUIUICameraInput(false);
				break;
			case ADType.alert:
				if(adInfoAlert == null) yield break;
				if(domain != Domain._1SEC) {
					yield return StartCoroutine(CachingImg(adInfoAlert.imageURL, alert.transform.GetChild(1).GetChild(0).GetComponent<RawImage>()));
					alert.SetActive(true);
					textAlert[0].text = adInfoAlert.name;
					textAlert[1].text = adInfoAlert.content;
				} else {
					yield return StartCoroutine(CachingImg(adInfoAlert.imageURL, alert1sec.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<RawImage>()));
					alert1sec.SetActive(true);
					textAlert1sec[0].text = adInfoAlert.name;
					textAlert1sec[1].text = adInfoAlert.content;
				}
				NGUIUICameraInput(false);
				break;
			case ADType.icon:
				InitADList(iconParent);
				UpdateUIEnd();
				break;
			case ADType.ingame:
				if(adInfo == null || adInfo.Length == 0) yield break;
				yield return StartCoroutine(CachingImg(adInfo[0].imageURL, icon[1].transform.GetChild(0).GetComponent<RawImage>()));
				icon[1].SetActive(true);
				icon[1].transform.GetChild(0).localPosition = ingameADPos;
				break;
			case ADType.end:
				UpdateUIEnd();
				break;
		}
	}
	
	void UpdateUIEnd() {
		if(adInfo == null || adInfo.Length == 0) return;
		if(domain != Domain._1SEC) {
			StartCoroutine(CachingImg(adInfo[0].graphicImageURL, endGraphicImage[(int)orientation]));
			endGraphicImage[(int)orientation].GetComponent<Button>().onClick.RemoveAllListeners();
			endGraphicImage[(int)orientation].GetComponent<Button>().onClick.AddListener(() => { OpenURL(0); });
			InitADList(endParent[(int)orientation]);
		} else {
			InitADList(endParent1sec[(int)orientation]);
		}
	}
	
	void SetDomainUI(ADType type) {
		switch(type) {
			case ADType.mid:
				midImage[0].sprite = Resources.Load<Sprite>(domainResPath + "/btn_ad_popup_x");
				break;
			case ADType.alert:
				if(domain != Domain._1SEC) {
					alertImage[0].sprite = Resources.Load<Sprite>(domainResPath + "/alert_box");
					alertImage[1].sprite = Resources.Load<Sprite>(domainResPath + "/btn_endpopup_cancel");
					alertImage[2].sprite = Resources.Load<Sprite>(domainResPath + "/btn_popup_ok");
				}
				break;
			case ADType.icon:
				iconImage[0].sprite = Resources.Load<Sprite>(domainResPath + "/main_box");
				if(domain != Domain._0BACK) {
					iconImage[1].gameObject.SetActive(true);
					iconImage[1].sprite = Resources.Load<Sprite>(domainResPath + "/main_box2");
				} else iconImage[1].gameObject.SetActive(false);
				break;
			case ADType.end:
				if(domain != Domain._1SEC) {
					if(orientation == Orientation.portrait) {
						endPortImage[0].sprite = Resources.Load<Sprite>(domainResPath + "/endpopup_box");
						endPortImage[1].sprite = Resources.Load<Sprite>(domainResPath + "/btn_endpopup_cancel");
						endPortImage[2].sprite = Resources.Load<Sprite>(domainResPath + "/btn_endpopup_end");
					} else {
						endLandImage[0].sprite = Resources.Load<Sprite>(domainResPath + "/endpopup_box_width");
						endLandImage[1].sprite = Resources.Load<Sprite>(domainResPath + "/btn_endpopup_cancel");
						endLandImage[2].sprite = Resources.Load<Sprite>(domainResPath + "/btn_endpopup_end");
					}
				}
				break;
		}
	}
	
	void InitADList(Transform parent) {
		parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		if(parent.childCount != 0) return;
		DestroyChildren(parent);
		StartCoroutine(UpdateIconADList(parent));
	}
	
	void DestroyChildren(Transform parent) {
		while(parent.childCount != 0) {
			var child = parent.GetChild(0);
			child.SetParent(null);
			Destroy(child.gameObject);
		}
	}
	
	IEnumerator UpdateIconADList(Transform parent) {
		var startIdx = parent.childCount;
		if(adInfo == null || startIdx >= adInfo.Length) yield break; 
		isLodingList = true;
		for(int i = startIdx; (i == startIdx || i % addListCnt != 0) && i < adInfo.Length; i++) {
			var item = adInfo[i];
			GameObject go = domain != Domain._1SEC ? Instantiate(iconADPrefab) : Instantiate(end1secADPrefab);
			go.name = item.idx.ToString();
			if(domain != Domain._1SEC) {
				StartCoroutine(CachingImg(item.imageURL, go.transform.GetChild(0).GetComponent<RawImage>()));
			} else {
				StartCoroutine(CachingImg(item.graphicImageURL, go.transform.GetChild(0).GetComponent<RawImage>()));
			}
			go.transform.GetChild(1).GetComponent<Text>().text = item.name;
			if(domain == Domain._1SEC) go.transform.GetChild(2).GetComponent<Text>().text = item.content;
			go.GetComponent<Button>().onClick.RemoveAllListeners();
			AddListener(go.GetComponent<Button>(), item.idx);
			go.transform.SetParent(parent);
			go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			go.GetComponent<RectTransform>().localScale = Vector3.one;
			yield return null;
		}
		isLodingList = false;
	}

	void AddListener(Button b, int i) {
		b.onClick.AddListener(() => { OpenURL(i); });
	}
	
	public void UpdateIconADList(Vector2 v2) {
		if(isLodingList || adInfo == null || adInfo.Length == 0) return;
		switch(adInfo[0].type) {
			case ADType.icon:
				if(v2.x >= 1) StartCoroutine(UpdateIconADList(iconParent));
				break;
			case ADType.end:
				if(v2.y <= 0) {
					if(domain != Domain._1SEC) StartCoroutine(UpdateIconADList(endParent[(int)orientation]));
					else StartCoroutine(UpdateIconADList(endParent1sec[(int)orientation]));
				}
				break;
		}
	}
	
	Texture2D GetTexture(string fileName) {
	    Texture2D tex2D = new Texture2D(2, 2, TextureFormat.ARGB32, false);
	    tex2D.LoadImage(System.IO.File.ReadAllBytes(Application.temporaryCachePath + "/" + fileName));
		return tex2D;
	}
	
	void SaveFile(Texture2D tex, string fileName) {
	    Texture2D texClone = new Texture2D(tex.width, tex.height, TextureFormat.ARGB32, false);
		texClone.SetPixels(0, 0, tex.width, tex.height, tex.GetPixels());
		texClone.Apply();
		byte[] bytes = texClone.EncodeToPNG ();
		Destroy(texClone);
		System.IO.File.WriteAllBytes(cachePath + fileName, bytes);
	}
	
	public void OpenURLFrtMd() {
		Application.OpenURL(adInfoFrtMd.link);
		Singleton<PelraRaPlugin>.Instance.appInstallReady(adInfoFrtMd.code, adInfoFrtMd.pkgName, ((STType)adInfoFrtMd.type).ToString());
	}
	
	public void OpenURLAlert() {
		Application.OpenURL(adInfoAlert.link);
		Singleton<PelraRaPlugin>.Instance.appInstallReady(adInfoAlert.code, adInfoAlert.pkgName, ((STType)adInfoAlert.type).ToString());
	}
	
	public void OpenURL(int idx = 0) {
		Application.OpenURL(adInfo[idx].link);
		Singleton<PelraRaPlugin>.Instance.appInstallReady(adInfo[idx].code, adInfo[idx].pkgName, ((STType)adInfo[idx].type).ToString());
	}
	
	public void NGUIUICameraInput(bool on) {
		StartCoroutine(_NGUIUICameraInput(on));
	}
	IEnumerator _NGUIUICameraInput(bool on) {
		yield return null;
	}
	
	public void CloseADFront() {
		StartCoroutine(_CloseADFront());
	}
	IEnumerator _CloseADFront() {
		yield return new WaitForSeconds(Singleton<PelraRaPlugin>.Instance.getCPMTimer());
		if(front.activeSelf == false) yield break;
		front.SetActive(false);
		NGUIUICameraInput(true);
		ReqADAlert();
		ADFrontCloseDel();
	}
	
	public void CloseADMid() {
		StartCoroutine(_CloseADMid());
	}
	IEnumerator _CloseADMid() {
		yield return new WaitForSeconds(Singleton<PelraRaPlugin>.Instance.getLiveCPMTimer());
		if(mid.activeSelf == false) yield break;
		mid.SetActive(false);
		NGUIUICameraInput(true);
		if(useBanner[1]) Singleton<PelraRaPlugin>.Instance.showBannerInGame(true, false);
	}
	
	void CloseADEnd() {
		if(domain != Domain._1SEC) {
			end[(int)orientation].SetActive(false);
			NGUIUICameraInput(true);
			PelraRaPluginShowBannerMain();
		} else {
			end1sec[(int)orientation].SetActive(false);
			NGUIUICameraInput(true);
			PelraRaPluginShowBannerMain();
		}
	}
	
	public void ReqADAlert() {
		StartCoroutine(_ReqADAlert());
	}
	IEnumerator _ReqADAlert() {
		isClosedADFront = true;
		yield return new WaitForSeconds(1.5f);
		StartCoroutine(RequestADInfo(ADType.alert));
	}
	
	Del ADFrontDel;
	public void ADFrontCloseDel() {
		if(ADFrontDel != null) ADFrontDel();
	}
	
	public void PelraRaPluginShowBannerMain() {
		if(useBanner[0]) Singleton<PelraRaPlugin>.Instance.showBannerMain(IsClosedADFront, IsActiveADMid);
	}
	
	public void Quit() {
		Application.Quit();
	}
}
