// Stand-in for the game's server: routing, sessions, sign-in, friends, referral and leaderboards.
// Games are in Games.cs, coins/boosters/bonus/payments in Economy.cs. Callers hold the State lock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public partial class Handlers {
	const string ProductPrefix = "/play/eco/product/";
	const string ProductSuffix = "/payment_id/";
	const int LeaderboardSize = 50;

	readonly State _state;
	readonly Dictionary<string, Func<Player, JsonObject, Reply>> _routes = new Dictionary<string, Func<Player, JsonObject, Reply>>();

	public Handlers(State state) {
		_state = state;
		_routes["/play/friends/"] = friends;
		_routes["/play/friends-ref/"] = friendsRef;
		_routes["/play/game/list/"] = listGames;
		_routes["/play/game/leaderboards/"] = leaderboards;
		_routes["/play/game/get/"] = getGame;
		_routes["/play/game/new/"] = newGame;
		_routes["/play/game/turn-end/"] = turnEnd;
		_routes["/play/game/change_question/"] = (p, d) => changeQuestion(p, d, false);
		_routes["/play/game/change_question_rewarded/"] = (p, d) => changeQuestion(p, d, true);
		_routes["/play/game/lose/"] = loseGame;
		_routes["/play/game/confirm-game/"] = confirmGame;
		_routes["/play/game/delete/"] = deleteGames;
		_routes["/play/eco/use-booster/"] = useBooster;
		_routes["/play/eco/inner_payment/"] = innerPayment;
		_routes["/play/eco/daily_bonus/get_status/"] = dailyBonusStatus;
		_routes["/play/eco/daily_bonus/get_reward/"] = dailyBonusReward;
		_routes["/play/eco/check_transaction/"] = checkTransaction;
		_routes["/play/eco/accept_payment/"] = acceptPayment;
	}

	public Reply Handle(string path, string body) {
		if (!path.EndsWith("/")) {
			path += "/";
		}
		JsonObject root = parse(body);
		if (root == null) {
			return Reply.Fail();
		}
		if (path == "/auth/") {
			return auth(root);
		}
		Player player = _state.FindBySession(Json.Str(root, "token"));
		string playerId = Json.Str(root, "playerId");
		if (player == null || (playerId != null && playerId != player.Id)) {
			return Reply.Fail();
		}
		JsonObject data = root["data"] as JsonObject ?? new JsonObject();
		if (path.StartsWith(ProductPrefix) && path.EndsWith(ProductSuffix) && path.Length > ProductPrefix.Length + ProductSuffix.Length) {
			string productId = path.Substring(ProductPrefix.Length, path.Length - ProductPrefix.Length - ProductSuffix.Length);
			return paymentId(player, Uri.UnescapeDataString(productId));
		}
		Func<Player, JsonObject, Reply> route;
		if (_routes.TryGetValue(path, out route)) {
			return route(player, data);
		}
		return Reply.Fail();
	}

	static JsonObject parse(string body) {
		try {
			return JsonNode.Parse(body) as JsonObject;
		} catch (JsonException) {
			return null;
		}
	}

	static JsonObject withPlayer(Player player) {
		JsonObject o = new JsonObject();
		o["player"] = Views.Player(player);
		return o;
	}

	/// <summary>
	/// Finds the player by the Facebook entry, then by a_token, then by the device entry (a
	/// player already tied to another Facebook user is not taken for a Facebook sign-in), else
	/// creates one; then links both ids to that player and names it by its Facebook name.
	/// </summary>
	Reply auth(JsonObject root) {
		string facebookId = null;
		string facebookName = null;
		string deviceId = null;
		string country = null;
		string lang = null;
		JsonArray entries = root["auth"] as JsonArray;
		if (entries != null) {
			foreach (JsonNode node in entries) {
				JsonObject entry = node as JsonObject;
				string user = Json.Str(entry, "user");
				if (entry == null || string.IsNullOrEmpty(user)) {
					continue;
				}
				string provider = Json.Str(entry, "id");
				if (provider == "facebook") {
					facebookId = user;
					facebookName = nameIn(Json.Str(entry, "token"));
				} else if (provider == "device") {
					deviceId = user;
				} else {
					continue;
				}
				JsonObject info = entry["data"] as JsonObject;
				country = country ?? Json.Str(info, "country");
				lang = lang ?? Json.Str(info, "lang");
			}
		}
		string aToken = Json.Str(root, "a_token");
		Player player = null;
		if (facebookId != null) {
			player = _state.FindBySocial(facebookId);
		}
		if (player == null && !string.IsNullOrEmpty(aToken)) {
			player = takeable(_state.Players.Find(p => !p.IsBot && p.AToken == aToken), facebookId);
		}
		if (player == null && deviceId != null) {
			player = takeable(_state.FindByDevice(deviceId), facebookId);
		}
		if (player == null) {
			if (facebookId == null && deviceId == null) {
				return Reply.Fail();
			}
			player = _state.CreatePlayer();
		}
		if (facebookId != null) {
			if (player.FacebookId == null) {
				player.ReferralPending = true;
			}
			player.FacebookId = facebookId;
			if (facebookName != null) {
				player.Name = facebookName;
			}
		}
		if (deviceId != null && !player.DeviceIds.Contains(deviceId)) {
			foreach (Player other in _state.Players) {
				other.DeviceIds.Remove(deviceId);
			}
			player.DeviceIds.Add(deviceId);
		}
		if (!string.IsNullOrEmpty(country)) {
			player.Country = country.ToLowerInvariant();
		}
		if (!string.IsNullOrEmpty(lang)) {
			player.Lang = lang;
		}
		long now = Rules.NowMs();
		player.Launch++;
		player.PrevLaunchMs = player.LastLaunchMs;
		player.LastLaunchMs = now;
		string session = State.NewToken();
		_state.Sessions[session] = player.Id;

		JsonObject data = new JsonObject();
		data["token"] = session;
		data["a_token"] = player.AToken;
		data["serverTime"] = now;
		data["player"] = Views.Player(player);
		data["promo"] = promo();
		return Reply.Ok(data);
	}

	/// <summary>The cross-promotion list as PromoGames.cs and PromoGame.cs read it: one made-up game, in the
	/// zones the games list's button (bottom) and the "More Games" pop-up (popup) read.</summary>
	static JsonObject promo() {
		JsonObject package = new JsonObject();
		package["androidPackage"] = "com.example.wordmatch";
		JsonObject game = new JsonObject();
		game["title"] = "Word Match";
		game["description"] = "Find the hidden words!";
		game["image"] = "https://trivia.example/promo/wordmatch-icon.png";
		game["bigImage"] = "https://trivia.example/promo/wordmatch.png";
		game["package"] = package;
		JsonObject games = new JsonObject();
		games["wordmatch"] = game;
		JsonObject zones = new JsonObject();
		zones["bottom"] = Json.Strings(new[] { "wordmatch" });
		zones["popup"] = Json.Strings(new[] { "wordmatch" });
		JsonObject o = new JsonObject();
		o["zones"] = zones;
		o["games"] = games;
		return o;
	}

	/// <summary>The user's name that the Facebook stand-in's access token carries after its ':' (the real
	/// server asks Facebook for it with the token).</summary>
	static string nameIn(string token) {
		int colon = token == null ? -1 : token.IndexOf(':');
		return colon < 0 ? null : Uri.UnescapeDataString(token.Substring(colon + 1));
	}

	static Player takeable(Player player, string facebookId) {
		if (player != null && facebookId != null && player.FacebookId != null && player.FacebookId != facebookId) {
			return null;
		}
		return player;
	}

	Reply friends(Player me, JsonObject data) {
		HashSet<string> ids = new HashSet<string>();
		JsonArray list = data["ids"] as JsonArray;
		if (list != null) {
			foreach (JsonNode node in list) {
				string id;
				if (node is JsonValue && ((JsonValue)node).TryGetValue(out id)) {
					ids.Add(id);
				}
			}
		}
		JsonArray result = new JsonArray();
		foreach (Player p in _state.Players) {
			if (p != me && p.ServiceId != null && ids.Contains(p.ServiceId)) {
				result.Add(Views.PlayerShort(p));
				if (me.ReferralPending) {
					p.Referral.Add(me.Id);
				}
			}
		}
		me.ReferralPending = false;
		return Reply.Ok(result);
	}

	Reply friendsRef(Player me, JsonObject data) {
		string token = Json.Str(data, "token");
		if (token == null || !me.Referral.Remove(token)) {
			return Reply.Fail();
		}
		me.Coins += Rules.CoinsForFriend;
		return Reply.Ok(withPlayer(me));
	}

	Reply leaderboards(Player me, JsonObject data) {
		List<Player> ranked = _state.Players.OrderByDescending(p => p.Rank).ThenBy(p => p.Id).ToList();
		JsonObject o = new JsonObject();
		o["world"] = top(ranked, p => true);
		o["country"] = top(ranked, p => p.Country == me.Country);
		o["league"] = top(ranked, p => p.League == me.League);
		return Reply.Ok(o);
	}

	static JsonArray top(List<Player> ranked, Func<Player, bool> filter) {
		JsonArray a = new JsonArray();
		foreach (Player p in ranked.Where(filter).Take(LeaderboardSize)) {
			a.Add(Views.PlayerShort(p));
		}
		return a;
	}
}
