/*
 * Shows localized text on a UI Text component. The text comes from a key looked up in
 * TransLanguageManager's table, and the font comes from a per-language slot. The component follows
 * global language changes while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransLanguage : MonoBehaviour 
{
	public enum LanguageType
	{
		KOR = 0,
		JPN,
		THA,
		CHN,
		ENG
	}
	public class TranslateData
	{
		public string key = string.Empty;
		public string text = string.Empty;
	}

	/// <summary>
	/// Must equal the number of LanguageType values, because font is indexed by the enum's integer
	/// value.
	/// </summary>
	const int languageCount = 5;
	[HideInInspector]
	public LanguageType Language;

	UnityEngine.UI.Text textLabel;
	[HideInInspector]
	public Font[] font = new Font[ languageCount ];

	
	public string TextKey = string.Empty;
	void Awake()
	{
		textLabel = GetComponent<UnityEngine.UI.Text>();
	}

	void OnEnable() 
	{
		TransLanguageManager.Instance.OnGlobalLanguageChange += setLanguage;
		// The label is refreshed only when its language differs from the global one. Otherwise the
		// text already set is kept.
		if (Language != TransLanguageManager.Instance.GlobalLanguage)
		{
			setLanguage (TransLanguageManager.Instance.GlobalLanguage);
		}
	}

	void OnDisable()
	{
		if(TransLanguageManager.Instance != null)
		{
			TransLanguageManager.Instance.OnGlobalLanguageChange -= setLanguage;
		}
	}

	public void setLanguage(LanguageType langType)
	{
		Language = langType;

		textLabel.font = font[ (int)Language ]; 

		setText(TextKey);
	}
	public void setText(string textKey)
	{
		TextKey = textKey;

		// The lookup uses the dictionary indexer, so a key missing from the loaded table throws
		// KeyNotFoundException.
		string str = TransLanguageManager.Instance.textDataTable[TextKey].text ;
		
		textLabel.text = str;
	}
}
