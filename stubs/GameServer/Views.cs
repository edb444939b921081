// Stand-in for the game's server: JSON reading helpers and the reply objects the client reads
// (Player.cs, PlayerShort.cs, TriviaGame.cs, TriviaNextMove.cs). No key is ever written with a null value.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer;

public static class Json {
	public static string Str(JsonObject o, string key) {
		JsonValue v = o == null ? null : o[key] as JsonValue;
		string s;
		return v != null && v.TryGetValue(out s) ? s : null;
	}

	public static long Long(JsonObject o, string key, long fallback) {
		JsonValue v = o == null ? null : o[key] as JsonValue;
		long l;
		double d;
		if (v != null && v.TryGetValue(out l)) {
			return l;
		}
		if (v != null && v.TryGetValue(out d)) {
			return (long)d;
		}
		return fallback;
	}

	public static int Int(JsonObject o, string key, int fallback) {
		long l = Long(o, key, fallback);
		return l < int.MinValue || l > int.MaxValue ? fallback : (int)l;
	}

	public static bool Bool(JsonObject o, string key, bool fallback) {
		JsonValue v = o == null ? null : o[key] as JsonValue;
		bool b;
		if (v != null && v.TryGetValue(out b)) {
			return b;
		}
		return Long(o, key, fallback ? 1 : 0) != 0;
	}

	/// <summary>Sets a string only when it is not null.</summary>
	public static void Put(JsonObject o, string key, string value) {
		if (value != null) {
			o[key] = value;
		}
	}

	public static JsonArray Ints(IEnumerable<int> values) {
		JsonArray a = new JsonArray();
		foreach (int v in values) {
			a.Add(v);
		}
		return a;
	}

	public static JsonArray Strings(IEnumerable<string> values) {
		JsonArray a = new JsonArray();
		foreach (string v in values) {
			a.Add(v);
		}
		return a;
	}
}

public static class Views {
	public static JsonObject PlayerShort(Player p) {
		JsonObject o = new JsonObject();
		o["playerId"] = p.Id;
		Json.Put(o, "name", p.Name);
		Json.Put(o, "country", p.Country);
		o["coins"] = p.Coins;
		o["level"] = p.Level;
		Json.Put(o, "service_id", p.ServiceId);
		o["rank"] = p.Rank;
		o["league"] = p.League;
		return o;
	}

	public static JsonObject Player(Player p) {
		JsonObject o = PlayerShort(p);
		o["launch"] = p.Launch;
		o["created"] = p.CreatedMs;
		o["prev_launch"] = p.PrevLaunchMs;
		o["ulives_st"] = p.UnlimitedLivesStartMs;
		o["ulives"] = p.UnlimitedLivesMs;
		o["booster"] = Json.Ints(p.Boosters);
		JsonArray pending = new JsonArray();
		foreach (PendingPayment payment in p.PendingPayments) {
			JsonObject item = new JsonObject();
			item["pid"] = payment.ProductId;
			item["paymentId"] = payment.PaymentId;
			pending.Add(item);
		}
		o["pendingPayments"] = pending;
		o["paymentHistory"] = Json.Ints(p.PaymentHistory);
		o["referral"] = Json.Strings(p.Referral);
		o["experience"] = p.Experience;
		o["prev_experience"] = Rules.LevelStart(p.Level);
		o["next_experience"] = Rules.LevelStart(p.Level + 1);
		o["c_win"] = p.GamesWon;
		o["c_lose"] = p.GamesLost;
		o["game_tutorial"] = p.GameTutorial;
		JsonArray stats = new JsonArray();
		foreach (CategoryStat stat in p.Stats) {
			JsonObject item = new JsonObject();
			item["r"] = stat.Right;
			item["w"] = stat.Wrong;
			stats.Add(item);
		}
		o["stats"] = stats;
		return o;
	}

	/// <summary>A game as seen by one side; the caller has already made the move of a side on its turn.</summary>
	public static JsonObject Game(Game g, GameSide me, long now) {
		GameSide opp = g.Other(me);
		bool myTurn = !g.Finished && g.Mover == me;
		JsonObject o = new JsonObject();
		o["id"] = g.Id;
		o["round"] = g.Round;
		o["lang"] = g.Lang;
		o["updated"] = g.UpdatedMs;
		o["time_left"] = g.Finished || g.DeadlineMs <= now ? 0 : (int)((g.DeadlineMs - now) / 1000);
		o["finished"] = g.Finished;
		o["my_turn"] = myTurn;
		o["my_win"] = me.Winner;
		o["opp_win"] = opp.Winner;
		o["my_confirmed"] = me.Confirmed;
		o["opp_confirmed"] = opp.Confirmed;
		o["timeout"] = g.ByTimeout;
		o["can_lose"] = !g.Finished && me.Tutorial < 0;
		o["my_score"] = me.Crowns.Count;
		o["opponent_score"] = opp.Crowns.Count;
		o["my_crowns"] = Json.Ints(me.Crowns);
		o["opponent_crowns"] = Json.Ints(opp.Crowns);
		o["my_rank"] = me.StarsGained;
		o["my_exp"] = me.ExpGained;
		o["opponent"] = PlayerShort(opp.Player);
		if (me.Tutorial >= 0) {
			o["tutorial"] = me.Tutorial;
			o["question_id"] = me.Turns;
		}
		if (myTurn && me.Move != null) {
			o["next_move"] = NextMove(me.Move, me.Board);
		}
		return o;
	}

	public static JsonObject NextMove(NextMove move, string board) {
		JsonObject o = new JsonObject();
		o["wheel"] = move.Wheel;
		o["boxes"] = board;
		o["questions"] = encoded(move.Questions);
		JsonArray crowns = new JsonArray();
		foreach (List<Question> questions in move.Crowns) {
			crowns.Add(questions == null ? null : encoded(questions));
		}
		o["crowns"] = crowns;
		return o;
	}

	static JsonArray encoded(List<Question> questions) {
		JsonArray a = new JsonArray();
		foreach (Question q in questions) {
			a.Add(q.Encode());
		}
		return a;
	}
}
