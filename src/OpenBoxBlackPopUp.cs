/*
 * Shows what an opened box contains: a title, an optional hero name and a description, all tinted
 * with the content's color, next to a non-interactive Box view. createPopUp runs init, which fills
 * the labels and wires the continue button. Continue raises signalPlayButtonClick once and logs a
 * tutorial step if one is configured. It does not hide the popup.
 */
using System;
using UnityEngine;

public class OpenBoxBlackPopUp : PopUp {
    #region Properties

    [Header("OpenBoxBlackPopUp")]
    public Transform tutorialArrows;
    public CandyButton buttonContinue;
    public CandyLabel labelTitle; 
    public CandyLabel labelHero;
    public CandyLabel labelDescription; 
    public Box box; 
    OpenBoxBlackPopUp.Params _params;

    [NonSerialized]
    public SignalVoid signalPlayButtonClick = new SignalVoid();
    #endregion

    #region Protected members

    bool continue_clicked;

    void onPlayClick()
    {
        // Only the first click counts. The popup stays open, and closing it is up to the signal's
        // listener.
        if (continue_clicked)
        {
            return;
        }
        continue_clicked = true;
        if (_params.tutorial.showContinueBoxPopUpLogTutorial != null)
        {
            Statistics2.logTutorialStart(_params.tutorial.showContinueBoxPopUpLogTutorial);
        }
        signalPlayButtonClick.Invoke();
    }

    private void init(OpenBoxBlackPopUp.Params args)
    {
        _params = args;
        TriviaBox.ContentInfo content_info = _params.boxInfo.contentInfo;
        labelTitle.text = content_info.title;
        // A box with no hero gets an empty hero label, not the text left over from the prefab.
        if (content_info.hero != null)
        {
            labelHero.text = content_info.hero;
        }
        else
        {
            labelHero.text = "";
        }
        labelTitle.uilabel.color = content_info.color;
        labelHero.uilabel.color = content_info.color;
        labelDescription.text = content_info.description;
        // Marks the caller's TriviaBox as opened before handing it to the Box view, so the view
        // draws the opened state and the caller's object stays opened.
        _params.boxInfo.isOpened = true;
        box.boxInfo = _params.boxInfo;
        // The box is display-only here, so taps on it are disabled.
        box.isEnabled = false;
        buttonContinue.signalOnClick.AddListener(onPlayClick);
        if (_params.tutorial.showContinueBoxPopUp)
        {
            tutorialArrows.gameObject.SetActive(true);
        }
        else
        {
            tutorialArrows.gameObject.SetActive(false);
        }
    }

    public class Params {
        public TriviaBox boxInfo;
        public TriviaTutorial tutorial;
    }

    public static void createPopUp(GameScene parent, OpenBoxBlackPopUp.Params args, PopUp.Callback<OpenBoxBlackPopUp> callback) {      
        PopUp.openPopUp<OpenBoxBlackPopUp>(parent, "OpenBoxBlackPopUp", (OpenBoxBlackPopUp popup) => {
            popup.init(args);
            callback(popup);
		});
	}

    #endregion
}
