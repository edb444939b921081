/// <summary>
/// Handles confirming a game through a popup showing the opponent's player. Confirm sends the
/// request under a loading indicator. On failure a retry popup appears whose retry resends and
/// whose cancel returns to the confirm popup; on success the wheel scene opens for the returned
/// game and the callback runs. Cancel starts a capitulation without a second question. If it
/// succeeds, the same finish runs with the game it returned; otherwise the confirm popup is shown
/// again. The callback is called without a null check, so callers must pass one.
/// </summary>
public class ConfirmGameRoute {

    GameScene _scene;
    TriviaGame _game;
    CallbackVoid _callback;

    private ConfirmGameRoute() {
        // empty
    }

    private void showPopUp() {
        ConfirmGamePopUp.create(
            _scene,
            _game.opponent.player,
            onConfirm,
            onCancel
            );

    }

    private void onConfirm() {
        _scene.loading.show();
        ApiGame.Instance.confirmGame(_game, (bool success, TriviaGame game) => {
            _scene.loading.hide();

            if (!success) {
                showNoInternetOnConfirm();
            } else {
                finishWithGame(game);
            }
        });
    }

    private void onCancel() {
        CapitulateRoute.startCapitulateRoute(
                                            _scene,
                                            _game,
                                            true,
                                            onCapitulateResult
                                            );
    }

    private void finishWithGame(TriviaGame game) {
        WheelScene.openGameScene(game);
        _callback();
    }

    private void showNoInternetOnConfirm() {
        NoInternetPopUp.createWithRetry(
                                       _scene,
                                       onConfirm,
                                       showPopUp
            );
    }

    private void onCapitulateResult(bool success, TriviaGame game) {
        if (success) {
            finishWithGame(game);
        } else {
            showPopUp();
        }
    }

    public static void startConfirmGameRoute(
                                            GameScene scene,
                                            TriviaGame game,
                                            CallbackVoid callback
                                            ) {
        ConfirmGameRoute obj = new ConfirmGameRoute();

        obj._scene = scene;
        obj._game = game;
        obj._callback = callback;

        obj.showPopUp();
    }
}
