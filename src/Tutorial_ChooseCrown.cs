/*
 * Shows the crown-choice tutorial over ChooseCrownScene, leaving only the overlay, the checkbox
 * group and the continue button clickable. Picking a checkbox, skip or continue ends it once,
 * after which the scene's continue arrows are created.
 */
using UnityEngine;

public class Tutorial_ChooseCrown 
{
	public static void startTutorial(ChooseCrownScene scene, TriviaTutorial tutorial_info)
    {
        new Tutorial_ChooseCrown
        {
            _scene = scene,
            _info = tutorial_info
        }.start();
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
        // The arrows appear only after the overlay is gone, whichever of the three ways closed it.
        _scene.createContinueArrows();
        _info = null;
        _scene = null;
        _overlay = null;
        _blockGUI = null;
    }

    void start()
    {
        _overlay = Tutorial.create(_scene, _scene.tutorialChooseCrown);
        _overlay.tutorialText = _info.chooseCrownTutorial_text;
        _scene._checkboxGroup.signalOnChanged.AddListener(onEnd);
        _overlay.signalSkipTutorialClick.AddListener(onEnd);
        _overlay.signalContinueTutorialClick.AddListener(onEnd);

        _blockGUI = new BlockGUI(_scene.gameObject);
        _blockGUI.ignoreLayer(_overlay.gameObject);
        _blockGUI.ignoreLayer(_scene._checkboxGroup.gameObject);
        _blockGUI.ignoreLayer(_scene._continueButton.gameObject);
    }
    private TriviaTutorial _info;
    private ChooseCrownScene _scene;
    private Tutorial _overlay;
    private BlockGUI _blockGUI;
	private bool ended = false;
}
