/// <summary>
/// Runs the first-launch tutorial on the games list when the player's gameTutorialStep is 0, and
/// otherwise calls the route callback at once. While the tutorial is active, an overlay covers the
/// scene with only the new-game button clickable. Pressing that button starts a new game with
/// tutorial options and finishes without calling the callback. Skip or continue logs a skip and
/// calls the callback instead. _ended makes the first finishing path the only one that acts.
/// </summary>
public class Tutorial_ClickNewGame
{
    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        if (isTimeForTutorial())
        {
            startTutorial(scene as GamesListScene, callback);
        }
        else
        {
            callback();
        }
    }

    private static bool isTimeForTutorial()
    {
        return Api.Instance.currentPlayer.gameTutorialStep == 0;
    }

    private static void startTutorial(GamesListScene scene, CallbackVoid callback)
    {
        new Tutorial_ClickNewGame
        {
            _scene = scene,
            _callback = callback
        }.start();
    }

    private Tutorial_ClickNewGame()
    {
    }

    private void start()
    {
        Statistics2.logTutorialStart("1Lan-1 ShowNew");
        highlightNewGame();
    }

    private void success()
    {
        if (_ended)
        {
            return;
        }
        Statistics2.logTutorialStart("1Lan-2 ChooseGameType");
        // Tells the new-game popup to force a random opponent, hide the opponent choice and
        // highlight continue, and gives it its own log tag.
        NewGameRoute.Params new_game_params = new NewGameRoute.Params
        {
            tutorial = new NewGamePopUp.Tutorial
            {
                forceRandom = true,
                hideOpponent = true,
                highlightContinue = true,
                logTutorial = "1Lan-3 GameCreated"
            }
        };
        _scene.startNewGame(new_game_params);
        clean();
    }

    private void cancel()
    {
        if (_ended)
        {
            return;
        }
        Statistics2.logTutorialStart("1Lan-1 Skip");
        callCallback(false);
    }

    /// <summary>
    /// clean runs only when a callback was stored, right after calling it.
    /// </summary>
    private void callCallback(bool result)
    {
        if (_callback != null)
        {
            _callback();
            clean();
        }
    }

    private void clean()
    {
        _overlay.hide();
        _blockGUI.unblockGUI();
        _ended = true;
        // Clearing the hook stops later new-game presses from reaching this finished tutorial.
        _scene.hookNewGameClick = null;
        _callback = null;
        _blockGUI = null;
        _scene = null;
        _overlay = null;
    }

    private void onNewGameClick()
    {
        success();
    }

    private void highlightNewGame()
    {
        _overlay = Tutorial.create(_scene, _scene.tutorialNewGame);
        _overlay.tutorialText = Translation._("Hi, my name is Grace. I will be helping you during the game!");
        // The scene calls this hook on a new-game press, which is how the tutorial learns the
        // player followed it.
        _scene.hookNewGameClick = onNewGameClick;
        _overlay.signalSkipTutorialClick.AddListener(cancel);
        _overlay.signalContinueTutorialClick.AddListener(cancel);

        _blockGUI = new BlockGUI(_scene.gameObject);
        _blockGUI.ignoreLayer(_overlay.gameObject);
        _blockGUI.ignoreLayer(_scene.newGameButton.gameObject);
        // Hides both hero figures while the overlay is up.
        _scene.newGameHero1.gameObject.SetActive(false);
        _scene.newGameHero2.gameObject.SetActive(false);
    }

    private CallbackVoid _callback;
    private Tutorial _overlay;
    private BlockGUI _blockGUI;
    private GamesListScene _scene;
    private bool _ended;
}
