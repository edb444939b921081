/*
 * Wires a scene's messages button so each click opens the letter popup with an empty close
 * callback.
 */
using UnityEngine;

public class MessageButton : MonoBehaviour {
	
	public GGButton button;	
		
	public static void showMessageButton(GamesListScene scene) {
		scene.messagesButton.button.signalOnClick.AddListener(() => { 
			LetterPopUp.showPopUp(scene, () => {});
		});
	}
}
