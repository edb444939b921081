/// <summary>
/// Drives the new-game flow as a chain of pop-ups and callbacks that ends in one CallbackApiGame
/// call. startNewGameRoute first makes sure a life can be used, showing the lives pop-up if needed.
/// A rematch copies language and opponent from the old game; otherwise the new-game pop-up runs,
/// followed by the opponent chooser when a random opponent is not picked. The route then spends a
/// life and calls ApiGame.newGame; on failure it returns the life and offers a retry. Cancel and
/// success both go through callCallback, which clears the state so the route can run again.
/// </summary>
public class NewGameRoute 
{
    public class Params
    {
        public bool rematch;
        public TriviaGame rematchGame;
        public NewGamePopUp.Tutorial tutorial;
        public bool forceRandomPlayer;
    }

    GameScene _scene;

    /// <summary>
    /// While this is non-null a route is running, and a second startNewGameRoute is rejected at
    /// once with (false, null).
    /// </summary>
    CallbackApiGame _last_callback;
    Params _params;
    NewGameInfo _game_params;

    public NewGameRoute(GameScene scene)
    {
        _scene = scene;
    }

    void cancel()
    {
        callCallback(false, null);
    }

    void success(TriviaGame game)
    {
        callCallback(true, game);
    }

    void callCallback(bool success, TriviaGame game)
    {
        // The callback runs before the fields are cleared, so starting a new route from inside it
        // is still rejected as busy.
        if (_last_callback != null)
            _last_callback(success, game);
        _last_callback = null;

        _params = null;
        _game_params = null;
    }

    public void startNewGameRoute(Params route_params, CallbackApiGame callback)
    {
        if (_last_callback != null)
        {
            callback(false, null);
            return;
        }

        _last_callback = callback;
        _params = route_params;
        checkIfCanShowNewGamePopUp();
    }

    void showNewGamePopUp()
    {
        if (_params.rematch)
        {
            // A rematch skips the pop-up and reuses the old game's language, with its opponent
            // fixed.
            TriviaGame old_game = _params.rematchGame;
            _game_params = new NewGameInfo();
            _game_params.lang = old_game.gameLang;
            _game_params.randomOpponent = false;
            _game_params.opponentId = old_game.opponent.player.playerId;
            useLifeWithParams();
            return;
        }


        NewGamePopUp.Params p = new NewGamePopUp.Params();
        if (_params.tutorial != null)
            p.tutorial = _params.tutorial;
        p.forceRandomPlayer = _params.forceRandomPlayer;
        NewGamePopUp.createPopUp(_scene, p, delegate(NewGamePopUp popup) 
        {
            popup.signalOnNewGame.AddListener(onNewGame);
            popup.signalOnClose.AddListener(cancel);
        });
    }

    void onNewGame(NewGamePopUp.Result result)
    {
        _game_params = new NewGameInfo();
        _game_params.lang = result.lang;
        _game_params.randomOpponent = result.randomOpponent;
        // A non-random choice goes through the opponent chooser first; a random one moves straight
        // to spending a life.
        if (!_game_params.randomOpponent)
        {
            chooseOpponent();
        }
        else
        {
            useLifeWithParams();
        }
       
    }

    void useLifeWithParams()
    {
        _scene.livesRoute.startUseLifeRoute(delegate(bool success) 
        {
            if (success)
                apiCreateNewGameWithParams();
            else
                cancel();
        });
    }

    void chooseOpponent()
    {
        ChooseOpponentPopUp.createPopUp(_scene, delegate(ChooseOpponentPopUp popup)
        {
            popup.signalOnOpponentChosen.AddListener(onOpponentChosen);
            popup.signalOnClose.AddListener(onNoOpponentChosen);
            // Returning from the invite-friends screen is handled like closing the chooser with no
            // opponent.
            popup.signalOnInviteFriends.AddListener(delegate() 
            {
                InviteFriends.showInviteFriends(_scene, onNoOpponentChosen);
            });
        });
    }

    void onNoOpponentChosen()
    {
        onOpponentChosen(null);
    }

    void onOpponentChosen(PlayerShort opponent)
    {
        if (opponent != null)
        {
            _game_params.opponentId = opponent.playerId;
            useLifeWithParams();
        }
        else
        {
            // With no opponent, forceRandomPlayer is set and the new-game pop-up is reopened,
            // receiving that flag in its params.
            _params.forceRandomPlayer = true;
            showNewGamePopUp(); //! BACK TO NEW GAME
        }
    }

    void showNoInternetPopUp()
    {
        // Retry reruns useLifeWithParams with the same _game_params, spending a life again after
        // the failed attempt returned one.
        NoInternetPopUp.createWithRetry(_scene, useLifeWithParams, cancel);
    }

    void apiCreateNewGameWithParams()
    {
        _scene.loading.show();
        ApiGame.Instance.newGame(_game_params, delegate(bool success, TriviaGame game) 
        {
            _scene.loading.hide();
            if (!success)
            {
                LivesRoute.returnLife();
                showNoInternetPopUp();
            }
            else
            {
                // A non-negative tutorialId is logged as a tutorial start, for example tutorialId
                // 2 gives "Game-2".
                if (game.tutorialId >= 0)
                    Statistics2.logTutorialStart("Game-" + game.tutorialId);
                Statistics2.logFlowPoint("Game", "New-Game");

                this.success(game);
            }
        });
    }

    void checkIfCanShowNewGamePopUp()
    {

        if (LivesRoute.canUseLife())
        {
            showNewGamePopUp();
        }
        else
        {
            // After the lives pop-up closes, availability is checked again: if a life is now
            // available the check repeats, otherwise the route cancels.
            _scene.livesRoute.startShowLifePopUpRoute(delegate(bool success)
            {
                if (LivesRoute.canUseLife())
                    checkIfCanShowNewGamePopUp();
                else
                    cancel();
            });
        }
    }
}
