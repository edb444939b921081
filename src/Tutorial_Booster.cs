/*
 * Runs the booster tutorial. start shows an overlay with the tutorial text, makes the tutorial's
 * booster button unlimited and blocks all other scene input. Skip, continue, or pressing that
 * booster each end it through onEnd. onEnd unblocks input, disables that booster on the panel and
 * drops all held references.
 */
using UnityEngine;

public class Tutorial_Booster 
{

	public static void startTutorial(GameScene scene, GameObject tutorial_prefab, BoosterPanel panel, TriviaTutorial tutorial_info)
    {
        new Tutorial_Booster
        {
            _scene = scene,
            _info = tutorial_info,
            _tutorialPrefab = tutorial_prefab,
            _panel = panel
        }.start();
    }
    
    private void onEnd()
    {
        // Three signals lead here and the overlay listeners stay attached, so the flag makes every
        // later call do nothing.
        if (ended)
        {
            return;
        }
		ended = true;
		// Only the button listener is removed here, because the button outlives the tutorial.
		_button.signalOnClick.RemoveListener(onBoosterClick);
        _blockGUI.unblockGUI();
        _panel.disableBooster(_info.boosterTutorial_id);
        _overlay.hide();
		_tutorialPrefab = null;
        _panel = null;
        _info = null;
        _scene = null;
        _overlay = null;
        _blockGUI = null;
    }


	private void onBoosterClick(Booster booster)
	{
		onEnd();
	}

    private void start()
    {
        _overlay = Tutorial.create(_scene, _tutorialPrefab);
        _overlay.tutorialText = _info.boosterTutorial_text;
        _overlay.signalSkipTutorialClick.AddListener(onEnd);
        _overlay.signalContinueTutorialClick.AddListener(onEnd);

		_button = _panel.getBoosterButton(_info.boosterTutorial_id);
		_button.signalOnClick.AddListener(onBoosterClick);
		_button.makeUnlimited();

        _blockGUI = new BlockGUI(_scene.gameObject);
        _blockGUI.ignoreLayer(_overlay.gameObject);
        _blockGUI.ignoreLayer(_button.gameObject);
    }
    private TriviaTutorial _info;
    private GameScene _scene;
    private GameObject _tutorialPrefab;
    private Tutorial _overlay;
    private BlockGUI _blockGUI;
	private BoosterPanel _panel;
	private BoosterButton _button;
	private bool ended = false;
}
