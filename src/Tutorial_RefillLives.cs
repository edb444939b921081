/*
 * Shown once, the first time the lives pop-up opens with no lives left: it points at the refill
 * button, and that first refill is given by the tutorial instead of being bought; the route that
 * opened the pop-up then goes on as after a close.
 */
using UnityEngine;

public class Tutorial_RefillLives
{
	const string ShownKey = "tutorial_refill_lives";

	public static bool isTimeToShow()
	{
		LifeManager lives = LifeManager.Instance;
		return KeyValue.readInt(ShownKey, 0) == 0 && !lives.isUnlimitedLives() && lives.lifeQuantity == 0;
	}

	public static void showRefillLivesTutorial(LivesPopUp popup)
	{
		KeyValue.writeInt(ShownKey, 1);
		new Tutorial_RefillLives
		{
			_popup = popup
		}.start();
	}

	void onRefill()
	{
		LifeManager.Instance.makeLivesFull();
		_popup.signalOnClose.Invoke();
		onEnd();
	}

	void onEnd()
	{
		if (ended)
		{
			return;
		}
		ended = true;
		_blockGUI.unblockGUI();
		_overlay.hide();
		_popup.hookRefillLives = null;
		_popup = null;
		_overlay = null;
		_blockGUI = null;
	}

	void start()
	{
		_overlay = Tutorial.create(_popup.parentScene, _popup.tutorialRefill);
		_overlay.tutorialText = Translation._("Out of lives? Your first refill is free!");
		_overlay.signalSkipTutorialClick.AddListener(onEnd);
		_overlay.signalContinueTutorialClick.AddListener(onEnd);
		_popup.hookRefillLives = onRefill;

		_blockGUI = new BlockGUI(_popup.gameObject);
		_blockGUI.ignoreLayer(_overlay.gameObject);
		foreach (CandyButton button in _popup.refillButtons)
		{
			_blockGUI.ignoreLayer(button.gameObject);
		}
	}
	private LivesPopUp _popup;
	private Tutorial _overlay;
	private BlockGUI _blockGUI;
	private bool ended = false;
}
