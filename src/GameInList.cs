/*
 * Fills one row of the games list from a TriviaGame. Setting game colors the row by isOdd, creates
 * the flag, two player photos and the score from child prefabs, and writes the round, time-left
 * and result labels. It also hooks the row's button so a click raises signalOnGameClick with that
 * game. isOdd must be set before game, since the setter reads it at once. The round, time and
 * result labels are optional and are skipped when null.
 */
using UnityEngine;
using System;

public class GameInList : MonoBehaviour
{
    private const int ONE_MINUTE = 60;
    private const int ONE_HOUR = 60 * 60;
    private const int DAY = 24 * 60 * 60;

    public Color oddBackground;
    public Color evenBackground;
    public UI2DSprite background;
    public bool isOdd;
	
    public ChildPrefab prefabFlag;
	public ChildPrefab prefabMyPhoto;
	public ChildPrefab prefabOpponentPhoto;
    public ChildPrefab prefabScore;
    public UIDragScrollView dragScrollview;
    public CandyLabel labelRound;
    public CandyLabel labelTimeLeft;
    public CandyLabel labelResult;

    private TriviaGame _game;
    [NonSerialized] public SignalTriviaGame signalOnGameClick = new SignalTriviaGame();

    public TriviaGame game
    {
        set
        {
            _game = value;
            updateWidget();
        }
    }

    private void updateWidget()
    {
        // The button's default and hover colors are set to the row's background, so the row keeps
        // its stripe color when hovered.
        UIButton uiButton = GetComponent<UIButton>();
        if (isOdd)
        {
            background.color = oddBackground;
            uiButton.defaultColor = oddBackground;
            uiButton.hover = oddBackground;
        }
        else
        {
            background.color = evenBackground;
            uiButton.defaultColor = evenBackground;
            uiButton.hover = evenBackground;
        }

        PlayerFlag flag = prefabFlag.create<PlayerFlag>();
        flag.flag = _game.opponent.player.country;

        TriviaPlayerPhoto my_photo = prefabMyPhoto.create<TriviaPlayerPhoto>();
		my_photo.saveToCache = true;
    	my_photo.player = _game.me.player;

    	TriviaPlayerPhoto opponent_photo = prefabOpponentPhoto.create<TriviaPlayerPhoto>();
		opponent_photo.saveToCache = true;
    	opponent_photo.player = _game.opponent.player;

    	GameScore game_score = prefabScore.create<GameScore>();
		game_score.style = GameScore.Style.GamesList;
    	game_score.game = _game;

        if (labelRound != null)
        {
            labelRound.text = Translation._("Round") + " " + _game.round.ToString();
        }

        if (labelTimeLeft != null)
        {
            labelTimeLeft.text = getTimeLeftText();
        }

        setStatusText();
        GGButton button = GetComponent<GGButton>();
    	button.signalOnClick.AddListener( onClick );
    }

    private void setStatusText()
    {
        // Only ended games get a result. The opponent's winner flag is checked first, and when
        // neither side won the row shows a draw in the lose color.
        if ((labelResult != null) && (_game.mode == TriviaGameMode.Ended))
        {
            if (_game.opponent.winner)
            {
                labelResult.text = Translation._("You lose!");
                labelResult.uilabel.color = GameScore.GamesListLoseColor;
            }
            else if (_game.me.winner)
            {
                labelResult.text = Translation._("You win!");
                labelResult.uilabel.color = GameScore.GamesListWinColor;
            }
            else
            {
                labelResult.text = Translation._("Draw!");
                labelResult.uilabel.color = GameScore.GamesListLoseColor;
            }
        }
    }

    private void onClick()
	{
		signalOnGameClick.Invoke( _game );
	}

    private string getTimeLeftText()
    {
        return convertTimeToPlay(_game.timeLeft);
    }

    /// <summary>
    /// Picks one of four forms by the largest whole unit. A day or more gives a fixed string, and
    /// hours 1 to 23 pick a plural-form key. Minutes are written after the text. Anything under 60
    /// seconds, zero or negative gives the few-seconds text, since integer division there yields
    /// zero or less.
    /// </summary>
    private string convertTimeToPlay(int time_to_play_in_sec)
    {
        string time_to_play = string.Empty;
        if (time_to_play_in_sec / DAY > 0)
        {
            time_to_play = Translation._("2 days more to move");
        }
        else if ((time_to_play_in_sec / ONE_HOUR) > 0)
        {
            int hours = time_to_play_in_sec / ONE_HOUR;
            time_to_play = hours + string.Empty;
            time_to_play += " ";
            // Hours are 1 to 23 here, so the teen check hits only 11, 12 and 13. 21 picks the
            // singular form, 2 to 4, 14, 22 and 23 the 2-4 form, and the rest the 5-9 form. For
            // example, 7200 s gives hours 2 and the text "2 " plus the 2-4 key.
            if ((hours % 100 == 11) ||  (hours % 100 == 12) ||  (hours % 100 == 13))
            {
                time_to_play += Translation._("hours to move-11_13");
            }
            else if (hours % 10 == 1)
            {
                time_to_play += Translation._("hour to move");
            }
            else if ((hours % 10 == 2) || (hours % 10 == 3) || (hours % 10 == 4))
            {
                time_to_play += Translation._("hours to move-2_4");
            }
            else
            {
                time_to_play += Translation._("hours to move-5_9");
            }
        }
        else if ((time_to_play_in_sec / ONE_MINUTE) > 0)
        {
            // Minutes come after the label text, so 125 s gives the text, a space, then 2.
            time_to_play += Translation._("minutes left to play");
            time_to_play += " ";
            time_to_play += (time_to_play_in_sec / ONE_MINUTE);
        }
        else
        {
            time_to_play = Translation._("few seconds left to play");
        }
        return time_to_play;
    }
}
