/*
 * Covers single screen pieces played from launch: the new-game tutorial that blocks other buttons,
 * the wheel landing on the category the server already chose, a wheel that stays still on the
 * opponent's turn, the refill-lives tutorial, and a web photo that keeps its latest URL's image.
 * Clickable reads the text screen dump to find what a click can reach. Turn measures the wheel's
 * rotation frame by frame across the 0/360 wrap. StartAndWaitForTutorial launches a guest and
 * waits until the games list has hooked its new-game tutorial.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class ScreenPiecesTests {
		/// <summary>The names of the buttons in the top-most scene or pop-up that a click reaches.</summary>
		static string[] Clickable(World world) {
			// In the screen dump, lines that do not start with a space are roots. The last such
			// line is the top-most scene or pop-up. Only it and its indented lines are scanned. A
			// matching line gives its first word: for example, "  newGameButton [button]" gives
			// "newGameButton".
			string[] lines = world.Screen().Split('\n');
			int top = Array.FindLastIndex(lines, l => !l.StartsWith(" "));
			return lines.Skip(top).Where(l => l.Contains("[button") && !l.Contains("blocked") && !l.Contains("disabled"))
				.Select(l => l.Trim().Split(' ')[0]).ToArray();
		}

		/// <summary>The turn from angle a to angle b the short way round, in degrees.</summary>
		static float Turn(float a, float b) {
			// C#'s % keeps the dividend's sign, so d lies between -360 and 360 before folding into
			// -180 to 180. Example: a = 350 and b = 10 give -340, which folds to +20.
			float d = (b - a) % 360f;
			return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
		}

		static GamesListScene StartAndWaitForTutorial(World world) {
			GamesListScene list = world.StartAsGuest();
			// A set hookNewGameClick means the tutorial has attached to the new-game button. The
			// screen dump is the failure message.
			Assert.True(world.RunUntil(() => list.hookNewGameClick != null), world.Screen());
			return list;
		}

		[Fact]
		public void ClickNewGameTutorialBlocksAllButNewGameUntilSkipped() {
			using (World world = new World()) {
				GamesListScene list = StartAndWaitForTutorial(world);
				Assert.Equal(new[] { "newGameButton", "buttonSkip", "buttonContinue" }, Clickable(world));
				Assert.Equal("coinsButton is blocked", Host.Commands.Click("coinsButton"));

				world.Click("buttonSkip");
				world.Run(0.5f);
				Assert.Empty(list.GetComponentsInChildren<Tutorial>());
				Assert.Null(list.hookNewGameClick);
				Assert.DoesNotContain("blocked", world.Screen());
			}
		}

		[Fact]
		public void WheelSpinsToTheServersCategoryAndOpensTheCategoryPopUp() {
			using (World world = new World()) {
				StartAndWaitForTutorial(world);
				WheelScene scene = world.NewGame<WheelScene>();
				Assert.True(world.RunUntil(() => scene.GetComponentsInChildren<Tutorial>().Length > 0));
				Assert.Equal(new[] { "wheel", "buttonSkip", "buttonContinue" }, Clickable(world));
				// The server decides the category before the spin. The test reads it so it can
				// check where the disc stops.
				int category = world.Server.State.Games.Single().Sides[0].Move.Wheel;

				world.Click("wheel");
				// The back button is disabled while the wheel spins.
				Assert.Equal("buttonBack is disabled", Host.Commands.Click("buttonBack"));
				Transform disc = scene.wheel.disc.transform;
				float turned = 0f;
				float last = disc.localEulerAngles.z;
				// The short-way change is summed each time the condition is checked, so a whole
				// turn counts as 360 even though the angle wraps.
				world.RunUntil(() => {
					turned += Math.Abs(Turn(last, disc.localEulerAngles.z));
					last = disc.localEulerAngles.z;
					return world.Open<ChooseCategoryBlackPopUp>() != null;
				});

				ChooseCategoryBlackPopUp popup = world.WaitFor<ChooseCategoryBlackPopUp>();
				Assert.Equal(CategoryManager.getCategoryName((Category)category), popup.categoryLabel.label.text);
				Assert.DoesNotContain("changeQuestionButton", world.Screen());
				Assert.True(turned >= 360f, "the wheel turned " + turned + " degrees");
				// Each category takes 60 degrees, and the disc must stop at -category × 60 within
				// two decimals. Example: category 2 stops at -120, which reads as 240.
				Assert.Equal(0f, Turn(last, -category * 60f), 2);
				Assert.Empty(scene.GetComponentsInChildren<Tutorial>());
			}
		}

		[Fact]
		public void WheelDoesNotSpinOnTheOpponentsTurn() {
			using (World world = new World()) {
				StartAndWaitForTutorial(world);
				GameServer.State state = world.Server.State;
				lock (state) {
					// The game is built by hand with a new player on side 0 and the current player
					// on side 1. Both are confirmed, and the deadline is one turn time from now.
					// The restart then loads it into the opponent's-turn list.
					GameServer.Game game = new GameServer.Game();
					game.Id = state.NewGameId();
					game.Lang = "en";
					game.CreatedMs = game.UpdatedMs = GameServer.Rules.NowMs();
					game.DeadlineMs = game.UpdatedMs + GameServer.Rules.TurnTimeMs;
					game.Sides[0] = new GameServer.GameSide(state.CreatePlayer()) { Confirmed = true };
					game.Sides[1] = new GameServer.GameSide(world.Me) { Confirmed = true };
					state.Games.Add(game);
				}
				world.Restart();
				StartAndWaitForTutorial(world);
				world.Click("buttonSkip");
				world.Click("gamesOpponentTurn/listGrid/oneItemPrefab");
				WheelScene scene = world.WaitFor<WheelScene>();
				world.WaitFor<OpponentTurnBlackPopUp>();
				Assert.Equal("", Host.Commands.Call("PopUpBackground", "onCloseClick"));
				Assert.True(world.RunUntil(() => world.Open<OpponentTurnBlackPopUp>() == null));

				world.Click("wheel");
				world.Run(5f);
				Assert.Null(world.Open<ChooseCategoryBlackPopUp>());
				// Five seconds after the click, the disc is still at 0, no category pop-up has
				// opened, and back still works.
				Assert.Equal(0f, scene.wheel.disc.transform.localEulerAngles.z);
				Assert.True(scene.buttonBack.isEnabled);
			}
		}

		[Fact]
		public void RefillLivesTutorialEndsOnSkipAndTheRefillIsStillBought() {
			using (World world = new World()) {
				GamesListScene list = StartAndWaitForTutorial(world);
				// Each new game spends a life. After each return, the test waits for the tutorial
				// hook before the next click. The loop leaves no lives for the next new game.
				for (int i = 0; i < LifeManager.Instance.fullLivesCount; i++) {
					world.NewGame<WheelScene>();
					Assert.True(world.RunUntil(() => world.Open<GamesListScene>() == null));
					Host.Commands.Execute("back");
					list = world.WaitFor<GamesListScene>();
					Assert.True(world.RunUntil(() => list.hookNewGameClick != null), world.Screen());
				}
				GameServer.Player me = world.Me;
				int coins = me.Coins;

				Func<bool> tutorialShows = () => list.GetComponentsInChildren<Tutorial>().Any(t => t.name == "tutorialRefill");
				world.Click("newGameButton");
				world.WaitFor<LivesPopUp>();
				// With no lives left, new game opens LivesPopUp instead of NewGamePopUp.
				Assert.Null(world.Open<NewGamePopUp>());
				Assert.True(world.RunUntil(tutorialShows));
				Assert.Equal("", Host.Commands.Call("PopUpBackground", "onCloseClick"));
				world.WaitFor<CrossPromoPopUp>();
				Assert.Equal("", Host.Commands.Call("PopUpBackground", "onCloseClick"));
				// One open root means only the games list is left, and the refill tutorial must be
				// gone with the pop-ups.
				Assert.True(world.RunUntil(() => Host.Commands.OpenRoots().Count == 1 && list.GetComponentsInChildren<Tutorial>().Length == 0), world.Screen());

				world.Click("newGameButton");
				world.WaitFor<LivesPopUp>();
				Assert.True(world.RunUntil(tutorialShows));
				// Under the tutorial, only the first refill button can be clicked; asking friends
				// is blocked.
				Assert.Equal(new[] { "refillButtons[0]" }, Clickable(world));
				Assert.Contains("askFriendsButtons[0] [button, blocked]", world.Screen());
				world.Click("tutorialRefill/buttonSkip");
				Assert.True(world.RunUntil(() => list.GetComponentsInChildren<Tutorial>().Length == 0));
				world.Click("refillButtons[0]");
				world.WaitFor<NewGamePopUp>();
				// Skipping the tutorial must not stop the purchase: coins drop by the full
				// refill's price, and lives are full again.
				Assert.Equal(coins - ProductId.RefillLivesFull.coinsPrice, me.Coins);
				Assert.Equal(LifeManager.Instance.fullLivesCount, LifeManager.Instance.lifeQuantity);
			}
		}

		[Fact]
		public void PhotoKeepsTheLastUrlsImageWhenAnEarlierUrlsDownloadEndsLater() {
			using (World world = new World()) {
				WebSprite photo = new GameObject("photo").AddComponent<WebSprite>();
				photo.showSpriteAt = photo.gameObject.AddComponent<UI2DSprite>();
				// WebSprite is built by hand outside any scene. b.png is loaded first so its
				// sprite can be compared later.
				photo.spriteUrl = world.Server.Url + "/b.png";
				Assert.True(world.RunUntil(() => photo.showSpriteAt.sprite2D != null));
				Sprite b = photo.showSpriteAt.sprite2D;
				// a.png and then b.png are set back to back. The a.png download may end later, and
				// Assert.Same requires the very same Sprite object to remain.
				photo.spriteUrl = world.Server.Url + "/a.png";
				photo.spriteUrl = world.Server.Url + "/b.png";
				world.Run(1);
				Assert.Same(b, photo.showSpriteAt.sprite2D);
			}
		}
	}
}
