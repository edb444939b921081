/*
 * Signs a player in and sends later requests to the game server through one shared instance.
 * authenticate first resolves a country: a cached value, else an IP lookup, else the device
 * region. It fills in missing language and country on the social login entries and posts them with
 * any stored login token. A good reply sets the session token, stores any new login token, records
 * the server clock offset and loads promo and player data. apiAuthRequest then wraps each payload
 * with the session token and player id, and apiRequest posts it as JSON, optionally retrying on
 * network failure.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class Api
{
	const string STORAGE_AUTH_TOKEN = "auth.token";
	const string CountryKey = "country";

	private delegate void CallbackString(string str);
	public delegate void CallbackApi(bool success, JSONType json);

	private string _token;
	private int _serverTimeDiff;

	static Api instance;

	Player _current_player = new Player();
	PromoGames _promo = new PromoGames();


	public Player currentPlayer {
		get {return _current_player;} 
		set {
			_current_player = value;
			_current_player.isMe = true;
			signalPlayerUpdated.Invoke(_current_player);
		}
	}

	public SignalPlayer signalPlayerUpdated = new SignalPlayer();

	// Событие которое происходит когда загрузились данные о игроке
	public SignalPlayer signalPlayerLoaded = new SignalPlayer();

	public PromoGames promoGames {get {return _promo;}}
	public bool isFirstLaunch {get {return _current_player.launch == 1;}}



	/// <summary>
	/// The login token is persisted, and the setter flushes at once so the value survives a
	/// restart.
	/// </summary>
	private string authToken
	{
		get{ return KeyValue.readString(STORAGE_AUTH_TOKEN, string.Empty);}
		set{ 
			KeyValue.writeString(STORAGE_AUTH_TOKEN, value);
			KeyValue.flush();
		}
	}

	private string getCountrySync()
	{
		return PreciseLocale.GetRegion().ToLower();
	}

	private IEnumerator getUserCountryRoutine(CallbackString callback)
	{
		Debug.Log("Detecting country by IP");

		string call_url = "http://ip-api.com/json";
		WWW request = new WWW(call_url);
		yield return request;

		string country = string.Empty;

		// check for errors
		if (request.error != null)
		{
			Debug.LogWarning ("Request error: "+request.error+" "+call_url);
		}
		else
		{
			UTF8Encoding encoding = new UTF8Encoding();
			string response_str = encoding.GetString(request.bytes);
			JSONObject response = new JSONObject(response_str);
			if (response != null && response.hasKey("countryCode"))
			{
				country = response.getString("countryCode").ToLower();
			}
		}

		// Only a country from the IP lookup is cached. The device-region fallback is returned but
		// not stored, so the lookup runs again next time.
		if (country != null && country.Length > 0)
		{
			Debug.Log("Detected country ="+country);
			KeyValue.writeString(CountryKey, country);
		}
		else
		{
			country = getCountrySync();
		}

		callback.Invoke(country);
	}


	private IEnumerator getUserCountry2Routine(CallbackString callback)
	{
		Debug.Log("Detecting country by IP2");

		string call_url = "https://ipinfo.io/json";
		WWW request = new WWW(call_url);
		yield return request;

		string country = string.Empty;

		// check for errors
		if (request.error != null)
		{
			Debug.LogWarning ("Request error: "+request.error+" "+call_url);
		}
		else
		{
			UTF8Encoding encoding = new UTF8Encoding();
			string response_str = encoding.GetString(request.bytes);
			JSONObject response = new JSONObject(response_str);

			if (response != null && response.hasKey("country"))
			{
				country = response.getString("country").ToLower();
			}
		}

		if (country != null && country.Length > 0)
		{
			Debug.Log("Detected country ="+country);
			KeyValue.writeString(CountryKey, country);
		}
		else
		{
			country = getCountrySync();
		}

		callback.Invoke(country);
	}


	/// <summary>
	/// A cached country calls back synchronously; otherwise the callback runs when the coroutine
	/// finishes.
	/// </summary>
	private void getUserCountry(CallbackString callback)
	{
		string country = KeyValue.readString(CountryKey, string.Empty);
		if (country != null && country.Length > 0)
		{
			callback(country);
		}
		else
		{
			EachSecond.startCoroutine(getUserCountryRoutine(callback));
		}
	}


	/// <summary>
	/// Changes the entries in place and returns the same list, and values that are already set are
	/// kept.
	/// </summary>
	private List<SocialAuthData> prepareAuthData(List<SocialAuthData> data, string country)
	{
		string lang = Translation.Instance.language;

		foreach (SocialAuthData o in data)
		{
			if (o.userLanguage == null)
			{
				o.userLanguage = lang;
			}

			if (o.userCountry == null)
			{
				o.userCountry = country;
			}
		}

		return data;
	}

	public string getSupportedLanguage()
	{
		return Translation.Instance.language;
	}

	private void readPromoInfo(JSONObject response)
	{
		if (response.hasKey("promo"))
		{
			_promo = JSONObject.read<PromoGames>(response.getObject("promo"));
		}
	}

	public Player readPlayerFromResponse(JSONObject response)
	{
		if (response.hasKey("player"))
		{
			JSONObject player_json = response.getObject("player");

			if (player_json != null)
			{
				Player player = JSONObject.read<Player>(player_json);
				// A player without a non-empty playerId counts as absent and yields null, which
				// updatePlayer ignores.
				if (player.playerId != null && player.playerId.Length > 0)
				{
					return player;
				}
			}
		}
		return null;
	}

	public void updatePlayer(Player player)
	{
		if (player != null)
		{
			// Shifts the server creation time into the local clock using the offset recorded at
			// sign-in.
			player.createdLocal = player.created + serverTimeDiff;

			if (_current_player.playerId == null || _current_player.playerId.Length == 0)
			{
				_current_player = player;
				signalPlayerLoaded.Invoke(player);
			}

			// Setting currentPlayer marks the player as the local one and fires
			// signalPlayerUpdated.
			currentPlayer = player;
			Statistics2.logLevelUp(currentPlayer.level);
		}
	}


	public void updatePlayerFromResponse(JSONObject response)
	{
		Player player = readPlayerFromResponse(response);
		updatePlayer(player);
	}

	private void initFromServerResponse(JSONObject response, CallbackSuccess callback)
	{
		JSONObject player_json = response.getObject("player");
		string token = response.getString("token");

		// Without a player object or a non-empty session token, the sign-in counts as failed and
		// no state changes.
		if (player_json == null || token == null || token.Length == 0)
		{
			callback(false);
			return;
		}

		_token = token;

		string a_token = response.getString("a_token");
		if (a_token != null && a_token.Length > 0)
		{
			authToken = a_token;
		}

		if (response.hasKey("serverTime"))
		{
			long serverTime = response.getLong("serverTime");
			if (serverTime > 0)
			{
				// serverTime is in milliseconds and is cut to whole seconds. The offset is local
				// Now minus that value, so Now 1000 and serverTime 990000 give 10.
				uint timestamp = (uint)(serverTime / 1000L);
				_serverTimeDiff = (TimeUtils.Now - (int)timestamp);
			}
		}

		readPromoInfo(response);
		updatePlayerFromResponse(response);

		callback(true);
	}


	public void authenticate(List<SocialAuthData> data, CallbackSuccess callback)
	{
		getUserCountry(delegate(string country) {
			
			data = prepareAuthData(data, country);

			JSONObject o = new JSONObject();
			o.set<SocialAuthData>("auth", data);
			o.set("player", new JSONObject());
			string a_token = authToken;
			if (a_token != null && a_token.Length > 0)
			{
				o.set("a_token", authToken);
			}
			o.set("platform", "android");

			// A transport or server failure goes straight to the caller. initFromServerResponse
			// can still report false when the reply lacks a player or token.
			CallbackApi call_back = delegate(bool success, JSONType result) {
				if (!success)
				{
					callback(success);
					return;
				}
				initFromServerResponse(result.toObject(), callback);
			};

			EachSecond.startCoroutine(apiRequest("/auth/", o, call_back));

		});
	}

	private IEnumerator apiRequest(string url, JSONObject data, CallbackApi callback, bool repeat_on_fail = false)
	{
		string o_data = data.ToString();
		// The t and r parameters make each request URL distinct.
		string call_url = GameConfig.ApiUrl+url + "?t="+TimeUtils.Now.ToString() + "&r="+UnityEngine.Random.value.ToString();

		UTF8Encoding encoding = new UTF8Encoding();
		byte [] raw_data = encoding.GetBytes(o_data);
		Dictionary<string, string> postHeader = new Dictionary<string, string>();
		postHeader.Add("Content-Type", "text/json");
		postHeader.Add("Content-Length", raw_data.Length.ToString());

		bool success = false;
		bool netword_success = false;
		bool first_made = false;
		JSONType result = null;

		// Only a network error repeats, after a 0.5 s pause, and only when repeat_on_fail is set.
		// A reply with success false ends the loop at once.
		do
		{
			if (first_made)
			{
				yield return new WaitForSeconds(0.5f);
			}

			first_made = true;

			WWW request = new WWW(call_url, raw_data, postHeader);
			yield return request;

			// check for errors
			if (request.error != null)
			{
				Debug.LogWarning ("Request error: "+request.error+" "+call_url);
			}
			else
			{
				netword_success = true;
				string response_str = encoding.GetString(request.bytes);
				JSONObject response = new JSONObject(response_str);

				// success comes from the reply's own flag, and data is taken only when that flag
				// is true.
				success = response.getBool("success");

				if (success)
				{
					result = response.get("data");
				}
			}
		} while (!netword_success && repeat_on_fail);

		// The callback never receives null, because failures get an empty object.
		if (result == null) result = JSONType.createEmptyObject();

		callback(success, result);
	}

	/// <summary>
	/// Needs a successful authenticate first, since _token and the player id come from it.
	/// </summary>
	public void apiAuthRequest(string url, JSONObject data, CallbackApi callback, bool repeat_on_fail = false)
	{
		JSONObject post_data = new JSONObject();
		post_data.set("token", _token);
		post_data.set("playerId", currentPlayer.playerId);
		post_data.set("data", data);

		EachSecond.startCoroutine(apiRequest(url, post_data, callback, repeat_on_fail));
	}

	public int serverTimeDiff
	{
		get
		{
			return _serverTimeDiff;
		}
	}

	/// <summary>
	/// Clears the stored login token and drops the shared instance. The next Instance access then
	/// starts with empty state, and the next authenticate signs in without the old token.
	/// </summary>
	public static void relogin()
	{
		Api.Instance.authToken = string.Empty;
		Api.instance = null;
	}

	public static Api Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Api();
			}
			return instance;
		}
	}
}
