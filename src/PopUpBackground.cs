/*
 * Frames a popup with a title, plays optional open and close sounds, and relays the close button
 * as signalOnClose.
 */
using UnityEngine;

public class PopUpBackground : MonoBehaviour {
	public UILabel popUpTitle;
	
    public SignalVoid signalOnClose = new SignalVoid();
    
	public AudioClip soundOnOpen;
	public AudioClip soundOnClose;
	
    
	/// <summary>
	/// Write-only setter; with no title label the value is dropped.
	/// </summary>
	public string title {
		set { 
			if (popUpTitle != null) {
				popUpTitle.text = value;
			}
		}
	}

	public void onCloseClick() {
        signalOnClose.Invoke();
	}
	
	public void show() {
		if (soundOnOpen != null) {
			NGUITools.PlaySound(soundOnOpen);
		}
	}
	
	public void hide() {
		if (soundOnClose != null) {
			NGUITools.PlaySound(soundOnClose);
		}
	}
}
