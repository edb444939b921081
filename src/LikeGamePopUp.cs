/*
 * Opens a "Rate the game" message popup in which both closing and the "no" choice run on_close,
 * and the main button runs on_like_click. Two persistent flags, shown and liked, are written as 1
 * and read with a default of 0, so they count as set only after a mark call.
 */
using UnityEngine;

public class LikeGamePopUp : MonoBehaviour
{

	private const string STORAGE_LIKE_SHOWN = "like.shown";
	private const string STORAGE_LIKE_LIKED = "like.liked";
    public static void create(GameScene parent, CallbackVoid on_close, CallbackVoid on_like_click, PopUp.Callback<MessagePopUp> callback = null)
    {
        MessagePopUp.Params option = new MessagePopUp.Params();
        option.title = Translation._("Rate the game");

		option.onClose = on_close;
		option.onButtonClick = on_like_click;
		option.onNo = on_close;

        MessagePopUp.createPopUp(parent, "LikeGamePopUp", option, callback);
    }

	public static void markLiked()
	{
		KeyValue.writeInt(STORAGE_LIKE_LIKED, 1);
	}
		
	public static void markShown()
	{
		KeyValue.writeInt(STORAGE_LIKE_SHOWN, 1);
	}

	public static bool isLiked()
	{
		return KeyValue.readInt(STORAGE_LIKE_LIKED, 0) > 0;
	}

	public static bool isShown()
	{
		return KeyValue.readInt(STORAGE_LIKE_SHOWN, 0) > 0;
	}
}
