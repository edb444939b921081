/*
 * Tests the games list scene end to end. Each test builds server state directly (games, bots,
 * friends) under the lock on world.Server.State, makes the game load it by a restart or a pause
 * and resume, then clicks through rows and pop-ups and checks labels, open scenes and what the
 * server now holds. The helpers keep the order a player would: Guest signs in and clears the
 * list's tutorial, Back waits for the fade-in before sending the key, and AddGame makes a
 * confirmed two-sided game with the current player on side 0.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using ServerGame = GameServer.Game;
using ServerPlayer = GameServer.Player;

namespace Game.Tests {
	public class GamesListTests {
		/// <summary>Signs in as a guest and skips the "click New Game" tutorial; returns the server's player.</summary>
		static ServerPlayer Guest(World world) {
			world.StartAsGuest();
			world.SkipTutorial();
			return world.Me;
		}

		/// <summary>The Back key once the open scene has faded in; skips the tutorial the list shows again.</summary>
		static void Back(World world) {
			// One second for the open scene to fade in before the key is sent.
			world.Run(1);
			Host.Commands.Execute("back");
			// Done when the list is open and is the only open root, with no pop-up or other scene
			// left; the result is not checked.
			world.RunUntil(() => world.Open<GamesListScene>() != null && Host.Commands.OpenRoots().Count == 1);
			world.SkipTutorial();
		}

		/// <summary>Server state: a game of the player's against the opponent (null: a new real player).</summary>
		static ServerGame AddGame(World world, ServerPlayer me, ServerPlayer opponent, bool myTurn, bool finished = false, bool iWon = false) {
			lock (world.Server.State) {
				long now = GameServer.Rules.NowMs();
				// The deadline is three hours after creation, which the first test's time-left
				// label reflects.
				ServerGame g = new ServerGame { Id = world.Server.State.NewGameId(), Lang = "en", CreatedMs = now, UpdatedMs = now, DeadlineMs = now + 3 * 3600 * 1000 };
				// Winner flags are set only for a finished game: iWon picks side 0, otherwise side
				// 1.
				g.Sides[0] = new GameServer.GameSide(me) { Confirmed = true, Winner = finished && iWon };
				g.Sides[1] = new GameServer.GameSide(opponent ?? world.Server.State.CreatePlayer()) { Confirmed = true, Winner = finished && !iWon };
				// Turn 0 is the player's own side.
				g.Turn = myTurn ? 0 : 1;
				g.Finished = finished;
				world.Server.State.Games.Add(g);
				return g;
			}
		}

		static ServerPlayer Bot(World world) {
			return world.Server.State.Players.First(p => p.IsBot);
		}

		/// <summary>The app goes to the background and comes back: the list reloads.</summary>
		static GamesListScene Resume(World world) {
			Host.Commands.Execute("pause");
			Host.Commands.Execute("resume");
			// Two seconds for the list to reload from the server after resuming.
			world.Run(2);
			return world.Open<GamesListScene>();
		}

		static GameInList[] Rows(TriviaGameList list) {
			return list.listGrid.GetComponentsInChildren<GameInList>();
		}

		static void ClosePopUp(World world) {
			Assert.Equal("", Host.Commands.Call("PopUpBackground", "onCloseClick"));
		}

		[Fact]
		public void ListsShowGamesRefreshReloadsAndNoServerRetries() {
			using (World world = new World()) {
				ServerPlayer me = Guest(world);
				AddGame(world, me, Bot(world), true);
				AddGame(world, me, null, false);
				// A finished game the player won, with one crown on their side; the ended row then
				// shows a score of 1.
				AddGame(world, me, Bot(world), false, true, true).Sides[0].Crowns.Add(2);
				// Restart so the list loads these games at start.
				world.Restart();
				Guest(world);
				GamesListScene list = world.Open<GamesListScene>();
				Assert.Equal("Round 1", Rows(list.gamesMyTurn)[0].labelRound.text);
				Assert.Equal("2 hours to move-2_4", Rows(list.gamesOpponentTurn)[0].labelTimeLeft.text);
				Assert.Equal("Opponent turn", list.gamesOpponentTurn.titleLabel.text);
				Assert.Equal("You win!", Rows(list.gamesEnded)[0].labelResult.text);
				Assert.Equal("1", Rows(list.gamesEnded)[0].GetComponentsInChildren<GameScore>()[0].labelMyScore.text);

				AddGame(world, me, Bot(world), false, true, false);
				// Refresh asks the server again; the new lost game appears as a second ended row.
				world.Click("refreshButton");
				world.RunUntil(() => Rows(list.gamesEnded).Length == 2);
				Assert.Contains(Rows(list.gamesEnded), row => row.labelResult.text == "You lose!");

				// While the test holds the lock the server cannot answer, so this refresh fails
				// with the no-internet message; finally releases the lock even if the wait fails.
				Monitor.Enter(world.Server.State);
				try {
					world.Click("refreshButton");
					Assert.Equal("NoInternetPopUp", world.WaitFor<MessagePopUp>().name);
				} finally {
					Monitor.Exit(world.Server.State);
				}
				// Added once the lock is free; Continue retries the load, which now finds two
				// games on the player's turn.
				AddGame(world, me, Bot(world), true);
				world.Click("continueButton");
				Assert.True(world.RunUntil(() => Rows(list.gamesMyTurn).Length == 2));
			}
		}

		[Fact]
		public void LaunchPopUpsComeInOrderAndTheChainEnds() {
			using (World world = new World()) {
				ServerPlayer me = Guest(world);
				lock (world.Server.State) {
					// With GameTutorial 8 the launch pop-ups come one at a time: the daily bonus
					// first, the starter pack only after it is closed.
					me.GameTutorial = 8;
				}
				world.Restart();
				world.StartAsGuest();
				world.WaitFor<DailyBonusPopUp>();
				Assert.Null(world.Open<StarterPackPopUp>());
				ClosePopUp(world);
				world.WaitFor<StarterPackPopUp>();
				ClosePopUp(world);
				// _route_done is private and static, so it is read by reflection; it must turn
				// true within five seconds of the last pop-up closing.
				FieldInfo done = typeof(GamesListScene).GetField("_route_done", BindingFlags.NonPublic | BindingFlags.Static);
				Assert.True(world.RunUntil(() => (bool)done.GetValue(null), 5));
			}
		}

		[Fact]
		public void RowOpensWheelForActiveGameAndEndedSceneForEndedOne() {
			using (World world = new World()) {
				ServerPlayer me = Guest(world);
				AddGame(world, me, Bot(world), true);
				AddGame(world, me, null, false, true, true);
				// Resume reloads the list so the two added games appear.
				Resume(world);
				world.Click("gamesMyTurn/listGrid/oneItemPrefab");
				// A game on the player's turn opens its wheel, naming the bot as opponent.
				Assert.Equal(Bot(world).Name, world.WaitFor<WheelScene>().infoWidgetOpponent.labelName.text);
				Back(world);
				world.Click("gamesEnded/listGrid/oneItemPrefab");
				Assert.Equal("You won!", world.WaitFor<EndedGameScene>().titleLabel.text);
			}
		}

		[Fact]
		public void DeleteClosedGamesEmptiesAndHidesTheEndedList() {
			using (World world = new World()) {
				ServerPlayer me = Guest(world);
				ServerGame ended = AddGame(world, me, Bot(world), false, true, true);
				GamesListScene list = Resume(world);
				Assert.Single(Rows(list.gamesEnded));
				// Deleting closed games marks the player's side deleted on the server and hides
				// the emptied ended list.
				world.Click("gamesEnded/closeButton");
				Assert.True(world.RunUntil(() => !list.gamesEnded.gameObject.activeSelf));
				Assert.Empty(Rows(list.gamesEnded));
				Assert.True(ended.Sides[0].Deleted);
			}
		}

		[Fact]
		public void BackLeavesTheWheelForTheListAndTheListForTheBackground() {
			using (World world = new World()) {
				Guest(world);
				world.NewGame<WheelScene>();
				Back(world);
				Assert.Null(world.Open<WheelScene>());

				// Printed captures console output: Back on the list sends the app to the
				// background rather than closing it, and the list stays open.
				using (Printed printed = new Printed()) {
					Host.Commands.Execute("back");
					world.Run(0.5f);
					Assert.Contains("moveTaskToBack(True)", printed.ToString());
				}
				Assert.NotNull(world.Open<GamesListScene>());
			}
		}

		[Fact]
		public void NewRandomGameInTheChosenLanguageSpendsALife() {
			using (World world = new World()) {
				ServerPlayer me = Guest(world);
				// Checkbox 1 of the language flags makes the game "es"; the opponent is a bot and
				// one of three lives is spent.
				world.NewGame<WheelScene>("_flagsGroup/checkboxes[1]/button");
				ServerGame game = world.Server.State.Games.Single();
				Assert.Equal("es", game.Lang);
				Assert.Same(me, game.Sides[0].Player);
				Assert.True(game.Sides[1].Player.IsBot);
				Assert.Equal(2, LifeManager.Instance.lifeQuantity);
			}
		}

		[Fact]
		public void FriendWhoPlaysIsListedAndTheGameIsMadeAgainstThem() {
			using (World world = new World()) {
				// The friend logs in first, so a player with social id fb2 exists on the server.
				world.Device("friend", "fb2", "Bob");
				world.Launch();
				world.WaitFor<SocialLogInPopUp>();
				world.Click("logInButton");
				world.WaitFor<GamesListScene>();
				// This device's social friends list names fb2, so that player is offered as a
				// friend who plays.
				world.Device("me", "fb1", "Alice", "[{\"id\":\"fb2\",\"name\":\"Bob\"}]");
				world.Launch();
				world.WaitFor<SocialLogInPopUp>();
				world.Click("logInButton");
				world.WaitFor<GamesListScene>();
				world.SkipTutorial();
				ServerPlayer friend = world.Server.State.FindBySocial("fb2");

				// Checkbox 0 of the opponents group chooses a friend; its pop-up lists exactly the
				// one friend who plays.
				ChooseOpponentPopUp choose = world.NewGame<ChooseOpponentPopUp>("_opponentsGroup/checkboxes[0]/button");
				Assert.Equal(friend.Name, choose.friendsList.GetComponentsInChildren<PlayWithFriendOneRow>().Single().playerNameLabel.text);
				world.Click("oneItemPrefab/button");
				world.WaitFor<WheelScene>();
				Assert.Same(friend, world.Server.State.Games.Single().Sides[1].Player);
			}
		}

		[Fact]
		public void WithNoFriendsWhoPlayTheNoFriendsLayoutAndClosingOffersARandomGame() {
			using (World world = new World()) {
				Guest(world);
				ChooseOpponentPopUp choose = world.NewGame<ChooseOpponentPopUp>("_opponentsGroup/checkboxes[0]/button");
				// A guest has no friends who play, so the no-friends layout shows and the friends
				// list is hidden.
				Assert.True(choose.inviteFriendModeNoFriends.gameObject.activeSelf);
				Assert.False(choose.friendsList.gameObject.activeSelf);
				ClosePopUp(world);
				NewGamePopUp again = world.WaitFor<NewGamePopUp>();
				// Closing reopens New Game with the random opponent already checked.
				Assert.Equal((int)NewGameManager.OpponentType.RandomOpponent, again._opponentsGroup.checkedButton);
				world.Click("_okButton");
				world.WaitFor<WheelScene>();
				Assert.True(world.Server.State.Games.Single().Sides[1].Player.IsBot);
			}
		}

		[Fact]
		public void RematchStartsANewGameAgainstTheSameOpponent() {
			using (World world = new World()) {
				ServerPlayer me = Guest(world);
				// A lost game against a new real player, so a rematch can be told apart from a bot
				// game.
				ServerGame old = AddGame(world, me, null, false, true, false);
				Resume(world);
				world.Click("gamesEnded/listGrid/oneItemPrefab");
				world.WaitFor<EndedGameScene>();
				world.Run(1);
				// Spends all three lives, so the rematch must go through the lives pop-up.
				for (int i = 0; i < 3; i++) {
					LifeManager.Instance.useLife();
				}
				world.Click("rematchButton");
				world.WaitFor<LivesPopUp>();
				// Refilling there goes straight on to the rematch's wheel; the new game then
				// spends one of the refilled three, leaving 2.
				world.Click("refillButtons[0]");
				world.WaitFor<WheelScene>();
				ServerGame rematch = world.Server.State.Games.Last();
				Assert.NotSame(old, rematch);
				// The rematch is a new game against the very same opponent object.
				Assert.Same(old.Sides[1].Player, rematch.Sides[1].Player);
				Assert.Equal(2, LifeManager.Instance.lifeQuantity);
			}
		}
	}
}
