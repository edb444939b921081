/*
 * Tells the player that the turn has passed to the opponent, either forced after a run of correct
 * answers or after a wrong answer, and can notify the opponent. init sets the text for the turn
 * type, ticks the notify checkbox by default and may show a tutorial arrow. Start shows the
 * opponent's info. Continue optionally sends an end-turn request, then checks push permissions,
 * and only after both steps raises signalOkButtonClick.
 */
using System;
using UnityEngine;

public class OpponentTurnBlackPopUp : PopUp 
{
	#region Properties

	[Header ("OpponentTurnBlackPopUp")]
	public CandyLabel descriptionLabel;
	public CandyButton continueButton;
	public GamePlayerInfo opponentInfo;
	public CheckBox notifyCheckBox;
	public TutorialArrow tutorialArrow;
    OpponentTurnBlackPopUp.Params _params;

	[NonSerialized]
	public SignalVoid signalOkButtonClick = new SignalVoid();

    public enum OpponentTurnType {
        ForcedTurn,
        NormalTurn
    };
    #endregion

    #region Protected members

    public class Params {
        public TriviaGame game;
        public OpponentTurnType opponentTurnType;
        public TriviaTutorial tutorial;
	}

    bool ok_clicked;

    /// <summary>
    /// signalOkButtonClick fires only after PushPermissionRoute finishes its check, so listeners
    /// run after any permission prompt.
    /// </summary>
    void askForPushAndContinue() {
        PushPermissionRoute.checkPushPermissions(parentScene, () => {
            signalOkButtonClick.Invoke();
        });
    }

    void onOkClick() {
        // ok_clicked blocks repeat clicks while the request or the permission check is still
        // pending. The popup itself is never hidden here.
        if (ok_clicked) {
            return;
        }
        ok_clicked = true;
        bool notify_opponent = false;
        if (notifyCheckBox.isChecked()) {
            notify_opponent = true;
        }

        if (notify_opponent) {
            // The loading indicator covers the request and is hidden in its callback before the
            // permission check begins.
            parentScene.loading.show();            
            RequestsManager.Instance.sendEndTurnRequest(_params.game.opponent.player, () =>{
                parentScene.loading.hide();
                askForPushAndContinue();
                
            });
        } else {
            askForPushAndContinue();
            
        }
    }

    void init(OpponentTurnBlackPopUp.Params args)
    {
        _params = args;
        if (_params.opponentTurnType == OpponentTurnType.ForcedTurn)
        {
            descriptionLabel.text = Translation._("The turn goes to the opponent because you answered correctly a lot of questions one after another.");
        }
        else
        {
            descriptionLabel.text = Translation._("The turn goes to the opponent because you have given the wrong answer.");
        }
        continueButton.signalOnClick.AddListener(onOkClick);
        // Notifying the opponent is on by default and can be unticked by the player.
        notifyCheckBox.check();
        if (_params.tutorial.opponentTurnContinueTutorial)
        {
            initContinueArrow();
        }
    }

    void initContinueArrow()
    {
        tutorialArrow.gameObject.SetActive(true);
    }
	
	void Start ()
	{
        // Reads _params, so init, which createPopUp runs, must come before Start.
        opponentInfo.playerStatus = _params.game.opponent;
	}

	public static void createPopUp(GameScene parent, OpponentTurnBlackPopUp.Params args, PopUp.Callback<OpponentTurnBlackPopUp> callback)
    {
        PopUp.openPopUp<OpponentTurnBlackPopUp>(parent, "OpponentTurnBlackPopUp", (OpponentTurnBlackPopUp popup) =>
        {
            popup.init(args);
            callback(popup);
        });
	}
	#endregion
}
