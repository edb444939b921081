/*
 * Announces a new player level. The OK button offers to share it through ShareRoute before the
 * popup closes. createPopUp stores the level number on the popup inside the open callback, and
 * Start shows it and wires the button. The value defaults to 1 if it was never set.
 */
using System;
using UnityEngine;

public class LevelUpPopUp : PopUp
{
    int new_level_number = 1;
  
    #region Properties

    [Header("LevelUpPopUp config")]
    public CandyButton okButton;
    public PlayerLevel playerLevel;

    [NonSerialized]
    public SignalVoid signalOkClick = new SignalVoid();
    #endregion

    #region Protected members

    void Start() {
        title = Translation._("Level Up");

        okButton.signalOnClick.AddListener(onOkClick);
        playerLevel.level = new_level_number;
    }

    /// <summary>
    /// Passed to ShareRoute.startShare as the share action, and reports its outcome through the
    /// given callback.
    /// </summary>
    void share(CallbackSuccess callback)
    {
        ShareManager.Instance.shareLevelUp(new_level_number, callback);
    }

    void onOkClick()
    {
        if (hideStarted)
        {
            return;
        }
        // signalOkClick fires from the share route's completion callback, not here. The popup is
        // hidden at once without waiting for it.
        ShareRoute.startShare(parentScene, share, () =>
        {
            signalOkClick.Invoke();
        });
        hide();
    }

    public static void createPopUp(GameScene parent, int new_level_number, PopUp.Callback<LevelUpPopUp> callback) {
        PopUp.openPopUp<LevelUpPopUp>(parent, "LevelUpPopUp", (LevelUpPopUp popup) =>{
            popup.new_level_number = new_level_number;
            callback(popup);
        });
    }

    #endregion
}
