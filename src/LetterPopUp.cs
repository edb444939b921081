/*
 * Lists pending life requests from RequestsManager in two message rows and switches between an
 * empty and a filled layout. The send and accept rows each post their request list through
 * RequestsManager behind a loading indicator, then rebuild the rows from the updated lists. Invite
 * buttons raise signalOnInvite and close the popup; showPopUp uses that signal to open the
 * invite-friends flow and then reopen this popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LetterPopUp : PopUp 
{
	[Header("LetterPopUp config")]
	public List<CandyButton> inviteButtons;
	public Layout layoutModes;
	public UIGrid incomingGrid;
	public IncomingMessageRow sendLives;
	public IncomingMessageRow acceptLives;

	[Serializable]
	public class Layout : MultipleLayouts<Mode> {}

	public enum Mode 
	{
		NoMessages, Messages
	}
	[NonSerialized] public SignalVoid signalOnInvite = new SignalVoid();

	void Start()
	{
		title = Translation._("Messages");

		foreach (CandyButton button in inviteButtons)
		{
			button.signalOnClick.AddListener(onInviteClick);
		}

		sendLives.signalOnActionClick.AddListener (onSendClick);
		acceptLives.signalOnActionClick.AddListener (onAcceptClick);

		updateMessages();
	}

	void onSendClick()
	{
		// The loading overlay stays up until the request callback runs; the callback ignores
		// success and refreshes in either case.
		parentScene.loading.show();
		RequestsManager.Instance.askLiveAccept (
			RequestsManager.Instance.askForLivesRequests, 
			delegate(bool success) 
			{
				parentScene.loading.hide();
				updateMessages();
			});
	}

	void onAcceptClick()
	{
		parentScene.loading.show();
		RequestsManager.Instance.sendLivesAccept (
			RequestsManager.Instance.sendLiveRequests, 
			delegate(bool success) 
			{
				parentScene.loading.hide();
				updateMessages();
			});
	}

	private void updateMessages()
	{
		List<SocialRequests.ObjectRequest> ask_requests = RequestsManager.Instance.askForLivesRequests;
		List<SocialRequests.ObjectRequest> send_requests = RequestsManager.Instance.sendLiveRequests;

		// The empty layout is chosen only when both lists are empty; for example, 0 asks and 2
		// sends still gives Messages.
		if(ask_requests.Count + send_requests.Count == 0)
		{
			layoutModes.layout = Mode.NoMessages;
		}
		else
		{
			layoutModes.layout = Mode.Messages;
		}

		sendLives.updateList(IncomingMessageRow.MessageType.Send, ask_requests);
		acceptLives.updateList(IncomingMessageRow.MessageType.Accept, send_requests);

		// The grid is repositioned after both rows are refilled, so its layout reflects the new
		// row contents.
		incomingGrid.Reposition();
	}

	public void onInviteClick()
	{
		// Clicks that arrive after hiding has begun are ignored, so the invite signal fires at
		// most once per hide.
		if (!hideStarted)
		{
			signalOnInvite.Invoke();
			hide();
		}		
	}

	private static void createPopUp(GameScene parent, PopUp.Callback<LetterPopUp> callback)
	{
		openPopUp<LetterPopUp>(parent, "LetterPopUp", callback);
	}

	public static void showPopUp(GameScene parent, CallbackVoid callback)
	{
		createPopUp(parent, delegate(LetterPopUp popup) 
		{
			popup.signalOnClose.AddListener(
				delegate() 
				{
					callback();
				});

			popup.signalOnInvite.AddListener(
				delegate() 
				{
					// When invite-friends finishes, showPopUp is called again with the same parent
					// and callback, so the original close callback still runs when the reopened
					// popup closes.
					InviteFriends.showInviteFriends(parent, delegate() {showPopUp(parent, callback);});
				});
		});
	}
}
