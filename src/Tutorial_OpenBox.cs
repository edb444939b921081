/*
 * Shows the open-box tutorial on BoxScene, leaving only the overlay and the box area clickable. A
 * box click, skip or continue ends it once, and ending also disables the scene's booster panel.
 */
using UnityEngine;

public class Tutorial_OpenBox 
{

	public static void startTutorial(BoxScene scene, TriviaTutorial tutorial_info)
    {
        new Tutorial_OpenBox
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
        _scene.boosterPanel.disablePanel();
        _info = null;
        _scene = null;
        _overlay = null;
        _blockGUI = null;
    }

    void start()
    {
        _overlay = Tutorial.create(_scene, _scene.tutorialOpenBox);
        _overlay.tutorialText = _info.boxTutorial_text;
        // The anonymous delegate drops the box id so the int signal can reach onEnd.
        _scene.signalOnBoxClick.AddListener(delegate(int box_id) { onEnd(); } );
        _overlay.signalSkipTutorialClick.AddListener(onEnd);
        _overlay.signalContinueTutorialClick.AddListener(onEnd);

        _blockGUI = new BlockGUI(_scene.gameObject);
        _blockGUI.ignoreLayer(_overlay.gameObject);
        _blockGUI.ignoreLayer(_scene.boxPlace.gameObject);
    }
    private TriviaTutorial _info;
    private BoxScene _scene;
    private Tutorial _overlay;
    private BlockGUI _blockGUI;
	private bool ended = false;
}
