/*
 * Where the game finds its server, and the game's own store package. The server's address comes
 * from the GAME_API_URL setting (no trailing slash).
 */
using System;

public static class GameConfig
{
	public const string DefaultApiUrl = "http://127.0.0.1:5080";

	public static string ApiUrl
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("GAME_API_URL");
			return string.IsNullOrEmpty(url) ? DefaultApiUrl : url.TrimEnd('/');
		}
	}

	public static readonly ApplicationPackage PackageId = new ApplicationPackage { androidPackage = "YOUR_ANDROID_PACKAGE_ID" };
}
