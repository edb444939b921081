/*
 * Loads the games list for a GamesListScene and redraws its three lists. Each startOnScene call
 * builds a fresh instance whose fields carry the scene, force flag and callback through the async
 * request. The cached list is used unless a refresh is forced.
 */
using UnityEngine;

public class UpdateGames
{
    GamesListScene _scene;
    CallbackVoid _callback;
    bool _force;

    UpdateGames() {}

    void showNoInternet()
    {
        // The pop-up's retry reruns updateGames with the same fields.
        NoInternetPopUp.createWithCancel(_scene, updateGames);
    }

    void onGamesResult(bool success, ApiGameList games)
    {
        if (!success)
        {
            showNoInternet();
        }
        else
        {
            rebuildGameGUI(games);
            if (_callback != null) _callback();
        }
    }

    void updateGames()
    {
        // On an inactive scene nothing is loaded and the callback is not called.
        if (!_scene.isActive)
            return;

        if (!_force && ApiGame.Instance.hasGamesInCache)
        {
            onGamesResult(true, ApiGame.Instance.cachedGameList);
            return;
        }

        _scene.loading.show();
        ApiGame.Instance.getGamesList(_force, delegate(bool success, ApiGameList games) 
        {
            _scene.loading.hide();
            onGamesResult(success, games);
        });
    }

    void rebuildGameGUI(ApiGameList list)
    {
        if (_scene == null || _scene.gameObject == null)
            return;
        _scene.gamesMyTurn.updateGamesList(list.myTurn);
        _scene.gamesOpponentTurn.updateGamesList(list.opponentTurn);
        _scene.gamesEnded.updateGamesList(list.ended);

        // Ended games do not count here: with zero my-turn and opponent-turn games but three ended
        // ones, the new-game hint is shown and the refresh button hidden.
        int size = list.myTurn.Count + list.opponentTurn.Count;
        if (size > 0)
        {
            _scene.newGameHint.gameObject.SetActive(false);
            _scene.refreshButton.gameObject.SetActive(true);
        }
        else
        {
            _scene.newGameHint.gameObject.SetActive(true);
            _scene.refreshButton.gameObject.SetActive(false);
        }
       
        _scene.scrollTable.Reposition();
    }

    public static void startOnScene(GamesListScene scene, bool force, CallbackVoid callback=null)
    {
        new UpdateGames()
        {
            _scene = scene,
            _callback = callback,
            _force = force            
        }.updateGames();
    }

    /// <summary>
    /// Casts the scene with as and never forces a refresh.
    /// </summary>
    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {        
        startOnScene(scene as GamesListScene, false, callback);
    }
}
