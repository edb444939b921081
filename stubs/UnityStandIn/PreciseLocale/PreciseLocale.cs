// Stand-in for the Precise Locale plugin (global namespace): the device's language and region
// from CultureInfo.CurrentCulture, falling back to "en", "US" and "en_US".
using System;
using System.Globalization;

public static class PreciseLocale {
	/// <summary>Two-letter language code, e.g. "en".</summary>
	public static string GetLanguage() {
		return Language() ?? "en";
	}

	/// <summary>Two-letter country code, e.g. "US".</summary>
	public static string GetRegion() {
		return Region() ?? "US";
	}

	/// <summary>Language and country, e.g. "en_US".</summary>
	public static string GetLanguageID() {
		string language = Language();
		string region = Region();
		return language != null && region != null ? language + "_" + region : "en_US";
	}

	static string Language() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		string language = culture.TwoLetterISOLanguageName;
		return culture.Name.Length > 0 && language.Length == 2 ? language : null;
	}

	static string Region() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		if (culture.IsNeutralCulture || culture.Name.Length == 0) {
			return null;
		}
		try {
			string region = new RegionInfo(culture.Name).TwoLetterISORegionName;
			return region.Length == 2 && char.IsLetter(region[0]) && char.IsLetter(region[1]) ? region : null;
		} catch (ArgumentException) {
			return null;
		}
	}
}
