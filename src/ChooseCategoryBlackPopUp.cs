/*
 * Shows the category picked for the next round with the player's performance in it, and lets the
 * player either play it or swap it for coins or a rewarded video. createPopUp opens the prefab and
 * runs init before handing the popup to the caller, who then subscribes to the three signals. init
 * reads the tutorial flags first, because they change both the layout mode and which change
 * buttons appear. The click handlers share one flag, so only the first of play, coin change or
 * video change takes effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChooseCategoryBlackPopUp : PopUp
{
    #region Properties

    [Header("ChooseCategoryBlackPopUp")]
    public List<CategorySprite> categorySprites;
    public CategoryLabel categoryLabel;
    public CandyLabel performanceLabel;
    public CandyButton playButton;

    public CandyButton changeQuestionButton;
    public CandyButton changeQuestionButtonCoins;
    public CandyButton changeQuestionButtonVideo;
    /// <summary>
    /// Set only by init. The click handlers dereference it, so the popup must be opened through
    /// createPopUp.
    /// </summary>
    ChooseCategoryBlackPopUp.Params _params;

    public ChooseCategoryBlackPopUp.Layout layoutModes;
    public ChooseCategoryBlackPopUp.LayoutChangeMode layoutChangeModes;


    [NonSerialized]
    public SignalVoid signalPlayButtonClick = new SignalVoid();

    [NonSerialized]
    public SignalVoid signalOnChangeCategory = new SignalVoid();

    [NonSerialized]
    public SignalVoid signalOnChangeCategoryRewarded = new SignalVoid();

    public Transform continueTutorial;

    /// <summary>
    /// Set from the tutorial in init. Either flag hides the plain change button and forces the
    /// NoVideo layout.
    /// </summary>
    bool no_change_category, no_change_category_hide;

    public enum Mode
    {
        Normal,
        BestCategory,
        WorstCategory
    };

    [Serializable]
    public class Layout : MultipleLayouts<Mode> {
    }

    [Serializable]
    public class LayoutChangeMode : MultipleLayouts<CangeMode> {
    }

    public enum CangeMode
    {
        NoVideo,
        Video
    }

    #endregion

    #region Protected members

    public class Params
    {
        public Category category;
        public TriviaTutorial tutorial;
        public CategoryPerformance performance;
    }

    #endregion

    #region Public members

    /// <summary>
    /// Shared by all three click handlers, so a second click on any button, or on another button,
    /// is ignored.
    /// </summary>
    bool finished_popup;

    private void init(ChooseCategoryBlackPopUp.Params args)
    {
        _params = args;

        // Clearing isWorstCategory writes to the caller's performance object, so the layout below
        // can only become BestCategory or Normal while the tutorial blocks changing.
        if (_params.tutorial.disableChangeCategory)
        {
            _params.performance.isWorstCategory = false;
            no_change_category = true;
        }
        if (_params.tutorial.hideChangeCategory)
        {
            _params.performance.isWorstCategory = false;
            no_change_category_hide = true;
        }

        Category category = _params.category;
        categoryLabel.category = category;
        foreach (CategorySprite sprite in categorySprites)
        {
            sprite.category = category;
        }

        // The performance value is substituted into the translated template, so a value of 72
        // shows "Your performance: 72%".
        performanceLabel.text = Translation._("Your performance: {performance}%", new Dictionary<string, string>() { { "performance", _params.performance.performance.ToString() } });

        // Best is checked before worst, so a category flagged as both gets the BestCategory
        // layout.
        if (_params.performance.isBestCategory)
        {
            layoutModes.layout = Mode.BestCategory;
        }
        else if (_params.performance.isWorstCategory)
        {
            layoutModes.layout = Mode.WorstCategory;
        }
        else
        {
            layoutModes.layout = Mode.Normal;
        }

        changeQuestionButton.signalOnClick.AddListener(onChangeCategoryClick);
        changeQuestionButtonCoins.signalOnClick.AddListener(onChangeCategoryClick);
        changeQuestionButtonVideo.signalOnClick.AddListener(onChangeCategoryRewarded);
        playButton.signalOnClick.AddListener(onPlayClick);
        // Both coin buttons show the same price, ProductId.ChangeQuestion.coinsPrice.
        int price = ProductId.ChangeQuestion.coinsPrice;
        changeQuestionButton.setCoinsQuantity(price);
        changeQuestionButtonCoins.setCoinsQuantity(price);

        // Only the plain change button is hidden here. changeQuestionButtonCoins is left to the
        // change-mode layout.
        if (no_change_category_hide || no_change_category)
        {
            changeQuestionButton.gameObject.SetActive(false);
        }

        // The Video layout requires that neither tutorial flag is set and that
        // CategoryManager.canUseChangeRewarded() returns true. In every other case NoVideo is
        // used.
        if (!no_change_category && !no_change_category_hide && CategoryManager.canUseChangeRewarded())
        {
            layoutChangeModes.layout = CangeMode.Video;
        }
        else
        {
            layoutChangeModes.layout = CangeMode.NoVideo;
        }

        if (_params.tutorial.showContinueCategoryTutorial)
        {
            continueTutorial.gameObject.SetActive(true);
        }
        else
        {
            continueTutorial.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike the change handlers, this one does not call hide. Closing after play is left to
    /// whoever listens to signalPlayButtonClick.
    /// </summary>
    void onPlayClick()
    {
        if (finished_popup)
        {
            return;
        }
        finished_popup = true;
        if (_params.tutorial.confirmCategoryLogTutorial != null)
        {
            Statistics2.logTutorialStart(_params.tutorial.confirmCategoryLogTutorial);
        }
        signalPlayButtonClick.Invoke();
    }

    void onChangeCategoryRewarded() {
        if (finished_popup)
        {
            return;
        }
        finished_popup = true;
        signalOnChangeCategoryRewarded.Invoke();
        hide();
    }

    void onChangeCategoryClick()
    {
        if (finished_popup)
        {
            return;
        }
        finished_popup = true;
        signalOnChangeCategory.Invoke();
        hide();
    }

    //выбранная категория, инфомация про перфоманс
    public static void createPopUp(GameScene parent, ChooseCategoryBlackPopUp.Params args, PopUp.Callback<ChooseCategoryBlackPopUp> callback)
    {
        // init runs before the caller's callback, so the callback sees a fully configured popup.
        PopUp.openPopUp<ChooseCategoryBlackPopUp>(parent, "ChooseCategoryBlackPopUp", (ChooseCategoryBlackPopUp popup) =>
        {
            popup.init(args);
            callback(popup);
        });
    }

    #endregion
}
