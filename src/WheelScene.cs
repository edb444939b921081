/*
 * Sets up the screen between questions for a trivia game: round label, both players' info, score,
 * wheel and capitulate button. openGameScene is the entry point: it sends ended games to
 * EndedGameScene, and for any other game attaches its tutorial, may force the wheel category, and
 * loads this scene, whose init receives the Params. When the wheel stops, a category confirmation
 * route takes over. The back button and Escape return to the games list unless a wheel spin has
 * blocked the UI.
 */
using UnityEngine;

// Колесо с выбором категории и скоркард
public class WheelScene : GameScene
{
	public class Params
	{
		public TriviaGame game;
		public bool afterQuestion;
		public bool forceMoveToOpponent;
		public TriviaTutorial tutorial;
	}

	public GGButton buttonBack;
	public CandyLabel labelRound;
	public GamePlayerInfo infoWidgetMe;
	public GamePlayerInfo infoWidgetOpponent;
	public GameScore score;
	public Wheel wheel;
	public GGButton capitulateButton;
	[HideInInspector]
	Params _params;
	TriviaGame _game;
	public BoosterPanel boosterPanel;

	// Tutorials
	[Header("Tutorials")]
	public GameObject tutorialWheelSpin;
	public GameObject tutorialWheelScore;

	void init(Params scene_args)
	{
		this._params = scene_args;
		this._game = _params.game;

		this.labelRound.text = Translation._("Round") + " " + _game.round.ToString();
		this.infoWidgetMe.playerStatus = _game.me;

		// An opponent with no name gets a placeholder, written into the game object itself.
		if (_game.opponent.player.name == null || _game.opponent.player.name.Length == 0){
			_game.opponent.player.name = Translation._("Searching...");
		}
		
		this.infoWidgetOpponent.playerStatus = _game.opponent;
		score.game = _game;

		initWheel();
		this.boosterPanel.signalOnBoosterBuyClick.AddListener(onOpenBuyBoosterPopUp);

		createEndGameButton();
		// On the opponent's turn a popup is shown instead of the game confirmation route.
		if (this._game.mode == TriviaGameMode.OpponentTurn)
		{
			this.showOpponentTurnPopUp();
		}else{
			confirmGameIfNeeded();
		}
	}

	void initWheel()
	{
		// Only a game that can start the wheel gets a target category and listeners; otherwise the
		// wheel is made unclickable.
		if (this._game.canStartWheel){
			this.wheel.category = _game.nextMove.wheel;
			this.wheel.signalOnWheelEnd.AddListener(onWheelStopOnCategory);
			this.wheel.signalOnAnimationStarted.AddListener(onWheelStarted);
		}else{
			this.wheel.setClickable(false);
		}
	}

	void onWheelStopOnCategory(){
		ConfirmCategoryRoute.startConfirmCategoryRoute(this, _game, this._params.tutorial, ()=>{
		});
	}

	void onOpenBuyBoosterPopUp(Booster booster_id){
		buyBoosterRoute.startBuyBoosterRoute(booster_id, (bool success)=>{
		});
	}

	void onWheelStarted()
	{
		// Spinning locks back, boosters and capitulate; because onBackClick checks
		// buttonBack.isEnabled, Escape is ignored as well.
		this.blockUI();
		if (_params.tutorial.wheelLogTutorial != null){
			Statistics2.logTutorialStart(_params.tutorial.wheelLogTutorial);
		}
	}

	public void blockUI(){
		this.buttonBack.isEnabled = false;
		this.boosterPanel.disablePanel();
		this.capitulateButton.isEnabled = false;
	}

	void Start()
	{
		this.buttonBack.signalOnClick.AddListener (this.onBackClick);

		// At most one tutorial starts, and the spin tutorial comes first.
		if (_params.tutorial.wheelTutorial){
			Tutorial_WheelSpin.startTutorial(this, this._params.tutorial);
		}else if (_params.tutorial.wheelSceneScoreTutorial){
			Tutorial_WheelScore.startTutorial(this, this._params.tutorial);
		}
	}

	void onEndGameClick()
	{
		CapitulateRoute.startCapitulateRoute(this, _game, false, (bool success, TriviaGame game)=>{
			// On success the returned game goes back through openGameScene, which sends an ended
			// game to EndedGameScene.
			if (success){
				openGameScene(game);
			}
		});
	}

	void createEndGameButton()
	{
		if (_game.canLose){
			this.capitulateButton.signalOnClick.AddListener(onEndGameClick);

		}else{
			this.capitulateButton.gameObject.SetActive(false);
		}
	}

	void confirmGameIfNeeded()
	{
		if (! _game.me.confirmed){
			ConfirmGameRoute.startConfirmGameRoute(this, _game, ()=>{
			});
		}
	}

	void showOpponentTurnPopUp(){
		OpponentTurnBlackPopUp.OpponentTurnType popup_type = OpponentTurnBlackPopUp.OpponentTurnType.NormalTurn;
		// A forced move to the opponent changes only the popup's type.
		if (_params.forceMoveToOpponent){
			popup_type = OpponentTurnBlackPopUp.OpponentTurnType.ForcedTurn;
		}

		OpponentTurnBlackPopUp.Params popup_args = new OpponentTurnBlackPopUp.Params();
		popup_args.game = _game;
		popup_args.opponentTurnType = popup_type;
		popup_args.tutorial = _params.tutorial;
		OpponentTurnBlackPopUp.createPopUp(this, popup_args, (OpponentTurnBlackPopUp popup)=>{
			// OK on the popup acts like the back button.
			popup.signalOkButtonClick.AddListener(this.onBackClick);
		});
	}

	void onBackClick()
	{
		if (buttonBack.isEnabled){
			GamesListScene.openScene(null);
		}
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			onBackClick();
		}
	}

	static void openScene(Params args){
		openSceneAsync("WheelScene", delegate(WheelScene scene){
			scene.init(args);
		});
	}

	public static void openGameScene(TriviaGame game){
		// The tutorial is filled in by the overload below.
		openGameScene(new Params(){
			game = game,
		});
	}

	public static void openGameScene(Params args){
		if (args.game.mode == TriviaGameMode.Ended){
			EndedGameScene.openScene(new EndedGameScene.Params(){
				game = args.game,
				tutorial = TutorialSeries.getTutorialForEndedGame(args.game),
			});
		}else{
			args.tutorial = TutorialSeries.getTutorialForGame(args.game);

			// A tutorial can set where the wheel lands, but only when the game has a next move.
			if (args.tutorial.shouldForceWheelCategory && args.game.nextMove != null){
				args.game.nextMove.wheel = args.tutorial.forceWheelCategory;
			}

			openScene(args);
		}
	}
}
