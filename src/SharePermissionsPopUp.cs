/*
 * Opens a "Share" popup: yes runs on_ask_permissions, while no and closing both run on_skip.
 */
using UnityEngine;

public class SharePermissionsPopUp
{
	public static void create(GameScene parent, CallbackVoid on_skip, CallbackVoid on_ask_permissions)
	{
		MessagePopUp.Params option = new MessagePopUp.Params();
		option.title = Translation._("Share");

		option.onYes = on_ask_permissions;
		option.onNo = on_skip;
		option.onClose = on_skip;

		// The open callback is empty; all behavior comes from the params.
		MessagePopUp.createPopUp(parent, "SharePermissionsPopUp", option, delegate(MessagePopUp popup) 
			{

			});
	}
}
