/*
 * Shows the final screen of a finished trivia game: a win, lose or draw title and sound, both
 * players, the score, experience and rank, and the heroes that fit the outcome. openScene loads
 * the scene and calls init. Start then runs the experience tutorial or the continue arrow,
 * depending on the tutorial flags. Back, Escape and Continue all lead to the games list, with
 * Continue going through the share route first. Rematch starts a new game against the same
 * opponent and opens it on success.
 */
using UnityEngine;
using Candy;

public class EndedGameScene : GameScene {
	public CandyLabel titleLabel;
	public CandyLabel descriptionLabel;
	public GGButton buttonBack;
	public CandyButton continueButton;
	public CandyButton rematchButton;
	public Transform rematchButtonTransform;

	public GamePlayerInfo infoWidgetMe;
	public GamePlayerInfo infoWidgetOpponent;
	
	public GameScore score;

	public Transform tutorialArrows;

	public Transform positiveHeroes;
	public Transform negativeHeroes;

	public Color colorWin;
	public Color colorLose;
	public Color colorDraw;

	public AudioClip soundWin;
	public AudioClip soundLose;

	public IconStatus experienceLabel;
	public IconStatus starLabel;
	
	private NewGameRoute _newGameRoute;

	/// <summary>
	/// Created on first use and reused after that.
	/// </summary>
	private NewGameRoute newGameRoute {
		get {
			if(_newGameRoute == null) {
				_newGameRoute = new NewGameRoute(this);
			}
			return _newGameRoute;
		}
	}

    [Header ("Tutorials")]
    public GameObject tutorialWinGame;
    private Params _params;
	private TriviaGame _game;

    /// <summary>
    /// Set on the first back or continue action, so later clicks and Escape presses do nothing.
    /// </summary>
    private bool back_click = false;

    public class Params {
        public TriviaGame game;
        public TriviaTutorial tutorial;
    }

    private void init(Params scene_args) {
        _params = scene_args;
        _game = _params.game;

        infoWidgetMe.playerStatus = _game.me;
        // A null or empty opponent name is replaced with a translated placeholder on the game
        // object itself, before the widget receives it.
        if(_game.opponent.player.name == null || _game.opponent.player.name.Length == 0) {
            _game.opponent.player.name = Translation._("Searching...");
        }
        infoWidgetOpponent.playerStatus = _game.opponent;

        score.game = _game;

        buttonBack.signalOnClick.AddListener(onBackClickNoShare);

		createTitle();

		continueButton.signalOnClick.AddListener(onBackClickShare);

        if(_game.canRematch) {
			rematchButtonTransform.gameObject.SetActive(true);
			rematchButton.signalOnClick.AddListener(onRematchClick);
		} else {
			rematchButtonTransform.gameObject.SetActive(false);
        }

		// Only an opponent win shows the negative heroes; a win or a draw shows the positive ones.
		if(_game.opponent.winner) {
			positiveHeroes.gameObject.SetActive(false);
			negativeHeroes.gameObject.SetActive(true);
		} else {
			positiveHeroes.gameObject.SetActive(true);
			negativeHeroes.gameObject.SetActive(false);
		}

		experienceLabel.create(_game.myExperience, IconStatus.IconStatusMode.ExperienceLavel);
		starLabel.create(_game.myRank, IconStatus.IconStatusMode.StarLabel);
    }

    private void switchScene() {
        GamesListScene.openScene();
    }

    private void onBackClickNoShare(){
        onBackClick(false);
    }
    private void onBackClickShare(){
        onBackClick(true);
    }

    private void share(CallbackSuccess callback){
        ShareManager.Instance.shareFinishGame(callback);
    }

    private void onBackClick(bool should_share){
        if(back_click) return;
        back_click = true;

        if(!should_share){
            switchScene();
            return;
        }
        ShareRoute.startShare(this, share, delegate{
            switchScene();
        });
    }

	/// <summary>
	/// The opponent's win is checked first, so if both winner flags were set the title would say
	/// lose. The description stays empty for end reasons other than the three listed.
	/// </summary>
	void createTitle() {
		string label = string.Empty;
        if(_game.opponent.winner) {
            titleLabel.uilabel.color = colorLose;
			label = Translation._("You lose!");
			NGUITools.PlaySound(soundLose);
        } else if(_game.me.winner) {
            titleLabel.uilabel.color = colorWin;
			label = Translation._("You won!");
			NGUITools.PlaySound(soundWin);
        } else {
            titleLabel.uilabel.color = colorDraw;
			label = Translation._("Draw!");
        }
        titleLabel.text = label;

        string description = string.Empty;
        if(_game.endReason == TriviaGame.EndReason.NobodyWonGame) {
            description = Translation._("You and your opponent have the same score");
        } else if(_game.endReason == TriviaGame.EndReason.OpponentNotConfirmed) {
            description = Translation._("Opponent has not confirmed the game");
        } else if(_game.endReason == TriviaGame.EndReason.MyNotConfirmed) {
            description = Translation._("You have not confirmed the game");
        }

        descriptionLabel.text = description;
    }

	void onRematchClick() {
		NewGameRoute.Params args = new NewGameRoute.Params();

        args.rematch = true;
        args.rematchGame = _game;

        // On failure the player stays on this screen.
        newGameRoute.startNewGameRoute(args, delegate(bool success, TriviaGame game){
            if(success) {
                WheelScene.openGameScene(game);
            }

            //in case of rematch - do nothing on error
        });
    }

	public void showContinueArrow() {
		tutorialArrows.gameObject.SetActive(true);
	}

    /// <summary>
    /// Reads _params, so init must have run before Start.
    /// </summary>
    void Start() {
        if(_params.tutorial.experienceAndStarsTutorial) {
			Tutorial_WinGame.startTutorial(this, _params.tutorial);
		} else if(_params.tutorial.endedGameContinueTutorial) {
			showContinueArrow();
		}

    }

    void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			onBackClickNoShare();
		}
    }
    
	public static void openScene(Params args) {
		GameScene.openSceneAsync<EndedGameScene>("EndedGameScene", delegate(EndedGameScene scene) {
			scene.init(args);
		});
	}
}
