using UnityEngine;

using Signals;

/// <summary>
/// A click relay: onClick raises signalOnClick and then plays the click sound, if one is set.
/// isEnabled reads and writes the UIButton on the same object, which must be present.
/// </summary>
public class GGButton : MonoBehaviour
{
	[UnityEngine.Header("Params")]
	public AudioClip		onClickSound;

	UIButton				_button;

	public byte				disabledOpacity = 255;

	[UnityEngine.Header("Action")]
	public SignalVoid		signalOnClick = new SignalVoid();
	
	public void onClick()
	{
		signalOnClick.Invoke();
		
		if (onClickSound != null)
		{
			NGUITools.PlaySound(onClickSound);
		}
	}

	/// <summary>
	/// Found on first use and cached.
	/// </summary>
	UIButton button {
		get {
			if (_button == null)
			{
				_button = GetComponent<UIButton>();
			}
			return _button;
		}
	}
	
	public bool isEnabled {
		get {
			return button.isEnabled;
		}
		set {
			button.isEnabled = value;
		}
	}
}
