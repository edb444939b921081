/// <summary>
/// Offers the starter pack popup when due, otherwise the weekend sale popup when due, otherwise
/// runs the callback at once.
/// </summary>
public class SalesRoute {
    public SalesRoute() {
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback) {
        if(StarterPackPopUp.isTimeToShowPopUp()) {
            StarterPackPopUp.showPopUp(scene, callback);
        } else if(WeekendSalePopUp.isTimeToShowPopUp()) {
            WeekendSalePopUp.showPopUp(scene, callback);
        } else {
            callback();
        }
    }
}
