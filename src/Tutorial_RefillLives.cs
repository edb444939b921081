/*
 * Shown while the player's tutorial step is at most GameStory.RefillLives_MaxGameTutorial, when the
 * lives pop-up opens with no lives left: it points at the refill button and ends when that button
 * is clicked, on skip or continue, or when the pop-up closes; a refill is then bought as usual.
 */
using UnityEngine;

public class Tutorial_RefillLives
{
    public static bool isTimeToShow()
    {
        LifeManager lives = LifeManager.Instance;
        int step = Api.Instance.currentPlayer.gameTutorialStep;
        return step <= GameStory.RefillLives_MaxGameTutorial && !lives.isUnlimitedLives() && lives.lifeQuantity == 0;
    }

    public static void showRefillLivesTutorial(LivesPopUp popup)
    {
        new Tutorial_RefillLives
        {
            _popup = popup
        }.start();
    }

    void onRefill()
    {
        LivesPopUp popup = _popup;
        onEnd();
        popup.signalRefillLivesClick.Invoke();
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
        _overlay.tutorialText = Translation._("Out of lives? Refill them here!");
        _overlay.signalSkipTutorialClick.AddListener(onEnd);
        _overlay.signalContinueTutorialClick.AddListener(onEnd);
        _popup.hookRefillLives = onRefill;
        _popup.signalOnClose.AddListener(onEnd);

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
