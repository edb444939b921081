// Stand-in for the game's server: fixed numbers and catalogues, taken from the client's own tables
// (RankManager.cs, PriceList.cs, InnerProduct.cs, DailyBonusPopUp.cs, StarterPackPopUp.cs, WeekendSalePopUp.cs).
using System;
using System.Collections.Generic;

namespace GameServer;

public class InnerItem {
	public int Price;
	/// <summary>Server booster id granted, -1 for none (life refills happen on the client).</summary>
	public int Booster = -1;
	public int Quantity;
}

public class InAppItem {
	public int Usd;
	public int Coins;
	public long UnlimitedLivesMs;
	/// <summary>Booster counts granted, indexed by server booster id.</summary>
	public int[] Boosters = new int[Rules.BoosterCount];
}

public static class Rules {
	public const int CategoryCount = 6;
	public const int BoosterCount = 6;
	public const int BoxCount = 9;

	public const int StartCoins = 50;
	public const int StartBoosters = 1;

	public const long TurnTimeMs = 48L * 3600 * 1000;
	public const int MaxRounds = 25;
	public const int SuccessesPerTurn = 3;
	public const int GameTutorialCap = 20;
	public const int TutorialGameCount = 4;

	// RankManager.cs: experience per game end and per answer, times the league's multiplier.
	public const int XpWin = 300;
	public const int XpDraw = 200;
	public const int XpLose = 50;
	public const int XpWinTimeout = 150;
	public const int XpRight = 10;
	public const int XpWrong = 5;

	public const int StarsWin = 30;
	public const int StarsWinTimeout = 15;
	public const int StarsDraw = 10;

	// PriceList.cs
	public const int ChangeCategoryPrice = 5;
	public const int CoinsForFriend = 10;

	// RankManager.cs: lowest rank of each league 0..9.
	static readonly int[] LeagueRanks = { 0, 300, 400, 500, 700, 900, 1100, 1400, 1700, 2000 };

	public static readonly Dictionary<string, InnerItem> InnerProducts = new Dictionary<string, InnerItem>();
	public static readonly Dictionary<string, InAppItem> InAppProducts = new Dictionary<string, InAppItem>();

	/// <summary>DailyBonusPopUp.cs: the five day slots as (server booster id, quantity).</summary>
	public static readonly int[,] DailyGifts = { { 3, 1 }, { 5, 1 }, { 4, 2 }, { 1, 3 }, { 1, 3 } };

	static Rules() {
		InnerProducts["refill_lives"] = new InnerItem { Price = 9 };
		InnerProducts["refill_lives_small"] = new InnerItem { Price = 5 };
		addBooster("bomb", 0, 10);
		addBooster("doublechance", 1, 10);
		addBooster("extratime", 2, 4);
		addBooster("skip", 3, 8);
		addBooster("start_boxes", 4, 15);
		addBooster("start_xray", 5, 20);

		addCoins("coins_10", 10, 1);
		addCoins("coins_20", 20, 2);
		addCoins("coins_55", 55, 5);
		addCoins("coins_110", 110, 10);
		addCoins("coins_260", 260, 21);
		addCoins("coins_510", 510, 40);
		addCoins("coins_1300", 1300, 100);
		addCoins("weekend_sale", 10, 2);
		addCoins("weekend_sale_2", 50, 5).UnlimitedLivesMs = 3600 * 1000L;
		addCoins("weekend_sale_3", 100, 10).UnlimitedLivesMs = 3600 * 1000L;
		InAppItem starter = addCoins("starter_pack_6", 50, 6);
		starter.Boosters[0] = 3;
		starter.Boosters[1] = 3;
		starter.Boosters[4] = 3;
	}

	/// <summary>InnerProduct.cs: four tiers (coef, quantity) priced coef * base - 1.</summary>
	static void addBooster(string name, int booster, int basePrice) {
		int[,] tiers = { { 1, 1 }, { 2, 3 }, { 5, 9 }, { 9, 18 } };
		for (int i = 0; i < tiers.GetLength(0); i++) {
			InnerItem item = new InnerItem { Price = tiers[i, 0] * basePrice - 1, Booster = booster, Quantity = tiers[i, 1] };
			InnerProducts[name + "_x" + tiers[i, 1]] = item;
		}
	}

	static InAppItem addCoins(string id, int coins, int usd) {
		InAppItem item = new InAppItem { Coins = coins, Usd = usd };
		InAppProducts[id] = item;
		return item;
	}

	public static long NowMs() {
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	/// <summary>Experience at which a level starts: 0, 500, 1500, 3000, ... (each level is 500 * level long).</summary>
	public static int LevelStart(int level) {
		return 250 * level * (level - 1);
	}

	public static int Level(int experience) {
		int level = 1;
		while (experience >= LevelStart(level + 1)) {
			level++;
		}
		return level;
	}

	public static int League(int rank) {
		int league = 0;
		for (int i = 0; i < LeagueRanks.Length; i++) {
			if (rank >= LeagueRanks[i]) {
				league = i;
			}
		}
		return league;
	}

	/// <summary>RankManager.cs: league L multiplies experience by L + 1.</summary>
	public static int Multiplier(Player player) {
		return player.League + 1;
	}
}
