/*
 * Lazily created shared instance for two friend endpoints: looking up players by service ids and
 * redeeming a referral token.
 */
using UnityEngine;
using System.Collections.Generic;

public class ApiFriends {

    private static ApiFriends _instance = null;

    public ApiFriends() {}

    /// <summary>
    /// Sends the ids as one JSON array and reads back PlayerShort records. When the request fails,
    /// the callback gets false with an empty list instead of null.
    /// </summary>
    public void getFriendsInfoByServiceIds(List<string> ids, CallbackApiPlayersShort callback) {
        JSONObject obj = new JSONObject ();
        obj.set ("ids", JSONArray.toArray (ids));
        Api.Instance.apiAuthRequest ("/play/friends/", obj, delegate(bool success, JSONType result) {
            List<PlayerShort> friends = new List<PlayerShort> ();
            JSONArray result_array = result.toArray ();
            if (success) {
                friends = JSONArray.read<PlayerShort> (result_array);
            }
            callback (success, friends);
        }, false);
    }

    public void useReferralToken(string token, CallbackSuccess callback) {
        JSONObject obj = new JSONObject ();
        obj.set ("token", token);
        Api.Instance.apiAuthRequest ("/play/friends-ref/", obj, delegate(bool success, JSONType json) {
            if (!success) {
                callback (false);
                return;
            }

            JSONObject data = json.toObject ();
            // Player data in the reply is applied before the callback, so callers see updated
            // state once they receive true.
            Api.Instance.updatePlayerFromResponse (data);

            callback (true);
        }, false);
    }

    public static ApiFriends Instance {
        get {
            if (ApiFriends._instance == null) {
                ApiFriends._instance = new ApiFriends ();
            }
            return ApiFriends._instance;
        }
    }
}
