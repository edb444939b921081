/*
 * Wraps the two daily-bonus server calls. Each sends the device's UTC offset and turns the JSON
 * reply into a typed result, or a null/false callback on failure.
 */
using UnityEngine;
using System;

public class ApiBonus {

    public ApiBonus() {}

    /// <summary>
    /// Minutes of UTC minus local time, truncated: UTC+3 gives -180 and UTC-5 gives 300.
    /// </summary>
    private static JSONObject getMyTimezone () {
        int minutes = (int)(DateTime.UtcNow - DateTime.Now).TotalMinutes;
        JSONObject result = new JSONObject ();
        result.set ("timezone", minutes);
        return result;
    }

    public static void getDailyBonusStatus(CallbackDailyBonusStatus callback) {
        Api.Instance.apiAuthRequest ("/play/eco/daily_bonus/get_status/", getMyTimezone(), delegate(bool success, JSONType json) {
            if (!success) {
                callback(null);
                return;
            }

            DailyBonusStatus result = JSONObject.read<DailyBonusStatus> (json.toObject());
            callback(result);
        }, false);

    }

    public static void getDailyBonusDayReward(CallbackDailyBonusReward callback) {
        Api.Instance.apiAuthRequest ("/play/eco/daily_bonus/get_reward/", getMyTimezone(), delegate(bool success, JSONType json) {
            if (!success) {
                callback(false, null);
                return;
            }

            JSONObject obj = json.toObject ();
            // A delivered reply with success=false is reported like a failed request, and the
            // player is not updated.
            if (!obj.getBool("success")) {
                callback(false, null);
                return;
            }

            // Player state is updated from the reply before the reward is parsed and handed to the
            // caller.
            Api.Instance.updatePlayerFromResponse (obj);
            DailyBonusReward reward = JSONObject.read<DailyBonusReward> (obj);
            callback (true, reward);
        }, false);
    }
}
