/*
 * Opens a yes/no "Notifications" popup in which closing counts as answering no.
 */
using UnityEngine;

public class NotificationPopUp
{
	public static void create(GameScene parent, CallbackVoid on_yes, CallbackVoid on_no)
	{
		MessagePopUp.Params main_params = new MessagePopUp.Params();
		main_params.title = Translation._("Notifications");

		main_params.onClose = on_no;
		main_params.onYes = on_yes;
		main_params.onNo = on_no;

		MessagePopUp.createPopUp(parent, "NotificationPopUp", main_params);
	}
}
