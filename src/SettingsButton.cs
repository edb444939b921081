/*
 * A toggle for the music or sound setting, chosen by mode. It reads and writes the static
 * SoundManager flags and switches between the on and off icons.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
	public enum Mode
	{
		Music,
		Sound
	};

	public Mode				mode;

	public GGButton			button;
	public Sprite			spriteOn;
	public Sprite			spriteOff;

	public UI2DSprite		icon;

	void Start()
	{
		// The icon is redrawn only here and after this button's own clicks, so a change made
		// elsewhere appears only after one of those.
		refreshIcon();
		button.signalOnClick.AddListener(toggle);
	}

	void toggle() {
		settingValue = !settingValue;
		refreshIcon();
	}

	void refreshIcon() {
		if (settingValue)
		{
			icon.sprite2D = spriteOn;
		}
		else
		{
			icon.sprite2D = spriteOff;
		}
	}

	/// <summary>
	/// Music mode maps to isMusicOn; every other mode maps to isSoundOn.
	/// </summary>
	bool settingValue {
		get {
			if (mode == Mode.Music)
			{
				return SoundManager.isMusicOn;
			}
			else
			{
				return SoundManager.isSoundOn;
			}
		}
		set {
			if (mode == Mode.Music)
			{
				SoundManager.isMusicOn = value;
			}
			else
			{
				SoundManager.isSoundOn = value;
			}
		}
	}
}
