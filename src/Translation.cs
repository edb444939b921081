/*
 * Chooses the display language once and passes it to Localization, and offers static key lookups
 * with placeholder filling. The supported list must be set on the shared Instance before init,
 * which reads it directly. init keeps a supported device language, else maps it through the
 * synonyms, else uses defaultLanguage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Translation {

	private List<string> _supported_languages;
	private Dictionary<string,string> _language_synonyms;
	private string _lang;
	private bool _init_done;
	private static Translation instance;

	public string defaultLanguage = "en";

	public Translation ()
	{

	}

	public void setSupportedLanguages( List<string> supported_languages )
	{
		_supported_languages = supported_languages;
	}

	public void setLanguageSynonims( Dictionary<string,string> language_synonyms )
	{
		_language_synonyms = language_synonyms;
	}

	public string language
	{
		get
		{
			return _lang;
		}
	}

	public void init()
	{
		// Only the first call does anything; both tables are then released, so calling the setters
		// afterwards has no effect.
		if( ! _init_done )
		{
			_init_done = true;

			string deviceLang = getDeviceLanguague();
			
			if( ! _supported_languages.Contains( deviceLang ) )
			{
				if( _language_synonyms != null && _language_synonyms.ContainsKey( deviceLang ) )
				{
					deviceLang = _language_synonyms[deviceLang];
				}
				else
				{
					deviceLang = defaultLanguage;
				}
			}

			_lang = deviceLang;
			
			_language_synonyms = null;
			_supported_languages = null;

			Localization.language = _lang;
		}
	}
	
	public static string _( string key )
	{
		return Localization.Get( key );
	}
	
	/// <summary>
	/// Each {Key} in the translated text is replaced, so "Level {n}" with n=5 becomes "Level 5".
	/// </summary>
	public static string _( string key, Dictionary<string, string> values )
	{
		string val = _( key );
		
		foreach( var pair in values )
			val = val.Replace("{" + pair.Key + "}", pair.Value);
		
		return val;
	}

	private string getDeviceLanguague()
	{
		return PreciseLocale.GetLanguage();
	}

	public static Translation Instance
	{
		get
		{
			if (instance == null) {
				instance = new Translation ();
			}
			
			return instance;
		}
	}
}
