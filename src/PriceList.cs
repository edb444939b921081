/// <summary>
/// Integer constants for coin prices of boosters, refills and changing category, plus achievement
/// tiers, daily bonuses, weekend-sale and starter-pack coins, and the coin counts of every store
/// pack.
/// </summary>
public class PriceList
{
    /// <summary>
    /// Base prices that ProductId.defineBooster multiplies for each quantity tier.
    /// </summary>
    public const int BoosterBase_Bomb = 10;
    public const int BoosterBase_DoubleChance = 10;
    public const int BoosterBase_ExtraTime = 4;
    public const int BoosterBase_Skip = 8;

    public const int StartingBoosterBase_Boxes = 15;
    public const int StartingBoosterBase_XRay = 20;

    public const int Lives_Refill_Full = 9;
    public const int Lives_Refill_Half = 5;

    public const int ChangeCategory = 5;

    public const int Achievement_Tier1_A = 5;
    public const int Achievement_Tier1_B = 15;
    public const int Achievement_Tier1_C = 40;

    public const int Achievement_Tier2_A = 5;
    public const int Achievement_Tier2_B = 30;
    public const int Achievement_Tier2_C = 100;

    public const int CoinsFor1 = 10;
    /// <summary>
    /// Follows CoinsFor1 at compile time.
    /// </summary>
    public const int CoinsForFriend = CoinsFor1;

    /// <summary>
    /// Coins for the three weekend-sale products and the starter pack, registered as confirmation
    /// info in PaymentsManager.init.
    /// </summary>
    public const int WeekendSale1_Coins = 10;
    public const int WeekendSale2_Coins = 50;
    public const int WeekendSale3_Coins = 100;

    public const int StarterPack_Coins = 50;

    /// <summary>
    /// Coin counts of the seven packs, matched by position to the coins_ product ids in
    /// PaymentsManager.
    /// </summary>
    public const int BuyCoins1 = 10;
    public const int BuyCoins2 = 20;
    public const int BuyCoins5 = 55;
    public const int BuyCoins10 = 110;
    public const int BuyCoins21 = 260;
    public const int BuyCoins40 = 510;
    public const int BuyCoins100 = 1300;

    public const int DailyBonus_Day1 = 2;
    public const int DailyBonus_Day3 = 4;
    public const int DailyBonus_Day5 = 8;
}
