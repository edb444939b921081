using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class TurnTests {
		/// <summary>A guest past the tutorial games (server state arranged, then a fresh start) starts a game
		/// against the built-in opponent and spins the wheel; returns the confirm pop-up.</summary>
		static ChooseCategoryBlackPopUp Spin(World world, Action<GameServer.Player> arrange = null) {
			world.StartAsGuest();
			GameServer.Player me = world.Server.State.FindPlayer(Api.Instance.currentPlayer.playerId);
			lock (world.Server.State) {
				me.TutorialGames = GameServer.Rules.TutorialGameCount;
				if (arrange != null) {
					arrange(me);
				}
			}
			world.Restart();
			world.StartAsGuest();
			world.Click("newGameButton");
			world.WaitFor<NewGamePopUp>();
			world.Click("_okButton");
			world.WaitFor<WheelScene>();
			world.Click("wheel");
			return world.WaitFor<ChooseCategoryBlackPopUp>();
		}

		static GameServer.Player Me(World world) {
			return world.Server.State.FindPlayer(Api.Instance.currentPlayer.playerId);
		}

		static GameServer.Game Game(World world) {
			return world.Server.State.Games.Last();
		}

		/// <summary>Clicks and waits for a new wheel scene.</summary>
		static WheelScene ClickToNewWheel(World world, string path) {
			WheelScene old = world.Open<WheelScene>();
			world.Click(path);
			Assert.True(world.RunUntil(() => world.Open<WheelScene>() != old && world.Open<WheelScene>() != null), world.Screen());
			return world.Open<WheelScene>();
		}

		/// <summary>Confirms the category and opens the first closed box of that kind (server board letter); returns its pop-up.</summary>
		static OpenBoxBlackPopUp OpenBox(World world, char kind) {
			world.Click("playButton");
			world.WaitFor<BoxScene>();
			world.Run(1);
			world.Click("boxes[" + Game(world).Sides[0].Board.IndexOf(kind) + "]/buttonBox");
			return world.WaitFor<OpenBoxBlackPopUp>();
		}

		static T Next<T>(World world, T old) where T : Component {
			Assert.True(world.RunUntil(() => world.Open<T>() != old && world.Open<T>() != null), typeof(T).Name + " did not open:\n" + world.Screen());
			return world.Open<T>();
		}

		/// <summary>Waits for the next question and taps its right or a wrong answer, as a player who knows.</summary>
		static QuestionScene Answer(World world, QuestionScene old, bool right) {
			QuestionScene scene = Next(world, old);
			world.Run(1);
			GameServer.NextMove move = Game(world).Sides[0].Move;
			GameServer.Question q = move.Questions.Concat(move.Crowns.Where(c => c != null).SelectMany(c => c)).First(x => x.Text == scene.questionLabel.text);
			world.Click("answers[" + scene.answers.FindIndex(a => (a._answerLabel.text == q.Answers[0]) == right) + "]/_button");
			return scene;
		}

		[Fact]
		public void J14_ConfirmShowsCategoryAndPerformanceAndPlayOpensBoxes() {
			using (World world = new World()) { try {
				Spin(world, me => {
					foreach (GameServer.CategoryStat stat in me.Stats) {
						stat.Right = 2;
						stat.Wrong = 1;
					}
				});
				string name = CategoryManager.getCategoryName((Category)Game(world).Sides[0].Move.Wheel);
				string screen = world.Screen();
				Assert.Contains("\"" + name + "\"", screen);
				Assert.Contains("\"Your performance: 67%\"", screen);

				world.Click("playButton");
				BoxScene boxes = world.WaitFor<BoxScene>();
				Assert.Contains("\"" + name + "\"", world.Screen());
			} finally { Assert.Empty(UnityEngine.Engine.Errors); } }
		}

		[Fact]
		public void J15_ChangeCategoryForCoinsCostsThePriceAndOpensANewWheel() {
			using (World world = new World()) { try {
				Spin(world);
				int wheel = Game(world).Sides[0].Move.Wheel;
				ClickToNewWheel(world, "changeQuestionButton");
				Assert.Equal(GameServer.Rules.StartCoins - GameServer.Rules.ChangeCategoryPrice, Me(world).Coins);
				Assert.Equal(Me(world).Coins, Api.Instance.currentPlayer.coins);
				Assert.NotEqual(wheel, Game(world).Sides[0].Move.Wheel);
			} finally { Assert.Empty(UnityEngine.Engine.Errors); } }
		}

		[Fact]
		public void J15_WithoutEnoughCoinsTheCoinsShopOpensFirstAndClosingItReturnsToTheCategory() {
			using (World world = new World()) { try {
				Spin(world, me => me.Coins = 4);
				world.Click("changeQuestionButton");
				world.WaitFor<CoinsPopUp>();
				Assert.Equal("", Host.Commands.Call("PopUpBackground", "onCloseClick"));
				world.RunUntil(() => world.Open<CoinsPopUp>() == null && world.Open<ChooseCategoryBlackPopUp>() != null);
				Assert.Null(world.Open<CoinsPopUp>());
				Assert.NotNull(world.Open<ChooseCategoryBlackPopUp>());
				Assert.Equal(4, Me(world).Coins);
			} finally { Assert.Empty(UnityEngine.Engine.Errors); } }
		}

		[Fact]
		public void J16_WithoutAVideoOnlyTheCoinsButtonsAreOfferedAndWork() {
			using (World world = new World()) { try {
				ChooseCategoryBlackPopUp popup = Spin(world);
				Assert.False(popup.changeQuestionButtonVideo.gameObject.activeInHierarchy);
				Assert.True(popup.changeQuestionButtonCoins.gameObject.activeInHierarchy);
				ClickToNewWheel(world, "changeQuestionButtonCoins");
				Assert.Equal(GameServer.Rules.StartCoins - GameServer.Rules.ChangeCategoryPrice, Me(world).Coins);
			} finally { Assert.Empty(UnityEngine.Engine.Errors); } }
		}
	
		[Fact]
		public void J17_ABoxIsChosenOnceItsContentShowsAndPlayStartsItsQuestion() {
			using (World world = new World()) { try {
				Spin(world);
				OpenBoxBlackPopUp popup = OpenBox(world, 'q');
				Assert.Contains("\"Simple question\"", world.Screen());
				string board = Game(world).Sides[0].Board;
				world.Click("buttonContinue");
				QuestionScene question = world.WaitFor<QuestionScene>();
				Assert.Equal(Game(world).Sides[0].Move.Questions[0].Text, question.questionLabel.text);
			} finally { Assert.Empty(UnityEngine.Engine.Errors); } }
		}

		[Fact]
		public void J19_ARightAnswerWinsAPlainBoxAndTheServerCountsIt() {
			using (World world = new World()) { try {
				Spin(world);
				OpenBox(world, 'q');
				world.Click("buttonContinue");
				GameServer.Game game = Game(world);
				int wheel = game.Sides[0].Move.Wheel;
				Answer(world, null, true);
				world.WaitFor<EndLevelScene>();
				Assert.True(world.RunUntil(() => game.Sides[0].Turns == 1));
				Assert.Equal(1, game.Successes);
				Assert.Equal(1, Me(world).Stats[wheel].Right);
			} finally { Assert.Empty(UnityEngine.Engine.Errors); } }
		}
	
		[Fact]
		public void J18_BoxBoostersCountDownOnTheServerAndKingBoxesLeavesTheCrownAndOneOther() {
			using (World world = new World()) { try {
				Spin(world);
				world.Click("playButton");
				BoxScene scene = world.WaitFor<BoxScene>();
				world.Run(1);
				world.Click("placesBooster[2]/prefabBoosterButton/button");
				world.Run(4);
				world.Click("placesBooster[1]/prefabBoosterButton/button");
				world.Run(0.5f);
				Assert.Equal(new[] { 1, 1, 1, 1, 0, 0 }, Me(world).Boosters);
				string screen = world.Screen();
				Assert.Equal(2, screen.Split("quantityLabel \"0\"").Length - 1);
				Assert.Equal(2, screen.Split("button [button, disabled]").Length - 1);
				int crown = Game(world).Sides[0].Board.IndexOf('c');
				Assert.Equal(1f, scene.boxes[crown].boxNode.getAlphaWidget());
				Assert.Equal(7, scene.boxes.Count(b => b.boxNode.getAlphaWidget() < 1f));
			} finally { Assert.Empty(UnityEngine.Engine.Errors); } }
		}

		[Fact]
		public void J20_QuestionBoostersChangeTheQuestionAndCountDown() {
			using (World world = new World()) { try {
				Spin(world);
				OpenBox(world, 'q');
				world.Click("buttonContinue");
				QuestionScene first = world.WaitFor<QuestionScene>();
				world.Run(1);
				world.Click("placesBooster[0]/prefabBoosterButton/button");
				world.Click("placesBooster[2]/prefabBoosterButton/button");
				world.Run(0.5f);
				Assert.Equal(2, first.answers.Count(a => !a.isEnabled));
				Assert.False(first.boosterPanel.getBoosterButton(Booster.DoubleChance).isEnabled);
				Assert.True(int.Parse(first.timerLabel.text.TrimEnd('"')) > 20);

				world.Click("placesBooster[3]/prefabBoosterButton/button");
				QuestionScene second = Next(world, first);
				Assert.NotEqual(first.questionLabel.text, second.questionLabel.text);
				Assert.False(second.boosterPanel.getBoosterButton(Booster.SkipQuestion).isEnabled);
				world.Run(1);
				world.Click("placesBooster[1]/prefabBoosterButton/button");
				Answer(world, first, false);
				world.Run(2);
				Assert.Same(second, world.Open<QuestionScene>());
				Answer(world, first, true);
				world.WaitFor<EndLevelScene>();
				Assert.True(world.RunUntil(() => Me(world).Boosters.Take(4).Sum() == 0 && Game(world).Successes == 1), string.Join(",", Me(world).Boosters));
			} finally { Assert.Empty(UnityEngine.Engine.Errors); } }
		}
	}
}
