/*
 * Shows a rate-the-game popup at most once per player and ends by running the callback. The mini
 * route skips it on a fresh start, below tutorial step RateMe_MinGameTutorial, or once it was
 * shown or rated, and marks it shown before opening. Accepting marks it rated and opens the store
 * page for GameConfig.PackageId; declining just ends.
 */
using UnityEngine;

public class RateMiniRoute {
    GameScene _scene;
    CallbackVoid _callback;

    private RateMiniRoute() {
        // empty
    }

    private void onEnd() {
        if (_callback != null) {
            _callback();

            // avoid circular reference and allow GC to delete objects
            _callback = null;
            _scene = null;
        }
    }

    private void startRate() {
        RateGamePopUp.markRated();

        IsPackageInstalled.openStore(GameConfig.PackageId);

        onEnd();
    }

    private void start() {
        RateGamePopUp.create(_scene, onEnd, startRate);
    }

    public static bool isTimeToShow() {
        int step = Api.Instance.currentPlayer.gameTutorialStep;
        if(step < GameStory.RateMe_MinGameTutorial) return false;
        if(RateGamePopUp.isShown()) return false;
        if(RateGamePopUp.isRated()) return false;
        return true;
    }

    public static void startRateRoute(GameScene scene, CallbackVoid callback) {
        RateMiniRoute obj = new RateMiniRoute();
        obj._scene = scene;
        obj._callback = callback;
        obj.start();
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback) {
        if(!args.freshStart && isTimeToShow()) {
            RateGamePopUp.markShown();
            startRateRoute(scene, callback);
        } else {
            callback();
        }
    }
}
