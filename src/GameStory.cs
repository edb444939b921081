/// <summary>
/// Integer thresholds named per feature, such as rate-me, daily bonus, starter pack, weekend sale,
/// invites and sending lives; refilling lives has a maximum, and the rest are minimums.
/// </summary>
public class GameStory
{
	public const int RefillLives_MaxGameTutorial = 5;

	public const int RateMe_MinGameTutorial = 3;
	public const int LikeMe_MinGameTutorial = 5;
	public const int LikeMe_MinGameTutorial_Second = 14;
	public const int Achievement_MinGameTutorial = 8;
	public const int DailyBonus_MinGameTutorial = 6;
	public const int StarterPack_Sticker_MinGameTutorial = 0;
	public const int StarterPack_PopUp_MinGameTutorial = 1;
	public const int WeekendSale_Sticker_MinGameTutorial = 6;
	public const int WeekendSale_PopUp_MinGameTutorial = 7;
	public const int InviteFriends_MinGameTutorial = 7;
	public const int SendLives_MinGameTutorial = 12;
}
