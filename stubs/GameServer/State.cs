// Stand-in for the game's server: the state it keeps in memory (players, sessions, games, payments).
// Tests reach it through Server.State; lock the State object while changing it under a running server.
using System;
using System.Collections.Generic;

namespace GameServer;

public class CategoryStat {
	public int Right;
	public int Wrong;
}

public class PendingPayment {
	public string ProductId;
	public string PaymentId;
}

public class Player {
	public string Id;
	public bool IsBot;
	public List<string> DeviceIds = new List<string>();
	public string FacebookId;
	public string AToken;
	public string Name;
	public string Country;
	public string Lang;
	public int Coins;
	public int Experience;
	public int Rank;
	public int Launch;
	public long CreatedMs;
	public long LastLaunchMs;
	public long PrevLaunchMs;
	public long UnlimitedLivesStartMs;
	public long UnlimitedLivesMs;
	public int GamesWon;
	public int GamesLost;
	public int GameTutorial;
	/// <summary>Tutorial games handed out so far; the next random game gets this number while it is below 4.</summary>
	public int TutorialGames;
	/// <summary>Counts indexed by the server booster id 0..5.</summary>
	public int[] Boosters = new int[Rules.BoosterCount];
	public CategoryStat[] Stats = new CategoryStat[Rules.CategoryCount];
	public List<int> PaymentHistory = new List<int>();
	public List<PendingPayment> PendingPayments = new List<PendingPayment>();
	public List<string> Referral = new List<string>();
	/// <summary>Set at the first Facebook sign-in: the next /play/friends/ adds this player's id to the
	/// referral list of each friend who already plays.</summary>
	public bool ReferralPending;
	/// <summary>Local day number of the last daily-bonus claim (-1: never), and the slot claimed then.</summary>
	public int BonusDay = -1;
	public int BonusSlot;

	public Player() {
		for (int i = 0; i < Stats.Length; i++) {
			Stats[i] = new CategoryStat();
		}
	}

	public string ServiceId {
		get { return FacebookId == null ? null : "fb:" + FacebookId; }
	}

	public int Level {
		get { return Rules.Level(Experience); }
	}

	public int League {
		get { return Rules.League(Rank); }
	}
}

/// <summary>The turn the side to move is offered: wheel category, box questions, and crown questions per category (null where owned).</summary>
public class NextMove {
	public int Wheel;
	public List<Question> Questions = new List<Question>();
	public List<Question>[] Crowns = new List<Question>[Rules.CategoryCount];
}

public class GameSide {
	public Player Player;
	public bool Confirmed;
	public bool Deleted;
	public bool Winner;
	public List<int> Crowns = new List<int>();
	public string Board;
	public NextMove Move;
	/// <summary>Turn-ends this side has sent in this game (the tutorial's question_id).</summary>
	public int Turns;
	/// <summary>Tutorial script id of this game for this side, -1 for none.</summary>
	public int Tutorial = -1;
	public int ExpGained;
	public int StarsGained;
	/// <summary>The last applied turn-end payload, the game's Passes after it, and the experience it gave.</summary>
	public string LastTurnEnd;
	public int LastTurnPasses;
	public int LastTurnExp;

	public GameSide(Player player) {
		Player = player;
	}
}

public class Game {
	public string Id;
	public string Lang;
	public int Round = 1;
	public GameSide[] Sides = new GameSide[2];
	/// <summary>Index of the side to move.</summary>
	public int Turn;
	/// <summary>Successful boxes in a row in the current turn.</summary>
	public int Successes;
	/// <summary>How often the turn has passed.</summary>
	public int Passes;
	public bool Finished;
	public bool ByTimeout;
	public long CreatedMs;
	public long UpdatedMs;
	public long DeadlineMs;
	public HashSet<string> UsedQuestions = new HashSet<string>();

	public GameSide SideOf(Player player) {
		foreach (GameSide side in Sides) {
			if (side.Player == player) {
				return side;
			}
		}
		return null;
	}

	public GameSide Other(GameSide side) {
		return Sides[0] == side ? Sides[1] : Sides[0];
	}

	public GameSide Mover {
		get { return Sides[Turn]; }
	}
}

/// <summary>A real-money purchase started by payment_id; the stand-in never marks one paid.</summary>
public class Payment {
	public string PaymentId;
	public string ShortId;
}

public class State {
	public readonly List<Player> Players = new List<Player>();
	public readonly List<Game> Games = new List<Game>();
	/// <summary>Session token to player id.</summary>
	public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
	public readonly QuestionBank Questions;
	public Random Random = new Random();
	/// <summary>Chance that the built-in opponent answers a question right.</summary>
	public double BotRightChance = 0.6;

	int _nextPlayer;
	int _nextGame;
	int _nextPayment;

	public State(QuestionBank questions) {
		Questions = questions;
		addBot("Quizbot Ada", "gb");
		addBot("Quizbot Max", "de");
		addBot("Quizbot Zoe", "us");
	}

	void addBot(string name, string country) {
		Player bot = new Player();
		bot.Id = "bot" + (Players.Count + 1);
		bot.IsBot = true;
		bot.Name = name;
		bot.Country = country;
		bot.Lang = "en";
		bot.CreatedMs = Rules.NowMs();
		Players.Add(bot);
	}

	public Player CreatePlayer() {
		Player player = new Player();
		_nextPlayer++;
		player.Id = "p" + _nextPlayer;
		player.Name = "Player " + _nextPlayer;
		player.AToken = NewToken();
		player.Coins = Rules.StartCoins;
		for (int i = 0; i < player.Boosters.Length; i++) {
			player.Boosters[i] = Rules.StartBoosters;
		}
		player.CreatedMs = Rules.NowMs();
		Players.Add(player);
		return player;
	}

	public string NewGameId() {
		_nextGame++;
		return "g" + _nextGame;
	}

	public Payment CreatePayment() {
		_nextPayment++;
		Payment payment = new Payment();
		payment.PaymentId = NewToken();
		payment.ShortId = _nextPayment.ToString();
		return payment;
	}

	public Player FindPlayer(string id) {
		return Players.Find(p => p.Id == id);
	}

	public Player FindByDevice(string deviceId) {
		return Players.Find(p => p.DeviceIds.Contains(deviceId));
	}

	/// <summary>Takes a Facebook user id or a "fb:&lt;id&gt;" service id.</summary>
	public Player FindBySocial(string id) {
		if (id != null && id.StartsWith("fb:")) {
			id = id.Substring(3);
		}
		return Players.Find(p => p.FacebookId != null && p.FacebookId == id);
	}

	public Player FindBySession(string token) {
		string id;
		if (token != null && Sessions.TryGetValue(token, out id)) {
			return FindPlayer(id);
		}
		return null;
	}

	public Game FindGame(string id) {
		return Games.Find(g => g.Id == id);
	}

	public static string NewToken() {
		return Guid.NewGuid().ToString("N");
	}
}
