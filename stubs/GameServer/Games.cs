// Stand-in for the game's server: games, boards, moves, turn results, the built-in opponent and the
// game endpoints. Rules follow the protocol notes: score = crowns owned, all 6 crowns win, a turn
// passes on a failed box or after 3 successes in a row, 25 rounds at most, 48 hours to move.
// The built-in opponent takes its turn the next time its game is read, so the player first sees
// the game on the opponent's turn, as against a real player.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer;

public partial class Handlers {
	enum End { Played, Timeout, Surrender }

	Reply newGame(Player me, JsonObject data) {
		bool random = Json.Bool(data, "randomOpponent", true);
		string lang = Json.Str(data, "lang") ?? me.Lang ?? QuestionBank.DefaultLang;
		Player opponent;
		if (random) {
			List<Player> bots = _state.Players.FindAll(p => p.IsBot);
			opponent = bots[_state.Random.Next(bots.Count)];
		} else {
			opponent = _state.FindPlayer(Json.Str(data, "opponentId"));
			if (opponent == null || opponent == me) {
				return Reply.Fail();
			}
		}
		long now = Rules.NowMs();
		Game g = new Game();
		g.Id = _state.NewGameId();
		g.Lang = lang;
		g.CreatedMs = now;
		g.UpdatedMs = now;
		g.DeadlineMs = now + Rules.TurnTimeMs;
		g.Sides[0] = new GameSide(me) { Confirmed = true };
		g.Sides[1] = new GameSide(opponent) { Confirmed = opponent.IsBot };
		if (random && me.TutorialGames < Rules.TutorialGameCount) {
			g.Sides[0].Tutorial = me.TutorialGames;
			me.TutorialGames++;
		}
		_state.Games.Add(g);
		return Reply.Ok(view(g, g.Sides[0]));
	}

	Reply listGames(Player me, JsonObject data) {
		JsonArray games = new JsonArray();
		foreach (Game g in _state.Games) {
			GameSide side = g.SideOf(me);
			if (side != null && !side.Deleted) {
				refresh(g);
				games.Add(view(g, side));
			}
		}
		JsonObject o = withPlayer(me);
		o["games"] = games;
		return Reply.Ok(o);
	}

	Reply getGame(Player me, JsonObject data) {
		Game g;
		GameSide side;
		if (!findGame(me, data, out g, out side)) {
			return Reply.Fail();
		}
		return Reply.Ok(gameReply(g, side));
	}

	Reply confirmGame(Player me, JsonObject data) {
		Game g;
		GameSide side;
		if (!findGame(me, data, out g, out side)) {
			return Reply.Fail();
		}
		if (!g.Finished && !side.Confirmed) {
			side.Confirmed = true;
			g.UpdatedMs = Rules.NowMs();
		}
		return Reply.Ok(gameReply(g, side));
	}

	/// <summary>Capitulation gives the opponent the win; an invitee who never confirmed declines instead (no winner).</summary>
	Reply loseGame(Player me, JsonObject data) {
		Game g;
		GameSide side;
		if (!findGame(me, data, out g, out side)) {
			return Reply.Fail();
		}
		if (!g.Finished) {
			if (side.Confirmed) {
				finish(g, g.Other(side), End.Surrender);
			} else {
				decline(g);
			}
		}
		return Reply.Ok(gameReply(g, side));
	}

	Reply deleteGames(Player me, JsonObject data) {
		foreach (Game g in _state.Games) {
			GameSide side = g.SideOf(me);
			if (side != null) {
				refresh(g);
				if (g.Finished) {
					side.Deleted = true;
				}
			}
		}
		return Reply.Ok(new JsonObject());
	}

	/// <summary>Re-rolls the wheel (another category) and its questions; the board stays. The paid one costs coins.</summary>
	Reply changeQuestion(Player me, JsonObject data, bool rewarded) {
		Game g;
		GameSide side;
		if (!findGame(me, data, out g, out side) || g.Finished || g.Mover != side) {
			return Reply.Fail();
		}
		if (!rewarded) {
			if (me.Coins < Rules.ChangeCategoryPrice) {
				return Reply.Fail();
			}
			me.Coins -= Rules.ChangeCategoryPrice;
		}
		ensureMove(g, side);
		int old = side.Move.Wheel;
		int wheel = _state.Random.Next(Rules.CategoryCount - 1);
		side.Move = newMove(g, side, wheel >= old ? wheel + 1 : wheel);
		g.UpdatedMs = Rules.NowMs();
		return Reply.Ok(gameReply(g, side));
	}

	/// <summary>
	/// Applies one box: answers (stats, experience), the crown, then the turn order. The same
	/// payload sent again before the turn has passed once more (a resend after a lost reply) answers
	/// the current state without applying it twice; this check comes before the opponent moves.
	/// </summary>
	Reply turnEnd(Player me, JsonObject data) {
		Game g;
		GameSide side;
		if (!findGame(me, data, out g, out side, false)) {
			return Reply.Fail();
		}
		string key = data.ToJsonString();
		if (key == side.LastTurnEnd && g.Passes == side.LastTurnPasses) {
			return Reply.Ok(turnReply(g, side, side.LastTurnExp));
		}
		refresh(g);
		if (g.Finished || g.Mover != side) {
			return Reply.Fail();
		}
		ensureMove(g, side);
		int boxId = Json.Int(data, "boxId", -1);
		if (boxId < 0 || boxId >= side.Board.Length || !char.IsLower(side.Board[boxId])) {
			return Reply.Fail();
		}
		int experience = me.Experience;
		char box = side.Board[boxId];
		side.Board = side.Board.Substring(0, boxId) + char.ToUpperInvariant(box) + side.Board.Substring(boxId + 1);

		JsonObject results = data["results"] as JsonObject;
		int right = applyResults(g, side, results == null ? null : results["box"] as JsonArray);
		applyResults(g, side, results == null ? null : results["crown"] as JsonArray);
		bool success = right >= rightNeeded(box);
		if (success && (box == 'c' || box == 'a')) {
			JsonObject crown = data["crown"] as JsonObject;
			success = Json.Bool(crown, "crownAnswer", false);
			int category = Json.Int(crown, "crownCategory", -1);
			if (success && category >= 0 && category < Rules.CategoryCount && !side.Crowns.Contains(category)) {
				side.Crowns.Add(category);
			}
		}

		side.Turns++;
		side.Move = null;
		me.GameTutorial = Math.Min(me.GameTutorial + 1, Rules.GameTutorialCap);
		g.UpdatedMs = Rules.NowMs();
		if (side.Crowns.Count >= Rules.CategoryCount) {
			finish(g, side, End.Played);
		} else if (!success) {
			passTurn(g);
		} else {
			g.Successes++;
			// The first guided game keeps the turn through its scripted steps 0..3.
			bool scripted = side.Tutorial == 0 && side.Turns <= 4;
			if (g.Successes >= Rules.SuccessesPerTurn && !scripted) {
				passTurn(g);
			}
		}
		side.LastTurnEnd = key;
		side.LastTurnPasses = g.Passes;
		side.LastTurnExp = me.Experience - experience;
		return Reply.Ok(turnReply(g, side, side.LastTurnExp));
	}

	JsonObject turnReply(Game g, GameSide side, int experience) {
		JsonObject o = gameReply(g, side);
		o["experience"] = experience;
		return o;
	}

	JsonObject gameReply(Game g, GameSide side) {
		JsonObject o = withPlayer(side.Player);
		o["game"] = view(g, side);
		return o;
	}

	JsonObject view(Game g, GameSide side) {
		if (!g.Finished && g.Mover == side) {
			ensureMove(g, side);
		}
		return Views.Game(g, side, Rules.NowMs());
	}

	bool findGame(Player me, JsonObject data, out Game g, out GameSide side, bool update = true) {
		g = _state.FindGame(Json.Str(data, "gameId"));
		side = g == null ? null : g.SideOf(me);
		if (side == null) {
			return false;
		}
		if (update) {
			refresh(g);
		}
		return true;
	}

	/// <summary>Lets a built-in opponent take its turn, then applies a passed deadline.</summary>
	void refresh(Game g) {
		if (!g.Finished && g.Mover.Player.IsBot) {
			botTurn(g);
		}
		checkTimeout(g);
	}

	/// <summary>Past the deadline the waiting side wins; an invitee who never confirmed ends the game unconfirmed.</summary>
	void checkTimeout(Game g) {
		if (g.Finished || Rules.NowMs() <= g.DeadlineMs) {
			return;
		}
		if (!g.Mover.Confirmed) {
			decline(g);
		} else {
			finish(g, g.Other(g.Mover), End.Timeout);
		}
	}

	static int rightNeeded(char box) {
		switch (box) {
			case 'c': return 0;
			case 'a': return 2;
			case 'd': return 3;
			default: return 1;
		}
	}

	static int questionsAsked(char box) {
		switch (box) {
			case 'c': return 0;
			case 'a': case 'b': return 2;
			case 'd': return 3;
			default: return 1;
		}
	}

	/// <summary>Counts right answers and applies each to stats and experience.</summary>
	int applyResults(Game g, GameSide side, JsonArray results) {
		int right = 0;
		if (results == null) {
			return 0;
		}
		foreach (JsonNode node in results) {
			JsonObject result = node as JsonObject;
			if (result == null) {
				continue;
			}
			bool ok = Json.Bool(result, "right", false);
			answer(g, side, ok, Json.Int(result, "category", -1), Json.Str(result, "id"));
			if (ok) {
				right++;
			}
		}
		return right;
	}

	void answer(Game g, GameSide side, bool right, int category, string questionId) {
		Player p = side.Player;
		if (category >= 0 && category < Rules.CategoryCount) {
			if (right) {
				p.Stats[category].Right++;
			} else {
				p.Stats[category].Wrong++;
			}
		}
		addExperience(side, (right ? Rules.XpRight : Rules.XpWrong) * Rules.Multiplier(p));
		if (!string.IsNullOrEmpty(questionId)) {
			g.UsedQuestions.Add(questionId);
		}
	}

	static void addExperience(GameSide side, int experience) {
		side.Player.Experience += experience;
		side.ExpGained += experience;
	}

	static void addStars(GameSide side, int stars) {
		side.Player.Rank += stars;
		side.StarsGained += stars;
	}

	void passTurn(Game g) {
		GameSide from = g.Mover;
		from.Move = null;
		from.Board = null;
		g.Successes = 0;
		g.Passes++;
		g.Turn = 1 - g.Turn;
		if (g.Turn == 0) {
			g.Round++;
			if (g.Round > Rules.MaxRounds) {
				g.Round = Rules.MaxRounds;
				finishByScore(g);
				return;
			}
		}
		g.UpdatedMs = Rules.NowMs();
		g.DeadlineMs = g.UpdatedMs + Rules.TurnTimeMs;
	}

	/// <summary>The built-in opponent opens boxes until its first failure or 3 successes; in the first guided game it wins nothing.</summary>
	void botTurn(Game g) {
		GameSide bot = g.Mover;
		bot.Confirmed = true;
		double chance = g.Other(bot).Tutorial == 0 ? 0 : _state.BotRightChance;
		char[] board = newBoard(bot).ToCharArray();
		for (int successes = 0; successes < Rules.SuccessesPerTurn; successes++) {
			List<int> closed = new List<int>();
			for (int i = 0; i < board.Length; i++) {
				if (char.IsLower(board[i])) {
					closed.Add(i);
				}
			}
			int boxId = closed[_state.Random.Next(closed.Count)];
			char box = board[boxId];
			board[boxId] = char.ToUpperInvariant(box);
			int category = _state.Random.Next(Rules.CategoryCount);
			int right = 0;
			for (int i = 0; i < questionsAsked(box); i++) {
				bool ok = _state.Random.NextDouble() < chance;
				answer(g, bot, ok, category, null);
				right += ok ? 1 : 0;
			}
			bool success = right >= rightNeeded(box);
			if (success && (box == 'c' || box == 'a')) {
				List<int> open = openCrowns(bot);
				int crown = open[_state.Random.Next(open.Count)];
				success = _state.Random.NextDouble() < chance;
				answer(g, bot, success, crown, null);
				if (success) {
					bot.Crowns.Add(crown);
					if (bot.Crowns.Count >= Rules.CategoryCount) {
						finish(g, bot, End.Played);
						return;
					}
				}
			}
			if (!success) {
				break;
			}
		}
		bot.Turns++;
		passTurn(g);
	}

	static List<int> openCrowns(GameSide side) {
		List<int> open = new List<int>();
		for (int c = 0; c < Rules.CategoryCount; c++) {
			if (!side.Crowns.Contains(c)) {
				open.Add(c);
			}
		}
		return open;
	}

	void finishByScore(Game g) {
		int mine = g.Sides[0].Crowns.Count;
		int theirs = g.Sides[1].Crowns.Count;
		finish(g, mine == theirs ? null : g.Sides[mine > theirs ? 0 : 1], End.Played);
	}

	/// <summary>Ends the game; winner null is a draw. Loss by timeout or capitulation earns nothing.</summary>
	void finish(Game g, GameSide winner, End end) {
		g.Finished = true;
		g.ByTimeout = end == End.Timeout;
		g.UpdatedMs = Rules.NowMs();
		foreach (GameSide side in g.Sides) {
			side.Move = null;
		}
		if (winner == null) {
			foreach (GameSide side in g.Sides) {
				addExperience(side, Rules.XpDraw * Rules.Multiplier(side.Player));
				addStars(side, Rules.StarsDraw);
			}
			return;
		}
		GameSide loser = g.Other(winner);
		winner.Winner = true;
		winner.Player.GamesWon++;
		loser.Player.GamesLost++;
		bool timeout = end == End.Timeout;
		addExperience(winner, (timeout ? Rules.XpWinTimeout : Rules.XpWin) * Rules.Multiplier(winner.Player));
		addStars(winner, timeout ? Rules.StarsWinTimeout : Rules.StarsWin);
		if (end == End.Played) {
			addExperience(loser, Rules.XpLose * Rules.Multiplier(loser.Player));
		}
	}

	/// <summary>The game ends unconfirmed: no winner, and the side that did not confirm stays unconfirmed.</summary>
	void decline(Game g) {
		g.Finished = true;
		g.UpdatedMs = Rules.NowMs();
		foreach (GameSide side in g.Sides) {
			side.Move = null;
		}
	}

	void ensureMove(Game g, GameSide side) {
		if (side.Move != null) {
			return;
		}
		bool scripted = side.Tutorial == 0 && side.Turns <= 3;
		if (side.Board == null || scripted || side.Board.ToUpperInvariant() == side.Board) {
			side.Board = newBoard(side);
		}
		int wheel = _state.Random.Next(Rules.CategoryCount);
		if (side.Tutorial == 0 && side.Turns == 0 && wheel == 4) {
			// Step 1 of the first guided game is forced to Geography by the client; step 0 avoids it so
			// the two id-less turn-ends never look like one resent request.
			wheel = 0;
		}
		side.Move = newMove(g, side, wheel);
	}

	/// <summary>
	/// Nine boxes: one each of c, a, b, d and five q, shuffled. No crown boxes when every crown is
	/// owned. The first guided game uses plain boxes at steps 0 and 1 and only crowns at step 2.
	/// </summary>
	string newBoard(GameSide side) {
		if (side.Tutorial == 0 && side.Turns <= 1) {
			return new string('q', Rules.BoxCount);
		}
		if (side.Tutorial == 0 && side.Turns == 2) {
			return new string('c', Rules.BoxCount);
		}
		char[] board = "cabdqqqqq".ToCharArray();
		for (int i = board.Length - 1; i > 0; i--) {
			int j = _state.Random.Next(i + 1);
			char t = board[i];
			board[i] = board[j];
			board[j] = t;
		}
		string result = new string(board);
		if (openCrowns(side).Count == 0) {
			result = result.Replace('c', 'q').Replace('a', 'q');
		}
		return result;
	}

	NextMove newMove(Game g, GameSide side, int wheel) {
		NextMove move = new NextMove();
		move.Wheel = wheel;
		move.Questions = _state.Questions.Pick(g.Lang, wheel, 4, g.UsedQuestions, _state.Random);
		foreach (int c in openCrowns(side)) {
			move.Crowns[c] = _state.Questions.Pick(g.Lang, c, 2, g.UsedQuestions, _state.Random);
		}
		return move;
	}
}
