// The end of a turn and of a game: the result sent, the turn passed, invitations,
// capitulation, the ended game and the guided games' tutorials, clicked as a player would.
using System.Linq;
using Xunit;
using static Game.Tests.World;
using ServerGame = GameServer.Game;
using ServerPlayer = GameServer.Player;

namespace Game.Tests {
	public class TurnEndTests {
		/// <summary>
		/// Friends JSON for the second device, listing the first device's player by its id, so that
		/// player can be chosen as the opponent.
		/// </summary>
		const string AnnAsFriend = "[{\"id\":\"fb1\",\"name\":\"Ann\"}]";

		/// <summary>A guest starts a game against the built-in opponent (past the guided games unless guided is the number of games before).</summary>
		static ServerGame NewGame(World world, int guided = GameServer.Rules.TutorialGameCount) {
			// The guest start creates the server player first. Its tutorial count is then set
			// under the state's lock, before the game is requested. 0, 1 or 2 give the first,
			// second or third guided game in the tests below. Games.Last() is the game just made.
			world.StartAsGuest();
			lock (world.Server.State) {
				world.Me.TutorialGames = guided;
			}
			world.NewGame<WheelScene>();
			return world.Server.State.Games.Last();
		}

		static GameServer.GameSide MySide(World world, ServerGame game) {
			return game.SideOf(world.Me);
		}

		/// <summary>Spins the wheel and plays its category.</summary>
		static void Spin(World world) {
			// The first wait lets the wheel become clickable, and the last lets the box scene
			// settle before OpenBox clicks a box.
			world.Run(1);
			world.Click("wheel");
			world.WaitFor<ChooseCategoryBlackPopUp>();
			world.Click("playButton");
			world.WaitFor<BoxScene>();
			world.Run(1);
		}

		/// <summary>Opens the first closed box of that kind on the server's board and plays it.</summary>
		static void OpenBox(World world, ServerGame game, char kind) {
			// Board is a string of box letters, so IndexOf finds the first box of that letter, and
			// its index names the matching button in the client's box list.
			world.Click("boxes[" + MySide(world, game).Board.IndexOf(kind) + "]/buttonBox");
			world.WaitFor<OpenBoxBlackPopUp>();
			world.Click("buttonContinue");
		}

		/// <summary>Clicks the right or a wrong answer of the open question, as a player who knows
		/// (the server's first answer is the right one; a guided game may ask its own question).</summary>
		static string Answer(World world, ServerGame game, bool right, string rightText = null) {
			QuestionScene scene = world.WaitFor<QuestionScene>();
			world.Run(1);
			GameServer.NextMove move = MySide(world, game).Move;
			if (rightText == null) {
				// Looks up the shown question by its text among the plain questions and the crown
				// lists, skipping null crown slots. Its first answer is taken as right.
				rightText = move.Questions.Concat(move.Crowns.Where(c => c != null).SelectMany(c => c)).First(q => q.Text == scene.questionLabel.text).Answers[0];
			}
			// Comparing (label == rightText) with right picks the right answer when right is true
			// and the first other answer when false. With answers A, B, C, D and C right, that
			// gives index 2 for a right click and 0 for a wrong one.
			int i = scene.answers.FindIndex(a => (a._answerLabel.text == rightText) == right);
			world.Click("answers[" + i + "]/_button");
			// Returns the clicked text so a test can compare it with the answer the end scene
			// shows.
			return scene.answers[i]._answerLabel.text;
		}

		static EndLevelScene Continue(World world) {
			EndLevelScene end = world.WaitFor<EndLevelScene>();
			// The continue button becomes active only later, so the click waits until RunUntil
			// sees it active.
			Assert.True(world.RunUntil(() => end.continueButton.gameObject.activeSelf));
			world.Click("continueButton");
			return end;
		}

		/// <summary>A guest's first share offers the Facebook log-in; the player skips it.</summary>
		static void SkipShare(World world) {
			world.WaitFor<SocialLogInPopUp>();
			world.Click("skipButton");
		}

		/// <summary>The text of the tutorial overlay shown under that name.</summary>
		static string Overlay(World world, string name) {
			// On failure the message holds the screen dump, showing which overlays were up
			// instead.
			Assert.True(world.RunUntil(() => Host.Commands.Find(name + "/labelText") != null), name + " did not show:\n" + world.Screen());
			return Host.Commands.Find(name + "/labelText").GetComponents<UILabel>()[0].text;
		}

		static void EndOverlay(World world, string name, string button) {
			world.Click(name + "/" + button);
			// Waits until the overlay's label is gone, so the next click does not land on a
			// closing overlay.
			Assert.True(world.RunUntil(() => Host.Commands.Find(name + "/labelText") == null));
		}

		/// <summary>Chooses the crown category of the checkbox, or the one checked at first.</summary>
		static void ChooseCrown(World world, string checkbox = null) {
			// With no checkbox given, the category checked at first is kept.
			world.WaitFor<ChooseCrownScene>();
			world.Run(1);
			if (checkbox != null) {
				world.Click(checkbox);
			}
			world.Click("_continueButton");
		}

		[Fact]
		public void TurnEndReachesServerShowsRightAnswerAndExperienceAndContinueLeadsOn() {
			Play(world => {
				ServerGame game = NewGame(world);
				Spin(world);
				OpenBox(world, game, 'q');
				string right = Answer(world, game, true);
				EndLevelScene end = world.WaitFor<EndLevelScene>();
				Assert.True(world.RunUntil(() => end.continueButton.gameObject.activeSelf));
				// Turns reads 1 once the server has applied the sent result.
				Assert.Equal(1, MySide(world, game).Turns);
				Assert.Equal(1, world.Me.Stats.Sum(s => s.Right));
				Assert.Equal(right, end.answerCenter._answerLabel.text);
				// The experience label shows exactly the server's reward for one right answer.
				Assert.Equal("+" + GameServer.Rules.XpRight, end.experienceProgress.animationLabel.text);
				Continue(world);
				SkipShare(world);
				// A right answer keeps the turn, so after the share offer the wheel returns and no
				// opponent-turn pop-up opens.
				Assert.True(world.RunUntil(() => world.Open<EndLevelScene>() == null && world.Open<WheelScene>() != null));
				Assert.Null(world.Open<OpponentTurnBlackPopUp>());
			});
		}

		[Fact]
		public void UnreachableServerShowsRetryAndRetrySendsTheTurn() {
			Play(world => {
				ServerGame game = NewGame(world);
				Spin(world);
				OpenBox(world, game, 'q');
				int port = world.Server.Port;
				// The server is stopped before answering, so the result cannot be sent and Turns
				// stays 0 on the old state.
				world.Server.Stop();
				Answer(world, game, false);
				Assert.Equal("NoInternetPopUp", world.WaitFor<MessagePopUp>().name);
				Assert.Equal(0, MySide(world, game).Turns);
				GameServer.Server again = GameServer.Server.Start(port);
				try {
					// The new server starts with its own state. Players is cleared, then the old
					// state's players, games and sessions are copied under the new lock, so the
					// client's retry finds its session and game. The same objects are added, so
					// game keeps showing what the new server records.
					lock (again.State) {
						again.State.Players.Clear();
						again.State.Players.AddRange(world.Server.State.Players);
						again.State.Games.AddRange(world.Server.State.Games);
						foreach (var session in world.Server.State.Sessions) {
							again.State.Sessions.Add(session.Key, session.Value);
						}
					}
					// The no-internet pop-up's continue button resends the turn.
					world.Click("continueButton");
					Continue(world);
					Assert.Equal(1, MySide(world, game).Turns);
				} finally {
					again.Stop();
				}
			});
		}

		[Fact]
		public void WrongAnswerPassesTheTurnThenTheListAndTheOpponentPlays() {
			Play(world => {
				ServerGame game = NewGame(world);
				Spin(world);
				OpenBox(world, game, 'q');
				Answer(world, game, false);
				Continue(world);
				SkipShare(world);
				OpponentTurnBlackPopUp popup = world.WaitFor<OpponentTurnBlackPopUp>();
				Assert.Equal("The turn goes to the opponent because you have given the wrong answer.", popup.descriptionLabel.text);
				// Mover is the side whose turn it is; after a wrong answer it is no longer the
				// guest's.
				Assert.NotSame(MySide(world, game), game.Mover);
				world.Click("continueButton");
				world.WaitFor<GamesListScene>();
				// The built-in opponent plays on its own. The turn coming back, with the
				// opponent's Turns at 1, shows it played one turn.
				Assert.True(world.RunUntil(() => game.Mover == MySide(world, game)));
				Assert.Equal(1, game.Other(MySide(world, game)).Turns);
			});
		}

		[Fact]
		public void ThirdRightBoxInARowPassesTheTurnAsForced() {
			Play(world => {
				ServerGame game = NewGame(world);
				lock (world.Server.State) {
					// Starting one short of SuccessesPerTurn makes this right answer the last
					// allowed in a row. With three per turn, as the test name counts, Successes
					// starts at 2.
					game.Successes = GameServer.Rules.SuccessesPerTurn - 1;
				}
				Spin(world);
				OpenBox(world, game, 'q');
				Answer(world, game, true);
				Continue(world);
				SkipShare(world);
				Assert.Equal("The turn goes to the opponent because you answered correctly a lot of questions one after another.", world.WaitFor<OpponentTurnBlackPopUp>().descriptionLabel.text);
			});
		}

		/// <summary>Signs in with Facebook on the device and skips the "click New Game" tutorial.</summary>
		static void SignIn(World world, string device, string fbId, string name, string friendsJson = null) {
			world.Device(device, fbId, name, friendsJson);
			world.Launch();
			// Either screen may come first. If the log-in pop-up shows it is clicked through; if
			// the list opens directly, nothing is clicked.
			if (world.RunUntil(() => world.Open<SocialLogInPopUp>() != null || world.Open<GamesListScene>() != null) && world.Open<SocialLogInPopUp>() != null) {
				world.Click("logInButton");
			}
			world.WaitFor<GamesListScene>();
			// This helper expects the new-game tutorial on every sign-in and must skip it before
			// the list can be used.
			Assert.True(world.RunUntil(() => Host.Commands.Find("tutorialNewGame/buttonSkip") != null));
			world.Click("tutorialNewGame/buttonSkip");
		}

		/// <summary>Bob starts a game with his friend Ann and passes her the turn with a wrong answer;
		/// then Ann opens it from her list.</summary>
		static ServerGame AnnOpensBobsGame(World world) {
			SignIn(world, "ann", "fb1", "Ann");
			// The inviter signs in second with the friends JSON, so checkbox 0 in the opponent
			// pop-up is the first player.
			SignIn(world, "bob", "fb2", "Bob", AnnAsFriend);
			world.NewGame<ChooseOpponentPopUp>("_opponentsGroup/checkboxes[0]/button");
			world.Click("oneItemPrefab/button");
			world.WaitFor<WheelScene>();
			// Single holds because this is the only game started in this world.
			ServerGame game = world.Server.State.Games.Single();
			Spin(world);
			OpenBox(world, game, 'q');
			Answer(world, game, false);
			Continue(world);
			// This signed-in player gets a message pop-up here where a guest got the log-in offer,
			// and the test answers no.
			world.WaitFor<MessagePopUp>();
			world.Click("noButton");
			world.WaitFor<OpponentTurnBlackPopUp>();
			world.Click("continueButton");
			world.WaitFor<GamesListScene>();

			// Back on the invitee's device, the passed game is the first item of the my-turn list.
			SignIn(world, "ann", "fb1", "Ann");
			world.Click("gamesMyTurn/listGrid/oneItemPrefab");
			world.WaitFor<WheelScene>();
			MessagePopUp confirm = world.WaitFor<MessagePopUp>();
			Assert.Equal("ConfirmGamePopUp", confirm.name);
			Assert.Contains("\"" + game.Sides[0].Player.Name + " has started the game with you. Would you like to play with this opponent?\"", world.Screen());
			// The invitee's side stays unconfirmed until the confirm pop-up is answered.
			Assert.False(MySide(world, game).Confirmed);
			return game;
		}

		[Fact]
		public void InviteeAcceptsAGameAFriendStarted() {
			Play(world => {
				ServerGame game = AnnOpensBobsGame(world);
				WheelScene wheel = world.Open<WheelScene>();
				// The confirm pop-up offers only yes and no, with no continue button.
				Assert.DoesNotContain("continueButton", world.Screen());
				world.Click("yesButton");
				// Accepting reloads the wheel, so a different WheelScene instance must open.
				Assert.True(world.RunUntil(() => world.Open<WheelScene>() != wheel && world.Open<WheelScene>() != null));
				Assert.True(MySide(world, game).Confirmed);
				world.Run(1);
				Assert.Null(world.Open<MessagePopUp>());
			});
		}

		[Fact]
		public void InviteeDeclinesAGameAFriendStarted() {
			Play(world => {
				ServerGame game = AnnOpensBobsGame(world);
				world.Click("noButton");
				EndedGameScene ended = world.WaitFor<EndedGameScene>();
				Assert.Equal("You have not confirmed the game", ended.descriptionLabel.text);
				Assert.DoesNotContain("rematchButton", world.Screen());
				// Declining finishes the game with no winner on either side, and the ended scene
				// offers no rematch.
				Assert.True(game.Finished);
				Assert.False(MySide(world, game).Confirmed);
				Assert.DoesNotContain(game.Sides, side => side.Winner);
			});
		}

		[Fact]
		public void CapitulateNoLeavesTheGameYesEndsItLost() {
			Play(world => {
				ServerGame game = NewGame(world);
				world.Run(1);
				world.Click("capitulateButton");
				Assert.Equal("LoseGamePopUp", world.WaitFor<MessagePopUp>().name);
				// The surrender pop-up is a yes/no question, so it has no continue button.
				Assert.DoesNotContain("continueButton", world.Screen());
				world.Click("noButton");
				// No only closes the pop-up; the game stays unfinished.
				Assert.True(world.RunUntil(() => world.Open<MessagePopUp>() == null));
				Assert.False(game.Finished);
				world.Click("capitulateButton");
				world.WaitFor<MessagePopUp>();
				world.Click("yesButton");
				Assert.Equal("You lose!", world.WaitFor<EndedGameScene>().titleLabel.text);
				Assert.True(game.Finished);
				Assert.True(game.Other(MySide(world, game)).Winner);
				// The surrender counts one lost game on the guest's server record.
				Assert.Equal(1, world.Me.GamesLost);
			});
		}

		[Fact]
		public void WonGameShowsTitlePlayersAndScoresAndBackLeadsToTheList() {
			Play(world => {
				ServerGame game = NewGame(world);
				lock (world.Server.State) {
					// Five crowns are set in advance, so the crown won here is the sixth. That
					// ends the game and the score reads 6 against 0.
					MySide(world, game).Crowns.AddRange(new[] { 1, 2, 3, 4, 5 });
				}
				Spin(world);
				OpenBox(world, game, 'c');
				ChooseCrown(world, "_checkboxes[0]/button");
				Answer(world, game, true);
				Continue(world);
				SkipShare(world);
				EndedGameScene ended = world.WaitFor<EndedGameScene>();
				Assert.Equal("You won!", ended.titleLabel.text);
				Assert.Equal("Me", ended.infoWidgetMe.labelName.text);
				Assert.Equal(game.Other(MySide(world, game)).Player.Name, ended.infoWidgetOpponent.labelName.text);
				Assert.Equal("6", ended.score.labelMyScore.text);
				Assert.Equal("0", ended.score.labelOpponentScore.text);
				world.Run(1);
				world.Click("buttonBack");
				Assert.True(world.RunUntil(() => world.Open<EndedGameScene>() == null && world.Open<GamesListScene>() != null));
			});
		}

		[Fact]
		public void FirstGuidedGameOverlaysShowTheirTextsAndEndOnSkipOrContinue() {
			Play(world => {
				// No guided games played yet, so this is the first guided game and its overlays
				// appear.
				ServerGame game = NewGame(world, 0);
				Assert.Equal("Let's spin the wheel!", Overlay(world, "tutorialWheelSpin"));
				EndOverlay(world, "tutorialWheelSpin", "buttonSkip");
				Spin(world);
				Assert.Equal("Let's choose the box. What can be inside?", Overlay(world, "tutorialOpenBox"));
				EndOverlay(world, "tutorialOpenBox", "buttonContinue");
				OpenBox(world, game, 'q');
				Answer(world, game, true);
				Continue(world);

				Spin(world);
				OpenBox(world, game, 'q');
				// This guided turn asks its own question, so its right answer is passed by text
				// rather than looked up in the server's move.
				Answer(world, game, true, "North America");
				Continue(world);

				Spin(world);
				Assert.Equal("One crown is hidden in these boxes. Let's try to find this crown!", Overlay(world, "tutorialOpenBox"));
				EndOverlay(world, "tutorialOpenBox", "buttonSkip");
				OpenBox(world, game, 'c');
				Assert.Equal("You should choose your favorite category to win the statuette of this category!", Overlay(world, "tutorialChooseCrown"));
				EndOverlay(world, "tutorialChooseCrown", "buttonContinue");
				ChooseCrown(world);
				lock (world.Server.State) {
					// Four crowns are added while the crown question is open. After this right
					// answer the overlay still reports 1 against 0, and the next crown won ends
					// the game.
					MySide(world, game).Crowns.AddRange(new[] { 1, 2, 3, 4 });
				}
				Answer(world, game, true);
				Continue(world);

				Assert.Equal("You have 1 statuette while your opponent has 0. You need more statuettes to win this game.", Overlay(world, "tutorialWheelScore"));
				EndOverlay(world, "tutorialWheelScore", "buttonSkip");
				Spin(world);
				OpenBox(world, game, 'c');
				ChooseCrown(world);
				Answer(world, game, true);
				Continue(world);
				world.WaitFor<EndedGameScene>();
				Assert.Equal("You will be receiving experience and stars when you win each game. You need more stars to become the top player.", Overlay(world, "tutorialWinGame"));
				EndOverlay(world, "tutorialWinGame", "buttonContinue");
				// Closing the last overlay leaves the ended scene's tutorial arrows shown.
				Assert.True(world.Open<EndedGameScene>().tutorialArrows.gameObject.activeSelf);
			});
		}

		[Fact]
		public void SecondGuidedGameBoosterOverlaysEndOnTheBoosterOrContinue() {
			Play(world => {
				// One guided game already played, so the booster tutorials of the second one
				// appear.
				ServerGame game = NewGame(world, 1);
				Spin(world);
				Assert.Equal("I have a surprise for you. This x-ray will help you to see the content of all boxes.", Overlay(world, "tutorialBoosterXRay"));
				// Clicking the x-ray booster itself closes its overlay, with no skip button.
				world.Click("placesBooster[2]/prefabBoosterButton/button");
				Assert.True(world.RunUntil(() => Host.Commands.Find("tutorialBoosterXRay/labelText") == null));
				OpenBox(world, game, 'q');
				Answer(world, game, true);
				Continue(world);
				SkipShare(world);
				Spin(world);
				OpenBox(world, game, 'q');
				// The bomb overlay appears only once the question scene is open.
				world.WaitFor<QuestionScene>();
				Assert.Equal("This Booster helps to eliminate 2 wrong answers. Let's try!", Overlay(world, "tutorialBoosterBomb"));
				EndOverlay(world, "tutorialBoosterBomb", "buttonContinue");
			});
		}

		[Fact]
		public void ThirdGuidedGameOpponentTurnShowsTheContinueArrow() {
			Play(world => {
				ServerGame game = NewGame(world, 2);
				Spin(world);
				OpenBox(world, game, 'q');
				Answer(world, game, false);
				Continue(world);
				SkipShare(world);
				// In the third guided game the opponent-turn pop-up also shows its tutorial arrow.
				Assert.True(world.WaitFor<OpponentTurnBlackPopUp>().tutorialArrow.gameObject.activeSelf);
			});
		}
	}
}
