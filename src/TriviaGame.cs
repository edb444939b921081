/// <summary>
/// Turns a server game record into client state: scores, crowns, players, timing, tutorial ids,
/// whose turn it is and, for finished games, an end reason and a rematch flag. fromJSON must run
/// after the current player is known, because me.player is set to Api.Instance.currentPlayer by
/// reference instead of being read from the record. The next move is parsed only when it is this
/// client's turn.
/// </summary>
public class TriviaGame : JSONSupport
{
	public enum EndReason
	{
		Unknown,
		MyWonTimeout,
		OpponentWonTimeout,
		MyWon,
		OpponentWon,
		NobodyWonGame,
		OpponentNotConfirmed,
		MyNotConfirmed
	}
	
	public string id;
	
	public int round;
	
	public TriviaGameMode mode;
	
	public TriviaNextMove nextMove;
	
	public TriviaGame.EndReason endReason;
	
	public TriviaGamePlayerStatus opponent = new TriviaGamePlayerStatus();
	
	public TriviaGamePlayerStatus me = new TriviaGamePlayerStatus();
	
	public int timeLeft = 10000;
	
	public bool canRematch;
	
	public bool canLose;
	
	public int tutorialId = -1;
	
	public int tutorialQuestionId = -1;

	public string gameLang;
	
	public int updated;
	
	/// <summary>
	/// True only on this client's turn with a parsed next move. fromJSON never sets nextMove in any
	/// other mode.
	/// </summary>
	public bool canStartWheel
	{
		get
		{
			return this.mode == TriviaGameMode.MyTurn && this.nextMove != null;
		}
	}
	
	public int myRank;
	
    public int myExperience;

    public override void fromJSON(JSONObject obj)
    {
        this.id = obj.getString("id");
        this.round = obj.getInt("round");
        this.me.crowns.fromJSON(obj.getArray("my_crowns"));
        this.opponent.crowns.fromJSON(obj.getArray("opponent_crowns"));
        this.me.player = Api.Instance.currentPlayer;
        this.opponent.player.fromJSON(obj.getObject("opponent"));
        this.me.score = obj.getInt("my_score");
        this.opponent.score = obj.getInt("opponent_score");
        this.timeLeft = obj.getInt("time_left");
        this.canLose = obj.getBool("can_lose");
        this.myRank = obj.getInt("my_rank");
        myExperience = obj.getInt("my_exp");
        this.gameLang = obj.getString("lang");
        // The server time is in milliseconds, and dividing by 1000 gives seconds. For example,
        // 125999 becomes 125, because integer division drops the remainder.
        this.updated = (int)(obj.getLong("updated") / 1000L);
        // The tutorial ids stay at -1 unless the record carries "tutorial".
        if (obj.hasKey("tutorial"))
        {
            this.tutorialId = obj.getInt("tutorial");
            this.tutorialQuestionId = obj.getInt("question_id");
        }
        bool finished = obj.getBool("finished");
        bool myWin = obj.getBool("my_win");
        bool oppWin = obj.getBool("opp_win");
        this.me.winner = myWin;
        this.opponent.winner = oppWin;
        bool myConfirmed = obj.getBool("my_confirmed");
        bool oppConfirmed = obj.getBool("opp_confirmed");
        this.me.confirmed = myConfirmed;
        this.opponent.confirmed = oppConfirmed;
        // The end reason is picked from the win flags. If neither side won, an unconfirmed me is
        // checked first, then an unconfirmed opponent, and otherwise nobody won. If someone won,
        // "timeout" selects the timeout variant. For example, my_win false, opp_win false,
        // my_confirmed true and opp_confirmed false give OpponentNotConfirmed.
        if (finished)
        {
            this.mode = TriviaGameMode.Ended;
            if (!myWin && !oppWin)
            {
                if (!myConfirmed)
                {
                    this.endReason = TriviaGame.EndReason.MyNotConfirmed;
                }
                else if (!oppConfirmed)
                {
                    this.endReason = TriviaGame.EndReason.OpponentNotConfirmed;
                }
                else
                {
                    this.endReason = TriviaGame.EndReason.NobodyWonGame;
                }
            }
            else
            {
                // "timeout" is read only when one side won.
                if (obj.getBool("timeout"))
                {
                    if (myWin)
                    {
                        this.endReason = TriviaGame.EndReason.MyWonTimeout;
                    }
                    else
                    {
                        this.endReason = TriviaGame.EndReason.OpponentWonTimeout;
                    }
                }
                else if (myWin)
                {
                    this.endReason = TriviaGame.EndReason.MyWon;
                }
                else
                {
                    this.endReason = TriviaGame.EndReason.OpponentWon;
                }
            }
            // A rematch is offered only after a regular win, loss or draw against an opponent with
            // a known id. Timeout and confirmation endings leave canRematch false.
            if (this.endReason == TriviaGame.EndReason.MyWon || this.endReason == TriviaGame.EndReason.OpponentWon || this.endReason == TriviaGame.EndReason.NobodyWonGame)
            {
                if (this.opponent.player.playerId != null)
                {
                    this.canRematch = true;
                }
            }
        }
        else
        {
            if (obj.getBool("my_turn"))
            {
                this.mode = TriviaGameMode.MyTurn;
            }
            else
            {
                this.mode = TriviaGameMode.OpponentTurn;
            }
        }
        // nextMove stays null in every other mode, which keeps canStartWheel false.
        if (this.mode == TriviaGameMode.MyTurn && obj.hasKey("next_move"))
        {
            this.nextMove = JSONObject.read<TriviaNextMove>(obj.getObject("next_move"));
        }
    }
}
