/// <summary>
/// When a level-up is due, records it as shown, opens a popup with the player's current level and
/// logs it. OK or close then runs the callback. Otherwise the callback runs at once.
/// </summary>
public class LevelUpRoute {
    public LevelUpRoute() {
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback) {
        if(LevelUpManager.Instance.isTimeToShowLevelUp()) {
            int new_level = Api.Instance.currentPlayer.level;
            LevelUpManager.Instance.saveLevelUpWasShown();

            LevelUpPopUp.createPopUp(scene, new_level, ( LevelUpPopUp popup ) => {
                popup.signalOkClick.AddListener( () => {
                    callback();
                });
                popup.signalOnClose.AddListener( () => {
                    callback();
                });
            } );
            Statistics2.logLevelUp(new_level);



        } else {
            callback();
            return;
        }
    }
}
