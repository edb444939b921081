/*
 * Builds a yes/no MessagePopUp asking whether to accept a game that the given opponent started,
 * and puts the opponent's photo into the popup's child slot. Closing the popup counts as "no", so
 * on_no runs for both close and No.
 */
using UnityEngine;

public class ConfirmGamePopUp
{
    public static void create(GameScene parent, PlayerShort opponent, CallbackVoid on_yes, CallbackVoid on_no) {
        MessagePopUp.Params my_params = new MessagePopUp.Params();
        my_params.title = Translation._("Confirm game");
        my_params.message = Translation._("{name} has started the game with you. Would you like to play with this opponent?", new System.Collections.Generic.Dictionary<string, string>() { { "name", opponent.name } });
        my_params.onClose = on_no;
        my_params.onYes = on_yes;
        my_params.onNo = on_no;

        MessagePopUp.createPopUp(parent, "ConfirmGamePopUp", my_params, (MessagePopUp popup) =>{
            TriviaPlayerPhoto player_photo = popup.childPrefab.create<TriviaPlayerPhoto>();
            player_photo.player = opponent;
        });
    }
}
