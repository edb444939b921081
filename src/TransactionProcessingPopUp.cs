/*
 * Opens a message popup titled "Purchase success!" in which both the button and closing run
 * on_close.
 */
using UnityEngine;

public class TransactionProcessingPopUp
{
	public static void create(GameScene parent, CallbackVoid on_close, PopUp.Callback<MessagePopUp> callback = null)
	{
		MessagePopUp.Params option = new MessagePopUp.Params();
		option.title = Translation._("Purchase success!");

		option.onClose = on_close;
		option.onButtonClick = on_close;

		MessagePopUp.createPopUp(parent, "TransactionProcessingPopUp", option, callback);
	}
}
