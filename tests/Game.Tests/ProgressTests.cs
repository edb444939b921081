// Progress, HUD, ads, promotion and services, each played from "Launch" as a player would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class ProgressTests {
		/// <summary>The app goes to the background (KeyValue saves on pause), the process ends and the player starts it again.</summary>
		static void StartAgain(World world) {
			// Pausing first lets the key-value store save, so the process that starts again reads
			// back what the player left. Without it, values written since the last save would not
			// survive the restart.
			Host.Commands.Execute("pause");
			world.Restart();
			world.StartAsGuest();
		}

		/// <summary>The app goes to the background and back: the games list reloads the player from the server.</summary>
		static void PauseResume(World world) {
			Host.Commands.Execute("pause");
			Host.Commands.Execute("resume");
			// Two seconds of game time give the server reload time to reach the HUD before the
			// caller reads any labels.
			world.Run(2);
		}

		/// <summary>The text of the label at the end of that path under the scene or pop-up (others may be open above it).</summary>
		static string Label(Component root, string path) {
			// The path is matched from its end. For each transform under root, the loop climbs
			// through parents while their names equal the path's segments, last to first. If i
			// falls below 0, every segment matched. Example: for "title/label", a transform named
			// "label" whose parent is "title" takes i from 1 to 0 to -1. The top segment may sit
			// at any depth. The first match in GetComponentsInChildren order wins. The method
			// returns null when nothing matches.
			string[] names = path.Split('/');
			foreach (Transform t in root.GetComponentsInChildren<Transform>()) {
				Transform at = t;
				int i = names.Length - 1;
				while (i >= 0 && at != null && at.name == names[i]) {
					at = at.parent;
					i--;
				}
				if (i < 0) {
					// First() throws if the matched transform carries no UILabel, so the path must
					// end at a label.
					return t.GetComponents<UILabel>().First().text;
				}
			}
			return null;
		}

		/// <summary>The pop-up's close button (wired by hand in the pop-up prefabs).</summary>
		static void Close() {
			// The console answers an empty string when the call went through. Any other text, such
			// as a "… is disabled" message, fails the test.
			Assert.Equal("", Host.Commands.Execute("call PopUpBackground onCloseClick"));
		}

		/// <summary>A new game against a random opponent (a life is spent), then Back to the games list.</summary>
		static void SpendALife(World world, Action<WheelScene> atTheWheel = null) {
			// The one-second run lets the wheel scene settle before the optional check. Waiting
			// for the wheel to close, plus another second, lets the games list show the spent life
			// before the caller reads it.
			WheelScene wheel = world.NewGame<WheelScene>();
			world.Run(1);
			if (atTheWheel != null) {
				atTheWheel(wheel);
			}
			Host.Commands.Execute("back");
			Assert.True(world.RunUntil(() => world.Open<WheelScene>() == null));
			world.Run(1);
		}

		/// <summary>From the games list: a new game (not a tutorial one), the wheel, a question box whose time
		/// runs out; returns the end-of-turn scene once its Continue shows.</summary>
		static EndLevelScene LostTurn(World world) {
			// Raising TutorialGames to 4 keeps the new game from being a tutorial one. Server
			// state is changed only under a lock on it, as everywhere in these tests.
			lock (world.Server.State) {
				world.Me.TutorialGames = 4;
			}
			world.NewGame<WheelScene>();
			world.Click("wheel");
			world.WaitFor<ChooseCategoryBlackPopUp>();
			world.Click("playButton");
			world.WaitFor<BoxScene>();
			// The box to open is the position of 'q' on the player's side of the newest server
			// game. Clicking that box leads to the question.
			world.Click("boxes[" + world.Server.State.Games.Last().SideOf(world.Me).Board.IndexOf('q') + "]/buttonBox");
			world.WaitFor<OpenBoxBlackPopUp>();
			world.Click("buttonContinue");
			world.WaitFor<QuestionScene>();
			// No answer is clicked, so the 60 here gives the question's timer room to run out
			// before the end-of-turn scene shows.
			EndLevelScene end = world.WaitFor<EndLevelScene>(60);
			Assert.True(world.RunUntil(() => end.continueButton.gameObject.activeSelf));
			return end;
		}

		[Fact]
		public void LevelUpShowsOnceForANewLevel() {
			using (World world = new World()) {
				world.StartAsGuest();
				lock (world.Server.State) {
					// 600 experience is past level 1's 500, so the next start must greet level 2.
					world.Me.Experience = 600;
				}
				StartAgain(world);
				Assert.Equal("2", world.WaitFor<LevelUpPopUp>().playerLevel.levelLabel.text);
				world.Click("okButton");
				world.WaitFor<SocialLogInPopUp>();
				world.Click("skipButton");

				StartAgain(world);
				// RunUntil returns false when its limit, here 3, passes without the condition.
				// False therefore means the level-up pop-up did not come back for the same level.
				Assert.False(world.RunUntil(() => world.Open<LevelUpPopUp>() != null, 3));
			}
		}

		[Fact]
		public void NewCrownShowsOnceThenTheCrownTab() {
			using (World world = new World()) {
				world.StartAsGuest();
				lock (world.Server.State) {
					// Rank 320 earns the first bronze crown. After the crown pop-up and the log-in
					// offer, the rank pop-up must open on the League tab with crown 1 shown as
					// obtained.
					world.Me.Rank = 320;
				}
				StartAgain(world);
				world.WaitFor<NewCrownPopUp>();
				world.Click("okButton");
				world.WaitFor<SocialLogInPopUp>();
				world.Click("skipButton");
				RankPopUp rank = world.WaitFor<RankPopUp>();
				Assert.True(rank.tabs[(int)RankPopUp.Tab.League].isChecked);
				Assert.Equal("Bronze crown 1", Label(rank, "currentCrown/title/label"));
				Assert.True(rank.obtainedCrowns[1].gameObject.activeSelf);
				Close();

				StartAgain(world);
				Assert.False(world.RunUntil(() => world.Open<NewCrownPopUp>() != null, 3));
			}
		}

		/// <summary>
		/// Rows gives one "place name rank" string per child of the list grid, in child order.
		/// First() needs every child to carry a RankList_OneRow.
		/// </summary>
		static List<string> Rows(RankList list) {
			List<string> rows = new List<string>();
			foreach (Transform t in list.listGrid.transform) {
				RankList_OneRow row = t.GetComponents<RankList_OneRow>().First();
				rows.Add(row.labelPlace.text + " " + row.labelName.text + " " + row.playerRank.rankLabel.text);
			}
			return rows;
		}

		[Fact]
		public void RankTabsShowTheServersLeaderboards() {
			using (World world = new World()) {
				world.StartAsGuest();
				world.Click("buttonSkip");
				// With the server rank still 0, the rank button reports itself disabled. Only
				// after PauseResume reloads a rank of 320 can it be clicked.
				Assert.Equal("rankButton is disabled", Host.Commands.Click("rankButton"));
				lock (world.Server.State) {
					world.Me.Rank = 320;
					world.Server.State.FindPlayer("bot1").Rank = 900;
					world.Server.State.FindPlayer("bot2").Rank = 350;
				}
				PauseResume(world);
				world.Click("rankButton");
				RankPopUp rank = world.WaitFor<RankPopUp>();
				// The league list leaves out the player at 900, so 350 is first. The world list
				// holds all four players in falling rank.
				Assert.Equal(new[] { "1 Quizbot Max 350", "2 Me 320" }, Rows(rank.leagueList));
				world.Click("tabs[1]/button");
				// A tenth of a second lets the newly chosen tab fill its list before the rows are
				// read.
				world.Run(0.1f);
				Assert.Equal(new[] { "1 Me 320", "2 Quizbot Zoe 0" }, Rows(rank.countryList));
				world.Click("tabs[2]/button");
				world.Run(0.1f);
				Assert.Equal(new[] { "1 Quizbot Ada 900", "2 Quizbot Max 350", "3 Me 320", "4 Quizbot Zoe 0" }, Rows(rank.worldList));
				Assert.False(rank.leagueList.gameObject.activeSelf);
				Assert.True(rank.worldList.gameObject.activeSelf);
			}
		}

		[Fact]
		public void HudFollowsTheServersPlayerAndTheLives() {
			using (World world = new World()) {
				GamesListScene list = world.StartAsGuest();
				world.Click("buttonSkip");
				// A fresh guest shows 50 coins, 3 lives with the timer at "Full", level 1, 0/500
				// progress and rank 0.
				Assert.Equal(new[] { "50", "3", "Full", "1", "0/500", "0" }, new[] { Label(list, "coinsLabel"), Label(list, "countLabel"),
					Label(list, "livesButton/timerLabel"), Label(list, "progress/level/levelLabel"), Label(list, "progressLabel"), Label(list, "rankLabel/label") });
				lock (world.Server.State) {
					world.Me.Coins = 80;
					world.Me.Experience = 600;
					world.Me.Rank = 320;
					// The booster count in slot 5 is checked later at the wheel, where it shows in
					// placesBooster[2].
					world.Me.Boosters[5] = 7;
				}
				PauseResume(world);
				// 600 experience shows as level 2 with 100/1000. Level 2 therefore starts at 500
				// and spans 1000 points.
				Assert.Equal(new[] { "80", "2", "100/1000", "320" }, new[] { Label(list, "coinsLabel"), Label(list, "progress/level/levelLabel"),
					Label(list, "progressLabel"), Label(list, "rankButton/progress/rankLabel/label") });
				Assert.Equal("", Host.Commands.Click("rankButton"));
				world.WaitFor<RankPopUp>();
				Close();

				SpendALife(world, wheel => Assert.Equal("7", Label(wheel, "placesBooster[2]/prefabBoosterButton/quantityLabel")));
				list = world.Open<GamesListScene>();
				Assert.Equal("2", Label(list, "countLabel"));
				// Spending one of 3 lives leaves 2 and starts a 30:00 refill timer. The pattern
				// allows up to ten seconds to have passed, so 29:50 to 29:59 also count.
				Assert.Matches("^(30:00|29:5[0-9])$", Label(list, "livesButton/timerLabel"));
			}
		}

		[Fact]
		public void TheDiscoverIconOpensAnAdAndTheEndOfTurnBannerShowsOne() {
			using (World world = new World()) {
				world.StartAsGuest();
				world.Click("buttonSkip");
				// The discover icon's pop-up must show the placement ending in _2. The end-of-turn
				// banner must show the one ending in _1, in the Ads layout.
				world.Click("discoverAd/clickButton");
				world.WaitFor<DiscoverAdPopUp>();
				Assert.Contains("\"Ad YOUR_FACEBOOK_PLACEMENT_ID_2\"", world.Screen());
				world.Click("skip");
				EndLevelScene end = LostTurn(world);
				Assert.True(end.banner.isShown);
				Assert.Equal(EndLevelScene.Mode.Ads, end.layoutModes.layout);
				Assert.Contains("\"Ad YOUR_FACEBOOK_PLACEMENT_ID_1\"", world.Screen());
				world.Click("continueButton");
				world.WaitFor<SocialLogInPopUp>();
				world.Click("skipButton");
				world.WaitFor<OpponentTurnBlackPopUp>();
				world.Click("continueButton");
				Assert.True(world.RunUntil(() => world.Open<EndLevelScene>() == null && world.Open<WheelScene>() == null));

				// The same banner is shown again after its place let it go, and goes back to the pool once more.
				Assert.True(LostTurn(world).banner.isShown);
				// The second time, no log-in offer sits between this Continue and the
				// opponent's-turn pop-up.
				world.Click("continueButton");
				world.WaitFor<OpponentTurnBlackPopUp>();
				world.Click("continueButton");
				Assert.True(world.RunUntil(() => world.Open<EndLevelScene>() == null));
				Assert.True(BannerAds.Instance.hasFill(BannerAds.ProviderId.FacebookNative));
			}
		}

		[Fact]
		public void AfterAWatchedVideoTheNextIsOfferedAgain() {
			using (World world = new World()) {
				world.StartAsGuest();
				world.Click("buttonSkip");
				// Two spent lives leave 1. After each return to the games list, its skip button
				// has to be clicked again before the next step.
				SpendALife(world);
				world.Click("buttonSkip");
				SpendALife(world);
				world.Click("buttonSkip");
				world.Click("livesButton");
				LivesPopUp popup = world.WaitFor<LivesPopUp>();
				world.Click("rewardButtons[0]");
				// The check asks for a LivesPopUp that is open and is not the first instance. The
				// video reward must replace the pop-up, not merely update it.
				Assert.True(world.RunUntil(() => world.Open<LivesPopUp>() != popup && world.Open<LivesPopUp>() != null));
				Assert.Equal(2, LifeManager.Instance.lifeQuantity);
				// After the video the player has 2 lives, still short of full, so the new pop-up
				// is again in NotFullVideo layout and offers another video.
				Assert.Equal(LivesPopUp.Mode.NotFullVideo, world.Open<LivesPopUp>().layoutModes.layout);
			}
		}

		[Fact]
		public void MoreGamesFromTheServersPromoList() {
			using (World world = new World()) {
				world.StartAsGuest();
				world.Click("buttonSkip");
				world.Click("crossPromoButton/button");
				CrossPromoPopUp promo = world.WaitFor<CrossPromoPopUp>();
				// The server's promo list yields exactly one item. Clicking it must print an
				// OpenURL to its store page while Printed captures console output.
				Assert.Equal(1, promo.itemList.transform.childCount);
				using (Printed printed = new Printed()) {
					world.Click("oneItemPrefab/parent/prefab");
					Assert.Contains("OpenURL market://details?id=com.example.wordmatch", printed.ToString());
				}
			}
		}

		[Fact]
		public void AnalyticsProvidersGetTheGamesEvents() {
			string log;
			// Printed wraps the whole World, so everything printed from start to disposal is in
			// the log. Each expected line only needs to appear somewhere; order is not checked.
			using (Printed printed = new Printed()) {
				using (World world = new World()) {
					world.StartAsGuest();
					world.Click("buttonSkip");
					lock (world.Server.State) {
						world.Me.Experience = 600;
					}
					PauseResume(world);
					world.Click("saleButton");
					world.WaitFor<StarterPackPopUp>();
					// Buying and then continuing past the purchase pop-up ends with the
					// Payment.Cancel events checked below.
					world.Click("buyButton");
					world.WaitFor<PurchasePopUp>();
					world.Click("continueButton");
					SpendALife(world);
				}
				log = printed.ToString();
			}
			foreach (string line in new[] {
				"[Tapjoy] install", "[Tapjoy] user p1", "[devtodev] initialize", "[Unity Analytics] user p1",
				"[Facebook] app event Tut - 1Lan-1 Skip", "[Tapjoy] event Tutorial / 1Lan-1 Skip", "[Unity Analytics] Tutorial - 1Lan-1 Skip",
				"[Facebook] app event fb_mobile_level_achieved {\"fb_level\":\"2\"}", "[Tapjoy] user level 2", "[devtodev] level up 2", "[Unity Analytics] LevelUp",
				"[Tapjoy] event Payment.Cancel / Promo (starter_pack_6, 0002)", "[Unity Analytics] Payment.Cancel",
				"[Facebook] app event Game - New-Game", "[Tapjoy] event Game / New-Game", "[Unity Analytics] Game - New-Game" }) {
				Assert.Contains(line, log);
			}
		}

		[Fact]
		public void MusicAndSoundSwitchesSurviveARestartAndSoundOffSilencesEffects() {
			using (World world = new World()) {
				world.StartAsGuest();
				AudioSource music = SoundManager.Instance.GetComponent<AudioSource>();
				Assert.True(music.isPlaying);
				world.Click("buttonSkip");
				using (Printed printed = new Printed()) {
					// Printed must hold exactly these two lines after both clicks. Two clicks
					// therefore print only one click sound.
					world.Click("musicButton/button");
					Assert.False(music.isPlaying);
					world.Click("soundButton/button");
					Assert.Equal("[Audio] stop backgroundMusic\n[NGUI] sound onClickSound\n", printed.ToString());
				}
				Assert.False(NGUITools.isSoundOn);
				// The switches must still be off after a restart, and every SettingsButton on the
				// games list must show spriteOff.
				StartAgain(world);
				world.Run(1);
				Assert.False(SoundManager.isMusicOn);
				// The AudioSource is fetched again because the restart may bring up a new
				// SoundManager.
				music = SoundManager.Instance.GetComponent<AudioSource>();
				Assert.False(music.isPlaying);
				Assert.False(NGUITools.isSoundOn);
				foreach (SettingsButton button in world.Open<GamesListScene>().GetComponentsInChildren<SettingsButton>()) {
					Assert.Equal("spriteOff", button.icon.sprite2D.name);
				}
				world.Click("buttonSkip");
				world.Click("soundButton/button");
				Assert.True(NGUITools.isSoundOn);
				world.Click("musicButton/button");
				Assert.True(music.isPlaying);
			}
		}

		[Fact]
		public void LanguageCountryAndPricesFromTheLocale() {
			// The culture is saved and put back in finally, so a failing assertion does not leave
			// other tests under de-DE.
			CultureInfo culture = CultureInfo.CurrentCulture;
			try {
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				using (World world = new World()) {
					world.StartAsGuest();
					world.Click("buttonSkip");
					Assert.Equal(new[] { "de", "de", "de" }, new[] { Localization.language, world.Me.Lang, world.Me.Country });
					world.Click("saleButton");
					// The price shows a comma as its decimal separator under de-DE.
					Assert.Equal("only: $5,99", Label(world.WaitFor<StarterPackPopUp>(), "labelPrice/label"));

					CultureInfo.CurrentCulture = new CultureInfo("it-CH");
					// A second device brings a new guest whose locale is read afresh. Under it-CH
					// the language falls to "en" while the country becomes "ch".
					world.Device("device2");
					world.StartAsGuest();
					Assert.Equal(new[] { "en", "en", "ch" }, new[] { Localization.language, world.Me.Lang, world.Me.Country });
				}
			} finally {
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void PrefsAndSecuredValuesSurviveARestart() {
			using (World world = new World()) {
				world.StartAsGuest();
				PaymentsManager.PaymentResult payment = new PaymentsManager.PaymentResult { paymentId = "pay-7", transactionId = "tr-7" };
				// One value goes under the default key. An array of two goes under the key
				// "other".
				SecuredKeyValue.write("last", payment);
				SecuredKeyValue.writeArray("all", new List<PaymentsManager.PaymentResult> { payment, payment }, "other");
				StartAgain(world);

				Assert.Equal("tr-7", SecuredKeyValue.read<PaymentsManager.PaymentResult>("last", null).transactionId);
				// Reading "last" with the "other" key returns null, so a value reads back only
				// with the key it was written with.
				Assert.Null(SecuredKeyValue.read<PaymentsManager.PaymentResult>("last", null, "other"));
				Assert.Equal(new[] { "pay-7", "pay-7" }, SecuredKeyValue.readArray<PaymentsManager.PaymentResult>("all", "other").Select(p => p.paymentId));
				string stored = File.ReadAllText(Path.Combine(Application.persistentDataPath, "prefs.json"));
				// The prefs file must contain neither the payment id nor the key name "last" in
				// plain text.
				Assert.DoesNotContain("pay-7", stored);
				Assert.DoesNotContain("\"last\"", stored);
			}
		}
	}
}
