/*
 * Spends one booster by server id, flagged as starting or not. On success it updates the player
 * from the reply before returning the parsed result, and on failure it reports (false, null).
 */
using UnityEngine;


public class ApiBooster {
    public ApiBooster() {}

    public static void useBooster(int booster_server_id, bool is_starting, CallbackApiBoosterUse callback) {
        JSONObject obj = new JSONObject ();
        obj.set ("boosterId", booster_server_id);
        obj.set ("startingBooster", is_starting);
        Api.Instance.apiAuthRequest ("/play/eco/use-booster/", obj, delegate(bool success, JSONType json) {
            if (!success) {
                callback (false, null);
                return;
            }

            JSONObject data = json.toObject ();
            Api.Instance.updatePlayerFromResponse (data);
            BoosterUseResult result = JSONObject.read<BoosterUseResult>(data);
            callback(true, result);
        }, false);
    }
}
