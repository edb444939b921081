/*
 * Builds two variants of the "Error" popup on the same design. The retry variant sends the button
 * to on_retry and closing to on_close. The cancel variant labels the button "OK" and sends both
 * the button and closing to on_close.
 */
using UnityEngine;

public class NoInternetPopUp 
{
	public static void createWithRetry(GameScene parent, CallbackVoid on_retry, CallbackVoid on_close, PopUp.Callback<MessagePopUp> callback = null)
	{
		MessagePopUp.Params option = new MessagePopUp.Params();
		option.title = Translation._("Error");
		option.buttonTitle = Translation._("Retry");

		option.onClose = on_close;
		// onNo is left null, so a no button in the design would only hide the popup.
		option.onButtonClick = on_retry;

		MessagePopUp.createPopUp(parent, "NoInternetPopUp", option, callback);
	}

	public static void createWithCancel(GameScene parent, CallbackVoid on_close, PopUp.Callback<MessagePopUp> callback = null)
	{
		MessagePopUp.Params option = new MessagePopUp.Params();
		option.title = Translation._("Error");
		option.buttonTitle = Translation._("OK");

		option.onClose = on_close;
		option.onButtonClick = on_close;

		MessagePopUp.createPopUp(parent, "NoInternetPopUp", option, callback);
	}
}
