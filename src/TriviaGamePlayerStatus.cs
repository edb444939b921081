/// <summary>
/// Per-side game state: player, score, win and confirmation flags, and crowns.
/// </summary>
public class TriviaGamePlayerStatus
{
	public PlayerShort player = new PlayerShort();
	
	public int score;
	
	public bool winner;
	
	public bool confirmed;
	
	public TriviaCategoryCrowns crowns = new TriviaCategoryCrowns();
}
