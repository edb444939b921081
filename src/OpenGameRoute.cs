/*
 * Resolves a TriviaGame before it is opened. Only games in MyTurn mode are refetched from ApiGame
 * by id; others are passed back unchanged. A failed fetch shows a no-internet pop-up whose retry
 * repeats the request and whose cancel ends the route.
 */
using UnityEngine;

public class OpenGameRoute
{
    GameScene _scene;
    TriviaGame _game;
    CallbackApiGame _last_callback;

    public OpenGameRoute(GameScene scene)
    {
        _scene = scene;
    }

    void showNoInternet()
    {
        NoInternetPopUp.createWithRetry(_scene, apiGetGameDescription, cancel);
    }

    void apiGetGameDescription()
    {
        _scene.loading.show();
        ApiGame.Instance.getGameInfo(_game.id, delegate(bool success, TriviaGame game)
        {
            _scene.loading.hide();
            if (!success)
            {
                showNoInternet();
            }
            else
            {
                this.success(game);
            }
        });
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
        if (_last_callback != null)
            _last_callback(success, game);
        _last_callback = null;
        // Clearing _last_callback makes the route reusable.
        _game = null;
    }

    public void startOpenGameRoute(TriviaGame game, CallbackApiGame callback)
    {
        // A route already in progress rejects the new request with (false, null).
        if (_last_callback != null)
        {
            callback(false, null);
            return;
        }

        _last_callback = callback;
        _game = game;

        if (_game.mode != TriviaGameMode.MyTurn)
        {
            success(_game);
            return;
        }

        apiGetGameDescription();
    }
}
