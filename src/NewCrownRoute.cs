/*
 * When a league change is due, records it as shown and opens a popup with the player's league. OK
 * or close then opens the league tab of the rank popup, which receives the callback. Otherwise the
 * callback runs at once.
 */
using UnityEngine;

public class NewCrownRoute {
    public NewCrownRoute() {
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback) {
        CallbackVoid showLeaguePopUp = delegate {
            RankPopUp.showPopUp(scene, RankPopUp.Tab.League, callback);
        };

        if(LevelUpManager.Instance.isTimeToShowLeagueChange()) {
            int new_league = Api.Instance.currentPlayer.league;
            LevelUpManager.Instance.saveLeagueChangeWasShown();

            NewCrownPopUp.createPopUp(scene, new_league, ( NewCrownPopUp popup ) => {
                popup.signalOkClick.AddListener( ()=> {
                    showLeaguePopUp();
                });
                popup.signalOnClose.AddListener( ()=> {
                    showLeaguePopUp();
                });
            } );
        } else {
            callback();
            return;
        }
    }
}
