/*
 * Plays Facebook friends, life requests, invites, referral, sharing, like and rate through two
 * devices with Facebook ids 100 and 200 on one server. Player makes a server player for a Facebook
 * id with a chosen tutorial step. Start switches to that id's device and launches it to the games
 * list, logging in when asked. Reach closes pop-ups until a named one is on top, or until eight
 * seconds pass with none. Tests switch devices by calling Start again, and Printed captures the
 * Facebook calls and URLs the app prints.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	/// <summary>Facebook friends, sharing, like and rate, played by two devices
	/// Ann (Facebook 100) and Bob (Facebook 200), friends of each other, against one server.</summary>
	public class SocialTests {
		/// <summary>
		/// These are the friend lists each device's Facebook returns: id 100 sees 200 and 300, and
		/// id 200 sees 100.
		/// </summary>
		const string AnnFriends = "[{\"id\":\"200\",\"name\":\"Bob Ray\"},{\"id\":\"300\",\"name\":\"Cid Fox\"}]";
		const string BobFriends = "[{\"id\":\"100\",\"name\":\"Ann Lee\"}]";

		/// <summary>The server's player for that Facebook user, past the tutorial games.</summary>
		static GameServer.Player Player(World world, string fbId, int tutorial) {
			// TutorialGames is set to the rules' count so no new game is a tutorial one.
			// GameTutorial takes the caller's value, which decides which offers appear in each
			// test.
			lock (world.Server.State) {
				GameServer.Player p = world.Server.State.CreatePlayer();
				p.FacebookId = fbId;
				p.GameTutorial = tutorial;
				p.TutorialGames = GameServer.Rules.TutorialGameCount;
				return p;
			}
		}

		/// <summary>Starts Ann's or Bob's device, logging in to Facebook when asked, up to the games list.</summary>
		static void Start(World world, string fbId) {
			// Any id other than "100" starts the second device with the other friend list.
			bool ann = fbId == "100";
			world.Device(ann ? "ann" : "bob", fbId, ann ? "Ann Lee" : "Bob Ray", ann ? AnnFriends : BobFriends);
			world.Launch();
			world.RunUntil(() => world.Open<SocialLogInPopUp>() != null || world.Open<GamesListScene>() != null);
			if (world.Open<SocialLogInPopUp>() != null) {
				world.Click("logInButton");
			}
			world.WaitFor<GamesListScene>();
		}

		/// <summary>Closes the pop-ups a player passes by until the one named opens (true), or until
		/// none has opened for eight seconds (false).</summary>
		static bool Reach(World world, string name) {
			// The tests call Reach with null to close every pop-up until eight quiet seconds pass,
			// ignoring the result. Each close restarts the quiet clock. The whole wait is capped
			// at 60.
			float since = Time.time;
			bool found = false;
			world.RunUntil(() => {
				GameObject top = Host.Commands.TopMost();
				if (top != null && top.name == name) {
					// The assignment records success and ends the wait in one step.
					return found = true;
				}
				if (top != null && top.GetComponents<PopUp>().Length > 0) {
					Host.Commands.Call("PopUpBackground", "onCloseClick");
					since = Time.time;
				}
				// game time: while a download is under way the condition is asked again with no frame
				return Time.time - since > 8;
			}, 60);
			return found;
		}

		/// <summary>Starts a game against a random opponent; returns the server's game.</summary>
		static GameServer.Game NewGame(World world) {
			world.NewGame<WheelScene>();
			lock (world.Server.State) {
				// The game just created is the last one in the server's list.
				return world.Server.State.Games.Last();
			}
		}

		/// <summary>Leaves the wheel for a games list opened again (not a fresh start).</summary>
		static void Back(World world) {
			world.Click("buttonBack");
			world.WaitFor<GamesListScene>();
		}

		[Fact]
		public void AskedFriendSendsALifeBackAndAcceptingTheGiftAddsIt() {
			using (World world = new World())
			using (Printed printed = new Printed()) {
				// Both players are made at tutorial step 2 before either device starts, so each
				// finds the other as a friend on the server.
				Player(world, "100", 2);
				Player(world, "200", 2);
				Start(world, "100");
				Reach(world, null);
				NewGame(world);
				Back(world);
				Reach(world, null);
				world.Click("livesButton");
				world.WaitFor<LivesPopUp>();
				world.Click("askFriendsButtons[0]");
				Assert.True(Reach(world, "FriendListPopUp"));
				Assert.Contains("\"Bob Ray\"", world.Screen());
				// After checkBox#2 is clicked, the third friend is still listed. The search for
				// "bo" then leaves only the matching friend.
				world.Click("checkBox#2");
				Assert.Contains("\"Cid Fox\"", world.Screen());
				Assert.Equal("", Host.Commands.Execute("type searchInput bo"));
				Assert.Equal("", Host.Commands.Execute("call FriendListPopUp onSearch"));
				Assert.DoesNotContain("Cid Fox", world.Screen());
				world.Click("friendButton");
				world.WaitFor<LivesPopUp>();
				// The request must go to id 200 only. Asking costs no life, so 2 remain.
				Assert.Contains("sent to [\"200\"]", printed.ToString());
				Reach(world, null);
				Assert.Equal(2, LifeManager.Instance.lifeQuantity);
				Engine.Pause(true);

				// The second device must see exactly one request before its messages are opened.
				Start(world, "200");
				Assert.True(world.RunUntil(() => RequestsManager.Instance.getRequestQuantity() == 1));
				Reach(world, null);
				world.Click("messagesButton/button");
				LetterPopUp letter = world.WaitFor<LetterPopUp>();
				Assert.Equal("Ann asked for help. Send life?", letter.sendLives.label.text);
				world.Click("sendLives/actionButton");
				world.RunUntil(() => !letter.sendLives.gameObject.activeSelf);

				Start(world, "100");
				Reach(world, null);
				world.Click("messagesButton/button");
				letter = world.WaitFor<LetterPopUp>();
				Assert.Equal("Bob gave you a life!", letter.acceptLives.label.text);
				world.Click("acceptLives/actionButton");
				// Accepting the gift raises the lives from 2 to 3 and clears every request. With
				// none left, the messages counter is gone.
				Assert.True(world.RunUntil(() => LifeManager.Instance.lifeQuantity == 3));
				Assert.Equal(0, RequestsManager.Instance.getRequestQuantity());
				Assert.DoesNotContain("counterLabel", world.Screen());
			}
		}

		[Fact]
		public void RequestsWhosePayloadDoesNotDecodeAreDropped() {
			using (World world = new World()) {
				Player(world, "100", 2);
				Start(world, "100");
				List<string> bob = new List<string> { "200" };
				// First a real life gift is sent. The round trip with one key shows Crypto itself
				// works, so the two app requests that follow fail only on the wrong key or on the
				// missing "PL:" marker.
				RequestsManager.Instance.sendLives(bob, delegate { });
				string ask = "{\"type\":\"ask\",\"object\":\"life\"}";
				Assert.Equal(ask, Crypto.decode(Crypto.encode(ask, "a key"), "a key"));
				FB.AppRequest("wrong key", bob, data: "PL:" + Crypto.encode(ask, "another key"));
				FB.AppRequest("no marker", bob, data: ask);
				world.Run(1);

				Start(world, "200");
				Assert.True(world.RunUntil(() => RequestsManager.Instance.getRequestQuantity() > 0, 5));
				world.Run(1);
				// The receiver keeps only the real gift. Both bad payloads are dropped rather than
				// shown as ask requests.
				Assert.Single(RequestsManager.Instance.sendLiveRequests);
				Assert.Empty(RequestsManager.Instance.askForLivesRequests);
			}
		}

		[Fact]
		public void SendLivesIsOfferedOnAFreshStartAndNotAgainWithin36Hours() {
			using (World world = new World()) {
				// With tutorial step 12 and Launch at 4, a fresh start offers the friend list for
				// sending lives.
				Player(world, "100", 12).Launch = 4;
				Start(world, "100");
				Assert.True(Reach(world, "FriendListPopUp"));
				world.Click("friendButton");
				world.Run(1);
				Engine.Pause(true);
				world.Restart();
				world.Launch();
				world.WaitFor<GamesListScene>();
				// Starting again on the same device must not offer it a second time.
				Assert.False(Reach(world, "FriendListPopUp"));

				Start(world, "200");
				Assert.True(world.RunUntil(() => RequestsManager.Instance.sendLiveRequests.Count == 1, 5));
				// The receiver's messages badge must turn on and count the one gift.
				CounterRequests badge = world.Open<GamesListScene>().messagesButton.GetComponents<CounterRequests>().First();
				Assert.True(world.RunUntil(() => badge.counterParent.gameObject.activeSelf));
				Assert.Equal("1", badge.counterLabel.text);
			}
		}

		[Fact]
		public void InviteFromMessagesPromisesCoinsOpensTheInviteAndComesBack() {
			using (World world = new World())
			using (Printed printed = new Printed()) {
				Player(world, "100", 2);
				Start(world, "100");
				Reach(world, null);
				world.Click("messagesButton/button");
				world.WaitFor<LetterPopUp>();
				world.Click("inviteButtons[0]");
				Assert.True(Reach(world, "InviteForCoinsPopUp"));
				// The invite pop-up promises 10 coins for each friend. Continue then prints the
				// app invite and returns to the messages pop-up.
				Assert.Contains("for each friend +10\"", world.Screen());
				world.Click("continueButton");
				Assert.True(Reach(world, "LetterPopUp"));
				Assert.Contains("[Facebook] app invite https://fb.me/APP_LINK_ID", printed.ToString());
			}
		}

		[Fact]
		public void ReferralRewardForAFriendWhoJoinedSharesAndAddsCoinsOnce() {
			using (World world = new World())
			using (Printed printed = new Printed()) {
				GameServer.Player ann = Player(world, "100", 8);
				// The second device starts first so its player exists. Its id is kept to claim its
				// referral again later.
				Start(world, "200");
				string bob = Api.Instance.currentPlayer.playerId;
				Start(world, "100");
				Assert.True(Reach(world, "ReferralFriendPopUp"));
				Assert.Equal("Free coins", world.Open<MessagePopUp>().popUpBackground.popUpTitle.text);
				Assert.Contains("\"Bob Ray\"", world.Screen());
				world.Click("continueButton");
				Assert.True(Reach(world, "SharePermissionsPopUp"));
				world.Click("yesButton");
				// Granting share permission adds 10 coins to the start amount and empties the
				// first player's referral list on the server.
				Assert.True(world.RunUntil(() => Api.Instance.currentPlayer.coins == GameServer.Rules.StartCoins + 10));
				Assert.Empty(ann.Referral);
				Assert.Contains("I have received the gift! x10 coins!", printed.ToString());
				bool? claimed = null;
				// Claiming the same friend's referral again must fail, so the reward is paid once.
				ApiFriends.Instance.useReferralToken(bob, ok => claimed = ok);
				Assert.True(world.RunUntil(() => claimed != null));
				Assert.False(claimed);
			}
		}

		[Fact]
		public void ShareAfterATurnAsksToPublishThenPostsTheQuestion() {
			using (World world = new World())
			using (Printed printed = new Printed()) {
				GameServer.Player ann = Player(world, "100", 2);
				Start(world, "100");
				Reach(world, null);
				GameServer.GameSide side = NewGame(world).SideOf(ann);
				world.Click("wheel");
				world.WaitFor<ChooseCategoryBlackPopUp>();
				world.Click("playButton");
				world.WaitFor<BoxScene>();
				world.Click("boxes[" + side.Board.IndexOf('q') + "]/buttonBox");
				world.WaitFor<OpenBoxBlackPopUp>();
				world.Click("buttonContinue");
				string question = world.WaitFor<QuestionScene>().questionLabel.text;
				// Answering the first answer ends the turn. Its share box starts ticked, so
				// Continue leads to the share permissions.
				world.Click("answers[0]/_button");
				world.WaitFor<EndLevelScene>();
				Assert.True(world.RunUntil(() => Host.Commands.Find("continueButton") != null));
				Assert.Contains("checkbox [x]", world.Screen());
				world.Click("continueButton");
				Assert.True(Reach(world, "SharePermissionsPopUp"));
				world.Click("yesButton");
				Assert.True(world.RunUntil(() => printed.ToString().Contains("feed post")));
				// The posted feed must carry the question as its JSON-encoded name, and the token
				// must now hold publish_actions.
				Assert.Contains("\"name\":" + Facebook.MiniJSON.Json.Serialize(question), printed.ToString());
				Assert.Contains("publish_actions", AccessToken.CurrentAccessToken.Permissions);
			}
		}

		[Fact]
		public void UntickedShareBoxIsRememberedFromLevelUpToNewCrown() {
			using (World world = new World())
			using (Printed printed = new Printed()) {
				GameServer.Player ann = Player(world, "100", 2);
				Start(world, "100");
				Reach(world, null);
				Engine.Pause(true);
				lock (world.Server.State) {
					// Experience at the start of level 2 and rank 300 make the restart show both
					// the level-up and the new-crown pop-ups.
					ann.Experience = GameServer.Rules.LevelStart(2);
					ann.Rank = 300;
				}
				world.Restart();
				world.Launch();
				world.WaitFor<GamesListScene>();
				Assert.True(Reach(world, "LevelUpPopUp"));
				world.Click("okButton");
				Assert.True(Reach(world, "SharePermissionsPopUp"));
				// Reaching the crown closes the first share permissions pop-up without granting
				// it. The crown's box then starts unticked.
				Assert.True(Reach(world, "NewCrownPopUp"));
				Assert.Contains("checkbox [ ]", world.Screen());
				world.Click("shareCheckBox/checkbox");
				world.Click("okButton");
				Assert.True(Reach(world, "SharePermissionsPopUp"));
				world.Click("yesButton");
				Assert.True(world.RunUntil(() => printed.ToString().Contains("feed post")));
				Assert.Contains("New crown", printed.ToString());
				// Only the crown is posted, not the level up.
				Assert.DoesNotContain("Level Up", printed.ToString());
			}
		}

		[Fact]
		public void ShareOfAnEndedGameWithoutFacebookOffersLogInThatRestartsOnLoading() {
			using (World world = new World()) {
				world.Device("ann", "100", "Ann Lee", AnnFriends);
				world.StartAsGuest();
				lock (world.Server.State) {
					GameServer.Player guest = world.Me;
					guest.GameTutorial = 2;
					guest.TutorialGames = GameServer.Rules.TutorialGameCount;
				}
				world.Restart();
				world.StartAsGuest();
				Reach(world, null);
				GameServer.Game game = NewGame(world);
				Back(world);
				Reach(world, null);
				lock (world.Server.State) {
					// A zero deadline ends the game on the server, and refresh moves it into the
					// ended list.
					game.DeadlineMs = 0;
				}
				world.Click("refreshButton");
				Assert.True(world.RunUntil(() => Host.Commands.Find("gamesEnded/listGrid/oneItemPrefab") != null));
				world.Click("gamesEnded/listGrid/oneItemPrefab");
				world.WaitFor<EndedGameScene>();
				world.Click("continueButton");
				Assert.True(Reach(world, "SocialLogIn"));
				world.Click("logInButton");
				world.WaitFor<LoadingScene>();
				// Logging in from the ended game passes through loading to a games list. The same
				// server player must now carry Facebook id 100.
				Assert.True(world.RunUntil(() => world.Open<LoadingScene>() == null && world.Open<GamesListScene>() != null));
				Assert.Equal("100", world.Me.FacebookId);
				Assert.True(ApiAuth.Instance.isSocialLoggedIn);
			}
		}

		[Fact]
		public void LikeIsOfferedOnceOnAGamesListOpenedAgainAndOpensTheGamesPage() {
			using (World world = new World())
			using (Printed printed = new Printed()) {
				Player(world, "100", 13);
				Start(world, "100");
				// At tutorial step 13, the like offer does not come on a fresh start, only on a
				// games list opened again after a game.
				Assert.False(Reach(world, "LikeGamePopUp"));
				NewGame(world);
				Back(world);
				Assert.True(Reach(world, "LikeGamePopUp"));
				world.Click("continueButton");
				Assert.Contains("OpenURL https://www.facebook.com/YOUR_FB_PAGE_ID/", printed.ToString());
				Reach(world, null);
				NewGame(world);
				Back(world);
				// Having been shown once, the like offer stays away after the next game.
				Assert.False(Reach(world, "LikeGamePopUp"));
			}
		}

		[Fact]
		public void RateIsOfferedOnceEverAndOpensTheStorePage() {
			using (World world = new World())
			using (Printed printed = new Printed()) {
				Player(world, "100", 3);
				Start(world, "100");
				Reach(world, null);
				NewGame(world);
				Back(world);
				Assert.True(Reach(world, "RateGamePopUp"));
				// At tutorial step 3, the rate offer comes instead of the like offer.
				Assert.False(LikeGamePopUp.isShown());
				world.Click("continueButton");
				Assert.Contains("OpenURL market://details?id=YOUR_ANDROID_PACKAGE_ID", printed.ToString());
				Engine.Pause(true);
				world.Restart();
				world.Launch();
				world.WaitFor<GamesListScene>();
				Reach(world, null);
				NewGame(world);
				Back(world);
				// Even after a restart, the rate offer does not come again.
				Assert.False(Reach(world, "RateGamePopUp"));
			}
		}
	}
}
