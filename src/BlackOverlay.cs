/*
 * Dims the screen behind popups by fading a widget in and out, and forwards clicks on it only
 * while it counts as shown.
 */
using UnityEngine;

public class BlackOverlay : MonoBehaviour {
	
    public bool shownOnCreate = false;
    
	[SerializeField]
	UTweenable node;
	[SerializeField]
	UTweenManager tween;
    
    [System.NonSerialized]
    public SignalVoid signalOnClick = new SignalVoid();
    
    bool _is_shown = false;
	public float targetAlpha = 0.6f;

	void Awake() {
        // With shownOnCreate the overlay fades in from the start; otherwise it stays inactive
        // until show is called.
        if (!shownOnCreate) {
    		gameObject.SetActive(false);  
        } else {
            show();
        }
	}
 
	public void show() {
        _is_shown = true;
		gameObject.SetActive(true);
		tween.stopAllActions(node);
		tween.runAction(node, UTweenAction.FadeToWidget(0.2f, targetAlpha));
	}	

	/// <summary>
	/// The object stays active after the fade to 0.
	/// </summary>
	public void hide() {
        _is_shown = false;
		tween.stopAllActions(node);
		tween.runAction(node, UTweenAction.FadeToWidget(0.2f, 0));	
	}

	public void onClick() {
        // A click during or after the fade-out is ignored because _is_shown is already false.
        if (_is_shown) {
            signalOnClick.Invoke();
        }
	}
}
