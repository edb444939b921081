/*
 * Opens the "Capitulation" yes/no MessagePopUp. Closing the popup calls on_no, the same as
 * pressing No.
 */
using UnityEngine;

public class LoseGamePopUp
{
    public static void create(GameScene parent, CallbackVoid on_yes, CallbackVoid on_no, PopUp.Callback<MessagePopUp> callback = null)
    {
        MessagePopUp.Params my_params = new MessagePopUp.Params();
        my_params.title = Translation._("Capitulation");
        my_params.onClose = on_no;
        my_params.onYes = on_yes;
        my_params.onNo = on_no;

        // callback is optional and is passed on unchanged, so null is handed to
        // MessagePopUp.createPopUp as it is.
        MessagePopUp.createPopUp(parent, "LoseGamePopUp", my_params, callback);
    }
}
