/*
 * Opens a "Free coins" popup showing the opponent's name and photo. Both the button and closing
 * start the share route, which posts a fixed coin-prize text and receives the caller's callback.
 */
using UnityEngine;

    public class ReferralFriendPopUp
{
	private static void share(CallbackSuccess callback) 
	{
		// This produces "x10 " followed by the translated word for coins.
		string share_prize_string = "x" + 10 + " " + Translation._("coins");

		ShareManager.Instance.shareWinPrize(share_prize_string, callback);
	}

    public static void create(GameScene parent, PlayerShort opponent, CallbackVoid callback)
    {
		// The same action is used for both close and button, so dismissing the popup also starts
		// the share.
		CallbackVoid active_button_action = delegate() 
        {
            ShareRoute.startShare(parent, share, callback);
        };


        MessagePopUp.Params option = new MessagePopUp.Params();
        option.title = Translation._("Free coins");
        option.message = opponent.name;
        
		option.onClose = active_button_action;
		option.onButtonClick = active_button_action;

        
        MessagePopUp.createPopUp(parent, "ReferralFriendPopUp", option, delegate(MessagePopUp popup) 
        {
            // Once the popup exists, its child prefab is instantiated as a player photo and given
            // the opponent to display.
            TriviaPlayerPhoto photo =  popup.childPrefab.create<TriviaPlayerPhoto>();
            photo.player = opponent;
        });
    }

}
