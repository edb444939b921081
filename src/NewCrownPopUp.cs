/*
 * Announces a new crown, or league, in the same way the level-up popup does. createPopUp stores
 * the league number, which defaults to 1, and Start shows it on the crown sprite. The OK button
 * starts the share route, hides the popup, and raises signalOkClick only when the share route
 * completes.
 */
using System;
using UnityEngine;

public class NewCrownPopUp : PopUp {
    private int new_league = 1;

    #region Properties

    [Header("NewCrownPopUp config")]
    public CandyButton okButton;
    public RankCrown crownSprite;

    [NonSerialized]
    public SignalVoid signalOkClick = new SignalVoid();

    #endregion

    #region Protected members

    /// <summary>
    /// Used as the share action for ShareRoute.startShare, and shares the league that Start
    /// displayed.
    /// </summary>
    private void share(CallbackSuccess callback)
    {
        ShareManager.Instance.shareNewLeague(new_league, callback);
    }

    void Start() {
        title = Translation._("New Crown");
        crownSprite.league = new_league;
        okButton.signalOnClick.AddListener(onOkClick);
    }
    void onOkClick()
    {
        if (hideStarted)
        {
            return;
        }
        ShareRoute.startShare(parentScene, share, () =>
        {
            signalOkClick.Invoke();
        });
        hide();
    }

    public static void createPopUp(GameScene parent, int new_league, PopUp.Callback<NewCrownPopUp> callback) {
        PopUp.openPopUp<NewCrownPopUp>(parent, "NewCrownPopUp", (NewCrownPopUp popup) =>{
            popup.new_league = new_league;
            callback(popup);
        });
    }
       
    #endregion
}
