/*
 * Shows a like-us popup at most once per player and ends by running the callback. The mini route
 * skips it on a fresh start or when isTimeToShow is false, and marks it shown before opening.
 * Accepting marks it liked, opens the page and ends; declining just ends.
 */
using UnityEngine;

public class LikeMiniRoute {
    GameScene _scene;
    CallbackVoid _callback;

    private LikeMiniRoute() {
        // empty
    }

    private void onEnd() {
        // Runs the callback only once; later calls find it null and do nothing.
        if (_callback != null) {
            _callback();

            // avoid circular reference and allow GC to delete objects
            _callback = null;
            _scene = null;
        }
    }

    private void startLike() {
        LikeGamePopUp.markLiked();

        likeGroup("YOUR_FB_PAGE_ID");

        onEnd();
    }

    private void likeGroup(string group_id) {
        // Uses the app URL when its scheme or package is detected, otherwise the web address.
        if (IsPackageInstalled.canUseUrlSchema("fb://") || IsPackageInstalled.isPackageInstalled("com.facebook.katana")) {
            Application.OpenURL("fb://page/" + group_id);
        } else {
            Application.OpenURL("https://www.facebook.com/" + group_id + "/");
        }
    }

    private void start() {
        LikeGamePopUp.create(_scene, onEnd, startLike);
    }

    public static bool isTimeToShow() {
        int step = Api.Instance.currentPlayer.gameTutorialStep;
        // Shown only for tutorial steps from LikeMe_MinGameTutorial up to 13; step 14 or above
        // returns false.
        if (step < GameStory.LikeMe_MinGameTutorial ) return false;
        if (step >= 14) return false;
        if (LikeGamePopUp.isShown()) return false;
        if (LikeGamePopUp.isLiked()) return false;
        return true;
    }

    public static void startLikeRoute(GameScene scene, CallbackVoid callback) {
        LikeMiniRoute obj = new LikeMiniRoute();
        obj._scene = scene;
        obj._callback = callback;
        obj.start();
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback) {
        if(!args.freshStart && isTimeToShow()) {
            LikeGamePopUp.markShown();
            startLikeRoute(scene, callback);
        } else {
            callback();
        }
    }
}
