/// <summary>
/// Deletes closed games on the server under a loading indicator, then refreshes the games list
/// through UpdateGames with the callback. A failure shows a retry popup: retry deletes again,
/// cancel calls the callback directly.
/// </summary>
public class DeleteClosedGames {
    GamesListScene _scene;
    CallbackVoid _callback;

    private DeleteClosedGames() {
        // empty
    }

    private void showNoInternet() {
        NoInternetPopUp.createWithRetry(_scene, deleteGames, _callback);
    }

    private void deleteGames() {
        _scene.loading.show();
        ApiGame.Instance.deleteClosedGames((bool success) => {
            _scene.loading.hide();
            if(!success) {
                showNoInternet();
            } else {
                UpdateGames.startOnScene(_scene, true, _callback);
            }
        });
    }

    public static void startDeleteClosedGames(GamesListScene scene, CallbackVoid callback) {
        DeleteClosedGames obj = new DeleteClosedGames();
        obj._scene = scene;
        obj._callback = callback;

        obj.deleteGames();
    }

}
