/*
 * Holds the key-to-text table for the current global language, loaded from one XML file per
 * language. Setting GlobalLanguage reloads the table before raising OnGlobalLanguageChange. As a
 * result, TransLanguage components that refresh in response read the new texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using BC21Lib;

public class TransLanguageManager : Singleton<TransLanguageManager>
{
	private const string commonDataPath = "xml/data/language/";

	/// <summary>
	/// The order must match TransLanguage.LanguageType, because Init casts one enum to the other.
	/// JPN (1) maps to lang_jpn, giving the path "xml/data/language/lang_jpn".
	/// </summary>
	public enum languageDataFile
	{
		lang_kor,
		lang_jpn,
		lang_tha,
		lang_chn,
		lang_eng
		
	}

	[SerializeField] TransLanguage.LanguageType _GlobalLanguage;
	public Dictionary<string,TransLanguage.TranslateData> textDataTable;

	public event UnityAction<TransLanguage.LanguageType> OnGlobalLanguageChange;
	
	void Awake()
	{
		Init(_GlobalLanguage);
	}
	
	void Init(TransLanguage.LanguageType language)
	{
		if (textDataTable == null)
		{
			textDataTable = new Dictionary<string, TransLanguage.TranslateData>();
		}
		else
		{
			// The table is cleared rather than replaced, so holders of the dictionary reference
			// see the new language.
			textDataTable.Clear();
		}

		languageDataFile langData = (languageDataFile)language;
		var values = XmlParser.Read<TransLanguage.TranslateData>(commonDataPath + langData.ToString(),false,false);
		for (int i = 0; i < values.Count; i++)
		{
			// Dictionary.Add throws if a key appears twice in the file.
			textDataTable.Add(values[i].key, values[i]); 
		}
	}
	public TransLanguage.LanguageType GlobalLanguage
	{
		get
		{
			return _GlobalLanguage;
		}

		set
		{
			_GlobalLanguage = value;
			Init(_GlobalLanguage);
			// Broadcast message
			if (OnGlobalLanguageChange != null)
			{
				OnGlobalLanguageChange (_GlobalLanguage);
			}
		}
	}
}
