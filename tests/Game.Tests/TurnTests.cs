// Playing a turn: the category, the boxes, the questions, the boosters and the crown,
// clicked as a player would against the server stand-in.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests {
	public class TurnTests {
		/// <summary>A guest past the tutorial games (server state arranged, then a fresh start) starts a game
		/// against the built-in opponent and spins the wheel, up to the confirm pop-up.</summary>
		static void Spin(World world, Action<GameServer.Player> arrange = null) {
			// The guest starts once so the server creates its player. The player is then changed
			// under the lock, and the restart makes the client load the changed values on a fresh
			// start.
			world.StartAsGuest();
			lock (world.Server.State) {
				world.Me.TutorialGames = GameServer.Rules.TutorialGameCount;
				if (arrange != null) {
					arrange(world.Me);
				}
			}
			world.Restart();
			world.StartAsGuest();
			world.NewGame<WheelScene>();
			world.Click("wheel");
			world.WaitFor<ChooseCategoryBlackPopUp>();
		}

		/// <summary>Changes my side of the game on the server, then buys a category change (the client reads
		/// the game anew) and spins again.</summary>
		static void Rearrange(World world, Action<GameServer.GameSide> arrange) {
			// The current pop-up is kept so Next can wait for a new instance. Buying a category
			// change makes the client read the game again, so the board or crowns changed under
			// the lock are the ones the new wheel uses.
			ChooseCategoryBlackPopUp old = world.Open<ChooseCategoryBlackPopUp>();
			lock (world.Server.State) {
				// Every helper here treats Sides[0] as the guest's side.
				arrange(Game(world).Sides[0]);
			}
			NewWheel(world, "changeQuestionButtonCoins");
			world.Click("wheel");
			Next(world, old);
		}

		static GameServer.Game Game(World world) {
			return world.Server.State.Games.Last();
		}

		static T Next<T>(World world, T old) where T : Component {
			// Waits for an instance other than old; with old null, any open one will do.
			Assert.True(world.RunUntil(() => world.Open<T>() != old && world.Open<T>() != null), typeof(T).Name + " did not open:\n" + world.Screen());
			return world.Open<T>();
		}

		static WheelScene NewWheel(World world, string click) {
			WheelScene old = world.Open<WheelScene>();
			world.Click(click);
			return Next(world, old);
		}

		/// <summary>Plays the category and opens the first closed box of that kind (letter of the server's board).</summary>
		static OpenBoxBlackPopUp OpenBox(World world, char kind) {
			world.Click("playButton");
			world.WaitFor<BoxScene>();
			world.Run(1);
			world.Click("boxes[" + Game(world).Sides[0].Board.IndexOf(kind) + "]/buttonBox");
			return world.WaitFor<OpenBoxBlackPopUp>();
		}

		/// <summary>Waits for a question other than old, then answers as a player who knows:
		/// 'r' the right answer, 'w' a wrong one, 't' none until the time is up.</summary>
		static QuestionScene Answer(World world, QuestionScene old, char answer) {
			QuestionScene scene = Next(world, old);
			if (answer == 't') {
				// 31 is one second past the 30-second answer time, so no answer is clicked before
				// the time-out.
				world.Run(31);
				return scene;
			}
			world.Run(1);
			GameServer.NextMove move = Game(world).Sides[0].Move;
			GameServer.Question q = move.Questions.Concat(move.Crowns.Where(c => c != null).SelectMany(c => c)).First(x => x.Text == scene.questionLabel.text);
			// For 'r' this clicks the label equal to the right answer; for 'w' it clicks the first
			// label that differs from it.
			world.Click("answers[" + scene.answers.FindIndex(a => (a._answerLabel.text == q.Answers[0]) == (answer == 'r')) + "]/_button");
			return scene;
		}

		/// <summary>Waits until the server has applied the turn's result (read under its lock, as it applies it whole).</summary>
		static void TurnSent(World world) {
			world.WaitFor<EndLevelScene>();
			Assert.True(world.RunUntil(() => {
				// Turns is read under the lock, so a half-applied result is never seen.
				lock (world.Server.State) {
					return Game(world).Sides[0].Turns == 1;
				}
			}));
		}

		[Fact]
		public void ConfirmShowsCategoryAndPerformanceAndPlayOpensItsBoxes() {
			Play(world => {
				Spin(world, me => {
					foreach (GameServer.CategoryStat stat in me.Stats) {
						// Two right and one wrong in every category gives 2 of 3, shown rounded as
						// 67%.
						stat.Right = 2;
						stat.Wrong = 1;
					}
				});
				string name = CategoryManager.getCategoryName((Category)Game(world).Sides[0].Move.Wheel);
				Assert.Contains("\"" + name + "\"", world.Screen());
				Assert.Contains("\"Your performance: 67%\"", world.Screen());
				world.Click("playButton");
				Assert.Equal(name, world.WaitFor<BoxScene>().categoryTitle.label.text);
			});
		}

		[Fact]
		public void ChangeCategoryForCoinsCostsThePriceAndOpensANewWheel() {
			Play(world => {
				Spin(world);
				int wheel = Game(world).Sides[0].Move.Wheel;
				NewWheel(world, "changeQuestionButtonCoins");
				// The price comes off the server's coins, and the client's player shows the same
				// count.
				Assert.Equal(GameServer.Rules.StartCoins - GameServer.Rules.ChangeCategoryPrice, world.Me.Coins);
				Assert.Equal(world.Me.Coins, Api.Instance.currentPlayer.coins);
				Assert.NotEqual(wheel, Game(world).Sides[0].Move.Wheel);
			});
		}

		[Fact]
		public void WithoutEnoughCoinsTheShopOpensFirstAndClosingItReturnsToTheCategory() {
			Play(world => {
				// With only 4 coins the change opens the shop first. Closing the shop from its
				// background leaves the coins at 4.
				Spin(world, me => me.Coins = 4);
				world.Click("changeQuestionButtonCoins");
				world.WaitFor<CoinsPopUp>();
				Assert.Equal("", Host.Commands.Call("PopUpBackground", "onCloseClick"));
				Assert.True(world.RunUntil(() => world.Open<CoinsPopUp>() == null && world.Open<ChooseCategoryBlackPopUp>() != null));
				Assert.Equal(4, world.Me.Coins);
			});
		}

		[Fact]
		public void AWatchedVideoChangesTheCategoryWithoutCoins() {
			Play(world => {
				Spin(world);
				int wheel = Game(world).Sides[0].Move.Wheel;
				NewWheel(world, "changeQuestionButtonVideo");
				Assert.Equal(GameServer.Rules.StartCoins, world.Me.Coins);
				Assert.NotEqual(wheel, Game(world).Sides[0].Move.Wheel);
			});
		}

		[Fact]
		public void ABoxIsChosenOnceShowsItsContentAndPlayStartsItsQuestion() {
			Play(world => {
				Spin(world);
				OpenBox(world, 'q');
				Assert.Contains("\"Simple question\"", world.Screen());
				// Once a box is chosen, every box is disabled.
				Assert.All(world.Open<BoxScene>().boxes, b => Assert.False(b.isEnabled));
				world.Click("buttonContinue");
				QuestionScene question = world.WaitFor<QuestionScene>();
				Assert.Equal(Game(world).Sides[0].Move.Questions[0].Text, question.questionLabel.text);
			});
		}

		[Fact]
		public void BoxBoostersCountDownOnTheServerAndKingBoxesLeavesTheCrownAndOneOther() {
			Play(world => {
				Spin(world);
				world.Click("playButton");
				BoxScene scene = world.WaitFor<BoxScene>();
				world.Run(1);
				world.Click("placesBooster[2]/prefabBoosterButton/button");
				world.Run(4);
				world.Click("placesBooster[1]/prefabBoosterButton/button");
				world.Run(0.5f);
				// The two boxes boosters go from 1 to 0 on the server. That leaves two zero
				// quantity labels and two disabled buttons on screen.
				Assert.Equal(new[] { 1, 1, 1, 1, 0, 0 }, world.Me.Boosters);
				string screen = world.Screen();
				// n matches split the text into n + 1 pieces, hence the - 1.
				Assert.Equal(2, screen.Split("quantityLabel \"0\"").Length - 1);
				Assert.Equal(2, screen.Split("button [button, disabled]").Length - 1);
				// The crown box stays fully opaque, and seven of the nine boxes fade, which leaves
				// the crown and one other.
				Assert.Equal(1f, scene.boxes[Game(world).Sides[0].Board.IndexOf('c')].boxNode.getAlphaWidget());
				Assert.Equal(7, scene.boxes.Count(b => b.boxNode.getAlphaWidget() < 1f));
			});
		}

		[Theory]
		[InlineData("qqqqqqqqq")]
		[InlineData("QQQQQQQcq")]
		public void KingBoxesIsDisabledWithoutACrownBoxOrWithFewerThanThreeClosed(string board) {
			Play(world => {
				Spin(world);
				// The first board has no crown box. The second has only its last two letters
				// lowercase, c and q, the case the name calls fewer than three closed.
				Rearrange(world, side => side.Board = board);
				world.Click("playButton");
				BoxScene scene = world.WaitFor<BoxScene>();
				world.Run(1);
				Assert.False(scene.boosterPanel.getBoosterButton(Booster.Box_King_Boxes).isEnabled);
				// The x-ray booster stays enabled on both boards.
				Assert.True(scene.boosterPanel.getBoosterButton(Booster.Box_X_Ray).isEnabled);
			});
		}

		/// <summary>Two questions, one right needed; two for the crown, a wrong one ends it; three in 30 seconds:
		/// all right, or a time-out ends it as a wrong answer; a plain box's time-out is wrong.</summary>
		[Theory]
		[InlineData('b', "wr", true)]
		[InlineData('a', "w", false)]
		[InlineData('d', "rrr", true)]
		[InlineData('d', "t", false)]
		[InlineData('q', "t", false)]
		public void EachBoxKindCountsItsAnswersByItsRule(char kind, string answers, bool success) {
			Play(world => {
				Spin(world);
				int wheel = Game(world).Sides[0].Move.Wheel;
				OpenBox(world, kind);
				world.Click("buttonContinue");
				QuestionScene last = null;
				foreach (char answer in answers) {
					last = Answer(world, last, answer);
				}
				TurnSent(world);
				// For 'b' with "wr": a wrong then a right answer succeeds, giving Successes 1,
				// Passes 0, Right 1 and Wrong 1. Time-outs count as wrong, since every letter but
				// 'r' is tallied as Wrong.
				Assert.Equal(success ? 1 : 0, Game(world).Successes);
				Assert.Equal(success ? 0 : 1, Game(world).Passes);
				Assert.Equal(answers.Count(a => a == 'r'), world.Me.Stats[wheel].Right);
				Assert.Equal(answers.Count(a => a != 'r'), world.Me.Stats[wheel].Wrong);
			});
		}

		[Fact]
		public void QuestionBoostersChangeTheQuestionAndCountDown() {
			Play(world => {
				Spin(world);
				OpenBox(world, 'q');
				world.Click("buttonContinue");
				QuestionScene first = world.WaitFor<QuestionScene>();
				world.Run(1);
				world.Click("placesBooster[0]/prefabBoosterButton/button");
				world.Click("placesBooster[2]/prefabBoosterButton/button");
				world.Run(0.5f);
				// After the boosters at places 0 and 2, two answers are disabled, double chance
				// can no longer be clicked, and the timer still reads above 20.
				Assert.Equal(2, first.answers.Count(a => !a.isEnabled));
				Assert.False(first.boosterPanel.getBoosterButton(Booster.DoubleChance).isEnabled);
				Assert.True(int.Parse(first.timerLabel.text.TrimEnd('"')) > 20);

				// The booster at place 3 replaces the question: a new scene opens with other text,
				// and skip is then disabled.
				world.Click("placesBooster[3]/prefabBoosterButton/button");
				QuestionScene second = Next(world, first);
				Assert.NotEqual(first.questionLabel.text, second.questionLabel.text);
				Assert.False(second.boosterPanel.getBoosterButton(Booster.SkipQuestion).isEnabled);
				// With the bomb used up, its button opens the buy pop-up instead; closing it
				// returns to the question.
				world.Click("placesBooster[0]/prefabBoosterButton/button");
				Assert.Equal("The bomb will remove two wrong answers", world.WaitFor<BuyBoosterPopUp>().boosterDecription.text);
				Assert.Equal("", Host.Commands.Call("PopUpBackground", "onCloseClick"));
				world.Run(1);
				world.Click("placesBooster[1]/prefabBoosterButton/button");
				// Next waits for a scene other than first, so this answers the second scene. After
				// the booster at place 1, the wrong answer leaves that same scene open for a
				// second try.
				Answer(world, first, 'w');
				world.Run(2);
				Assert.Same(second, world.Open<QuestionScene>());
				Answer(world, first, 'r');
				TurnSent(world);
				Assert.Equal(1, Game(world).Successes);
				// The first four booster counts all reach 0 on the server.
				Assert.True(world.RunUntil(() => world.Me.Boosters.Take(4).Sum() == 0));
			});
		}

		[Fact]
		public void ACrownBoxOffersTheCategoriesAndARightAnswerWinsTheChosenCrown() {
			Play(world => {
				Spin(world);
				OpenBox(world, 'c');
				Assert.Contains("\"Crown\"", world.Screen());
				world.Click("buttonContinue");
				world.WaitFor<ChooseCrownScene>();
				// With no crowns owned, all six categories are offered.
				Assert.Equal(6, world.Screen().Split("_checkboxes[").Length - 1);
				world.Click("_checkboxes[2]/button");
				world.Click("_continueButton");
				QuestionScene question = Answer(world, null, 'r');
				Assert.True(question.crownSprite.gameObject.activeSelf);
				// Checkbox 2 gives Art, so the question comes from the Art crown list and Art
				// becomes the only crown won.
				Assert.Contains(Game(world).Sides[0].Move.Crowns[(int)Category.Art], q => q.Text == question.questionLabel.text);
				TurnSent(world);
				Assert.Equal(new[] { (int)Category.Art }, Game(world).Sides[0].Crowns);
			});
		}

		[Fact]
		public void TwoRightOfferOnlyTheCrownsNotOwnedAndAWrongCrownAnswerWinsNone() {
			Play(world => {
				Spin(world);
				// With crowns 0 and 2 owned, four categories remain, and History and Art are not
				// among them.
				Rearrange(world, side => side.Crowns.AddRange(new[] { 0, 2 }));
				OpenBox(world, 'a');
				world.Click("buttonContinue");
				// Two right answers in a row; the inner call's scene is passed to the outer call
				// as old.
				QuestionScene last = Answer(world, Answer(world, null, 'r'), 'r');
				world.WaitFor<ChooseCrownScene>();
				// Only the part from the crown scene on is counted, so earlier parts of the dump
				// cannot add matches.
				string screen = world.Screen().Substring(world.Screen().IndexOf("ChooseCrownScene"));
				Assert.Equal(4, screen.Split("_checkboxes[").Length - 1);
				Assert.DoesNotContain("\"History\"", screen);
				Assert.DoesNotContain("\"Art\"", screen);
				world.Click("_checkboxes[1]/button");
				world.Click("_continueButton");
				string crown = Answer(world, last, 'w').questionLabel.text;
				Assert.Contains(Game(world).Sides[0].Move.Crowns[(int)Category.Entertainment], q => q.Text == crown);
				TurnSent(world);
				// Checkbox 1 here gives Entertainment. The wrong answer leaves the crowns at 0 and
				// 2 and passes the turn.
				Assert.Equal(new[] { 0, 2 }, Game(world).Sides[0].Crowns);
				Assert.Equal(1, Game(world).Passes);
			});
		}
	}
}
