/*
 * Lets the player pick an opponent from their game friends, or invite friends when there are none.
 * init reads FriendsManager.Instance.gameFriends and chooses the NoFriends or WithFriends layout.
 * Only in the WithFriends layout does it build one row per friend, and each row's click is routed
 * to onFriendChosen. Choosing a friend raises signalOnOpponentChosen with that player, and either
 * invite button raises signalOnInviteFriends. Both paths then hide the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChooseOpponentPopUp : PopUp {
    [Serializable]
    public class Layout : MultipleLayouts<Mode> {
    }
    public enum Mode
    {
        NoFriends,
        WithFriends
    }

    #region Properties
	public Layout layoutModes;
	
	public GameObject oneItemPrefab;
	public UIGrid friendsList;
	public UIPanel scrollViewPanel;
	public UIScrollView scrollView;
	public GGButton inviteFriendModeNoFriends;
	public GGButton inviteFriendModeFriends;
	
	[NonSerialized]
	[Header("ChooseOpponentPopUp config")]
	public SignalPlayerShort signalOnOpponentChosen =  new SignalPlayerShort();

    [NonSerialized]
    public SignalVoid signalOnInviteFriends =  new SignalVoid();

    #endregion

    #region Protected members

    List<PlayerShort> friends = new List<PlayerShort>();
	
	void Start() {
        // Puts the scroll list's panel one depth above the popup, so the friend rows draw over it.
        scrollViewPanel.depth = myDepth + 1;
        title = Translation._("Choose Opponent");
	}

	/// <summary>
	/// hideStarted makes a second row click, or one made while the popup is closing, do nothing.
	/// </summary>
	void onFriendChosen(PlayerShort player) {
        if (hideStarted)
        {
            return;
        }
        signalOnOpponentChosen.Invoke(player);
        hide();
    }

	/// <summary>
	/// Each call adds a fresh row for every friend and removes none, so calling it twice shows each
	/// friend twice.
	/// </summary>
	public void initFriends() {
        for (int i = 0; i < friends.Count; i++)
		{
            GameObject view_go = NGUITools.AddChild(friendsList.gameObject, oneItemPrefab);
			PlayWithFriendOneRow view = view_go.GetComponent<PlayWithFriendOneRow>();
			view.createPlayFriend(friends[i]);
			view.signalPlayerClick.AddListener(onFriendChosen);
			// Lets a drag on a row scroll the list instead of being swallowed by the row.
			view.dragScroll.scrollView = scrollView;
		}
		// Reposition lays the newly added rows out in the grid.
		friendsList.Reposition();
	}
	
	/// <summary>
	/// Unlike onFriendChosen, there is no hideStarted check here.
	/// </summary>
	void onInviteClick() {
		signalOnInviteFriends.Invoke();
		hide();
	}

    void init() {
        friends = FriendsManager.Instance.gameFriends;
		if (friends.Count == 0) {
			layoutModes.layout = Mode.NoFriends;			
		} else {
			layoutModes.layout = Mode.WithFriends;
			initFriends();
		}

		inviteFriendModeNoFriends.signalOnClick.AddListener(onInviteClick);
		inviteFriendModeFriends.signalOnClick.AddListener(onInviteClick);
    }

    public static void createPopUp(GameScene parent, PopUp.Callback<ChooseOpponentPopUp> callback) {
        PopUp.openPopUp<ChooseOpponentPopUp>(parent, "ChooseOpponentPopUp", (ChooseOpponentPopUp popup) =>
        {
            popup.init();
            callback(popup);
        });
    }

    #endregion
}
