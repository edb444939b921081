/*
 * Parses the reply to a booster use: whether it was used and how many remain.
 */
using UnityEngine;

public class BoosterUseResult : JSONSupport {

    public bool used;
    public int remaining;

    public BoosterUseResult() {

    }

    public override void fromJSON(JSONObject obj) {
        used = obj.getBool ("used");
        remaining = obj.getInt ("remaining");
    }
}
