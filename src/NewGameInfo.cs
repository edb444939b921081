/*
 * Request body for a new game. Language and the random-opponent flag are always sent, and
 * opponentId only when set. randomOpponent defaults to true.
 */
using UnityEngine;


public class NewGameInfo : JSONSupport {

    public string lang;
    public string opponentId;
    public bool randomOpponent = true;

    public NewGameInfo() {}

    public override JSONObject toJSON() {
        JSONObject obj = new JSONObject ();
        obj.set ("randomOpponent", randomOpponent);
        obj.set ("lang", lang);

        if (opponentId != null) {
            obj.set ("opponentId", opponentId);
        }
        return obj;
    }
}
