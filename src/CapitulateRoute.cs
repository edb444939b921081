/*
 * Runs one surrender attempt for a game and reports the outcome through the callback. Unless asked
 * to skip, it first shows a lose-game popup; yes sends the lose request and no reports false.
 * While the request runs, a loading indicator covers the scene. A failed request shows a retry
 * popup whose retry resends and whose cancel reports false, and a successful one reports true with
 * the game the server returned.
 */
using UnityEngine;

public class CapitulateRoute {
    private CapitulateRoute() {
        // empty
    }

    GameScene _scene;
    TriviaGame _game;
    bool _no_ask;
    CallbackApiGame _callback;

    private void showPopUp() {
        LoseGamePopUp.create(
                             _scene,
                             onYes,
                             onNo
            );
    }

    private void sendApiCall() {
        _scene.loading.show();
        ApiGame.Instance.loseGame(_game, (bool success, TriviaGame game) => {
            _scene.loading.hide();
            if(!success) {
                showNoInternet();
            } else if (_callback != null) {
                _callback(true, game);
                // Cleared after use so the callback fires at most once, even if a later popup path
                // reaches onNo.
                _callback = null;
            }
        });
    }

    private void showNoInternet() {
        NoInternetPopUp.createWithRetry(
                                       _scene,
                                       sendApiCall,
                                       onNo
            );
    }

    private void onYes() {
        sendApiCall();
    }

    private void onNo() {
        if (_callback != null) {
            _callback(false, null);
            _callback = null;
        }
    }

    private void start() {
        if (_no_ask) {
            onYes();
        } else {
            showPopUp();
        }
    }

    public static void startCapitulateRoute(
                                           GameScene scene,
                                           TriviaGame game,
                                           bool no_ask,
                                           CallbackApiGame callback) {

        CapitulateRoute obj = new CapitulateRoute();
        obj._scene = scene;
        obj._game = game;
        obj._no_ask = no_ask;
        obj._callback = callback;

        obj.start();
    }
}
