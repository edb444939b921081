/*
 * Shows the wheel scene's score tutorial: an overlay with the info's hint text, and clicks blocked
 * everywhere in the scene but on the overlay and the score. Skip or continue ends it through
 * onEnd, which puts the layers back and removes the overlay.
 */
using UnityEngine;

public class Tutorial_WheelScore
{
    public static void startTutorial(WheelScene scene, TriviaTutorial tutorial_info)
    {
        new Tutorial_WheelScore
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
        // Set first, so a repeated end returns at once.
        ended = true;
        _blockGUI.unblockGUI();
        _overlay.hide();
        _info = null;
        _scene = null;
        _overlay = null;
        _blockGUI = null;
    }

    void start()
    {
        _overlay = Tutorial.create(_scene, _scene.tutorialWheelScore);
        _overlay.tutorialText = _info.wheelSceneScoreTutorial_text;
        _overlay.signalSkipTutorialClick.AddListener(onEnd);
        _overlay.signalContinueTutorialClick.AddListener(onEnd);

        _blockGUI = new BlockGUI(_scene.gameObject);
        _blockGUI.ignoreLayer(_overlay.gameObject);
        _blockGUI.ignoreLayer(_scene.score.gameObject);
    }
    private TriviaTutorial _info;
    private WheelScene _scene;
    private Tutorial _overlay;
    private BlockGUI _blockGUI;
    private bool ended = false;
}
