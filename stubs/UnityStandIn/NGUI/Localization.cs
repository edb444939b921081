// Stand-in for NGUI's Localization: no localization data exists (the keys are the game's English
// texts), so Get returns the key itself; `language` keeps the language the game selects.
public static class Localization {
	static string _language = "English";

	public static string language {
		get { return _language; }
		set { _language = value; }
	}

	public static string Get(string key, bool warnIfMissing = true) {
		return key;
	}
}
