/*
 * Shows the end-of-game tutorial on experience and stars: an overlay with the info's hint, and
 * clicks blocked in the scene except on the overlay and the experience and star labels. Skip or
 * continue ends it through onEnd, which also shows the scene's continue arrow.
 */
using UnityEngine;

public class Tutorial_WinGame
{
    public static void startTutorial(EndedGameScene scene, TriviaTutorial tutorial_info)
    {
        new Tutorial_WinGame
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
        // Happens only on the first end, because the ended flag stops any later call before this
        // point.
        _scene.showContinueArrow();
        _info = null;
        _scene = null;
        _overlay = null;
        _blockGUI = null;
    }

    void start()
    {
        _overlay = Tutorial.create(_scene, _scene.tutorialWinGame);
        _overlay.tutorialText = _info.experienceAndStarsTutorial_text;
        _overlay.signalSkipTutorialClick.AddListener(onEnd);
        _overlay.signalContinueTutorialClick.AddListener(onEnd);

        _blockGUI = new BlockGUI(_scene.gameObject);
        _blockGUI.ignoreLayer(_overlay.gameObject);
        _blockGUI.ignoreLayer(_scene.experienceLabel.gameObject);
        _blockGUI.ignoreLayer(_scene.starLabel.gameObject);
    }
    private TriviaTutorial _info;
    private EndedGameScene _scene;
    private Tutorial _overlay;
    private BlockGUI _blockGUI;
    private bool ended = false;
}
