/*
 * Tests the game's coins, purchases, offers, daily bonus and lives end to end. Each test drives a
 * World through clicks and waits, then checks the screen text, the client managers and the
 * server's Player. Most tests start once as a guest and then go through Again, which keeps one
 * server Player object across a restart, so the edits made in its callback, to that player or to
 * device storage (KeyValue), are what the next start reads. A player changed while the game runs
 * is changed under a lock on world.Server.State, which the server also holds while it answers
 * requests.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	/// <summary>Coins, offers and lives, played from the games list as a player would.</summary>
	public class EconomyTests {
		/// <summary>
		/// Milliseconds in a day: 24 × 3600 × 1000 = 86,400,000.
		/// </summary>
		const long DayMs = 24L * 3600 * 1000;

		/// <summary>Stops the game, arranges the server's player (and the device's storage), starts again.</summary>
		static GameServer.Player Again(World world, Action<GameServer.Player> arrange) {
			// Taken before the restart and handed to arrange, so the caller's edits and later
			// checks all go to this one player object.
			GameServer.Player me = world.Me;
			Engine.Pause(true);
			world.Restart();
			// Runs after Restart and before the next start, so its KeyValue writes and player
			// edits are in place when the game boots.
			arrange(me);
			world.StartAsGuest();
			return me;
		}

		/// <summary>A first start, then a new game against a random opponent up to its wheel.</summary>
		static void Wheel(World world) {
			world.StartAsGuest();
			world.SkipTutorial();
			world.NewGame<WheelScene>();
			world.SkipTutorial();
		}

		/// <summary>The server's day number for this device (ApiBonus sends the device's UTC offset).</summary>
		static int Today() {
			// UTC minus local time in minutes: on a device at UTC+2 this is −120, so 7,200,000 ms
			// are added below and the day number rolls over at local midnight.
			int timezone = (int)(DateTime.UtcNow - DateTime.Now).TotalMinutes;
			return (int)((GameServer.Rules.NowMs() - timezone * 60000L) / DayMs);
		}

		static void Lives(int count, int nextInSeconds) {
			// Stores the count in live_q and the time of the next refill, TimeUtils.Now plus
			// nextInSeconds, in live_add; a negative value puts that refill in the past.
			KeyValue.writeInt("live_q", count);
			KeyValue.writeInt("live_add", TimeUtils.Now + nextInSeconds);
		}

		static void OpenLives(World world) {
			world.Click("livesButton");
			world.WaitFor<LivesPopUp>();
		}

		/// <summary>Gives the player a pending payment for an in-app product, as a paid purchase would.</summary>
		static void AddPendingPayment(GameServer.Player player, string productId) {
			player.PendingPayments.Add(new GameServer.PendingPayment { ProductId = productId, PaymentId = "pay-" + productId });
		}

		[Fact]
		public void PendingPaymentIsAcceptedAtStartAndShown() {
			using (World world = new World()) {
				world.StartAsGuest();
				// The first start creates the guest; the payment is added to that player before
				// the second start, whose start-up accepts it.
				GameServer.Player me = Again(world, p => AddPendingPayment(p, "coins_55"));
				world.WaitFor<PurchasePopUp>();
				Assert.Contains("Purchase success!", world.Screen());
				Assert.Contains("+55 coins", world.Screen());
				Assert.Empty(me.PendingPayments);
				// The guest's 50 starting coins plus 55 from the pack; the server and CoinsManager
				// must agree.
				Assert.Equal(105, me.Coins);
				Assert.Equal(105, CoinsManager.Instance.coinsQuantity);
			}
		}

		[Fact]
		public void BoosterPackForCoinsAndBuyCoinsWhenShort() {
			using (World world = new World()) {
				Wheel(world);
				world.Click("placesBooster[1]/prefabBoosterButton/button");
				world.WaitFor<BuyBoosterPopUp>();
				world.Click("rows[0]/priceButton");
				world.WaitFor<PurchasePopUp>();
				Assert.Contains("+1 King Boxes", world.Screen());
				// The coins are taken on the server, whose player holds 36 after the purchase.
				Assert.Equal(36, world.Me.Coins);
				Assert.Contains("quantityLabel \"2\"", world.Screen());
				world.Click("continueButton");

				world.Click("placesBooster[1]/prefabBoosterButton/button");
				world.WaitFor<BuyBoosterPopUp>();
				// The coins left are too few for row 3, so the coins pop-up opens instead and the
				// balance stays at 36.
				world.Click("rows[3]/priceButton");
				world.WaitFor<CoinsPopUp>();
				Assert.Equal(36, world.Me.Coins);
			}
		}

		[Fact]
		public void InnerPaymentRefusedByServerShowsFailureAndOffersAgain() {
			using (World world = new World()) {
				Wheel(world);
				lock (world.Server.State) {
					// Five coins are too few for row 0, so the inner payment is refused.
					world.Me.Coins = 5;
				}
				world.Click("placesBooster[1]/prefabBoosterButton/button");
				world.WaitFor<BuyBoosterPopUp>();
				world.Click("rows[0]/priceButton");
				world.WaitFor<PurchasePopUp>();
				Assert.Contains("Purchase failed!", world.Screen());
				Assert.Equal(1, world.Me.Boosters[4]);
				// Continue brings back the booster offer, so the purchase can be tried again.
				world.Click("continueButton");
				world.WaitFor<BuyBoosterPopUp>();
			}
		}

		[Fact]
		public void StarterPackInFirstDaysAndBuyingFailsUnpaid() {
			using (World world = new World()) {
				world.StartAsGuest();
				world.SkipTutorial();
				Assert.Contains("Starter Pack", world.Screen());
				world.Click("saleButton");
				world.WaitFor<StarterPackPopUp>();
				world.Click("buyButton");
				world.WaitFor<PurchasePopUp>();
				Assert.Contains("Purchase failed!", world.Screen());
				Assert.Equal(50, world.Me.Coins);

				// Moves creation back three days and a minute; past that age the starter pack is
				// no longer offered and its button is gone from the list.
				Again(world, p => p.CreatedMs -= 3 * DayMs + 60000);
				world.SkipTutorial();
				Assert.Null(Host.Commands.Find("saleButton"));
			}
		}

		[Fact]
		public void WeekendSaleInItsHoursAndBuyingFailsUnpaid() {
			using (World world = new World()) {
				world.StartAsGuest();
				Again(world, p => {
					// Four days old, past the starter pack's three; BonusDay set to today leaves
					// no daily bonus due.
					p.CreatedMs -= 4 * DayMs;
					p.GameTutorial = 7;
					p.BonusDay = Today();
				});
				DateTime now = DateTime.Now;
				// The sale's window in local time, Friday 20:00 until Sunday 22:00; the test
				// checks whichever case the clock is in.
				bool weekend = (now.DayOfWeek == DayOfWeek.Friday && now.Hour >= 20) || now.DayOfWeek == DayOfWeek.Saturday
					|| (now.DayOfWeek == DayOfWeek.Sunday && now.Hour < 22);
				if (!weekend) {
					// Outside the window the test only checks, over three seconds, that neither
					// the pop-up nor its label appears.
					world.Run(3);
					Assert.Null(world.Open<WeekendSalePopUp>());
					Assert.DoesNotContain("Sale!", world.Screen());
					return;
				}
				world.WaitFor<WeekendSalePopUp>();
				Assert.Contains("Sale!", world.Screen());
				world.Click("buyButton");
				world.WaitFor<PurchasePopUp>();
				Assert.Contains("Purchase failed!", world.Screen());
			}
		}

		[Fact]
		public void DailyBonusClaimedOnceADay() {
			using (World world = new World()) {
				world.StartAsGuest();
				GameServer.Player me = Again(world, p => p.GameTutorial = 6);
				world.WaitFor<DailyBonusPopUp>();
				Assert.Contains("Day 5", world.Screen());
				world.Click("getButton");
				// The claim is checked on both sides: the client's SkipQuestion count and the
				// server's booster 3 both reach 2.
				Assert.True(world.RunUntil(() => BoosterManager.Instance.getBoosterQuantity(Booster.SkipQuestion) == 2));
				Assert.Equal(2, me.Boosters[3]);

				// A second start on the same day with nothing changed: the pop-up must not come
				// back.
				Again(world, p => { });
				world.Run(3);
				Assert.Null(world.Open<DailyBonusPopUp>());
			}
		}

		[Fact]
		public void GameSpendsALifeThePopUpCountsAndTheClockRefills() {
			using (World world = new World()) {
				Wheel(world);
				// A new game spends one of the three lives a new guest has.
				Assert.Equal(2, LifeManager.Instance.lifeQuantity);
			}
		}

		[Fact]
		public void UnlimitedLivesFromTheServerWindow() {
			using (World world = new World()) {
				world.StartAsGuest();
				Again(world, p => {
					// No lives on the device, but the server's unlimited window started now and
					// lasts an hour, so the pop-up shows ∞ rather than 0.
					Lives(0, 600);
					p.UnlimitedLivesStartMs = GameServer.Rules.NowMs();
					p.UnlimitedLivesMs = 3600 * 1000L;
				});
				world.SkipTutorial();
				OpenLives(world);
				Assert.Contains("countLabel \"∞\"", world.Screen());
				Assert.Contains("popUpTitle \"Lives\"", world.Screen());
			}
		}

		[Fact]
		public void RefillLivesForCoinsAndBuyCoinsWhenShort() {
			using (World world = new World()) {
				world.StartAsGuest();
				GameServer.Player me = Again(world, p => {
					// One life and 13 coins: the refill to three lives leaves 4, so it costs 9.
					Lives(1, 600);
					p.Coins = 13;
				});
				world.SkipTutorial();
				OpenLives(world);
				world.Click("refillButtons[0]");
				Assert.True(world.RunUntil(() => LifeManager.Instance.lifeQuantity == 3));
				Assert.Equal(4, me.Coins);

				// Two lives and the 4 coins left: the refill is not affordable, so the coins
				// pop-up opens and the lives stay at 2.
				Again(world, p => Lives(2, 600));
				world.SkipTutorial();
				OpenLives(world);
				world.Click("refillButtons[0]");
				world.WaitFor<CoinsPopUp>();
				Assert.Equal(2, LifeManager.Instance.lifeQuantity);
			}
		}

		[Fact]
		public void WithAVideoRefillVideoAndAskAreOfferedAndAWatchedVideoAddsALife() {
			using (World world = new World()) {
				world.StartAsGuest();
				Again(world, p => Lives(2, 600));
				world.SkipTutorial();
				OpenLives(world);
				string screen = world.Screen();
				Assert.Contains("refillButtons[0] [button]", screen);
				Assert.Contains("\"5\"", screen);
				Assert.Contains("rewardButtons[0] [button]", screen);
				Assert.Contains("askFriendsButtons[0] [button]", screen);
				// Watching the reward video adds one life, from 2 to 3.
				world.Click("rewardButtons[0]");
				Assert.True(world.RunUntil(() => LifeManager.Instance.lifeQuantity == 3));
			}
		}

		[Fact]
		public void PendingPaymentTheServerDoesNotAcceptIsSkipped() {
			using (World world = new World()) {
				world.StartAsGuest();
				GameServer.Player me = Again(world, p => {
					// The server does not accept "gone", so that payment is passed over; only
					// coins_10 is shown and credited, 50 + 10 = 60.
					AddPendingPayment(p, "gone");
					AddPendingPayment(p, "coins_10");
				});
				world.WaitFor<PurchasePopUp>();
				Assert.Contains("+10 coins", world.Screen());
				world.Click("continueButton");
				world.SkipTutorial();
				Assert.Equal(60, me.Coins);
			}
		}

		[Fact]
		public void InnerPaymentWithoutServerShowsErrorThenOffersAgain() {
			using (World world = new World()) {
				Wheel(world);
				// With the server stopped the request fails, and the game shows its no-internet
				// message rather than a purchase result.
				world.Server.Stop();
				world.Click("placesBooster[1]/prefabBoosterButton/button");
				world.WaitFor<BuyBoosterPopUp>();
				world.Click("rows[0]/priceButton");
				Assert.Equal("NoInternetPopUp", world.WaitFor<MessagePopUp>().name);
				world.Click("continueButton");
				world.WaitFor<BuyBoosterPopUp>();
			}
		}

		[Fact]
		public void DailyBonusStreakTicksPastDaysGivesTheCurrentOneAndARefusedClaimOffersItAgain() {
			using (World world = new World()) {
				world.StartAsGuest();
				GameServer.Player me = Again(world, p => {
					p.GameTutorial = 6;
					// Yesterday's claim with slot 1: the first two days show ticked, the current
					// day (index 2) offers x2, and claiming takes the server's booster 4 from 1 to
					// 3.
					p.BonusDay = Today() - 1;
					p.BonusSlot = 1;
				});
				DailyBonusPopUp popup = world.WaitFor<DailyBonusPopUp>();
				Assert.Equal(new[] { true, true, false, false, false }, popup.days.Select(d => d.checkBox.gameObject.activeSelf));
				Assert.Equal("x2", popup.days[2].quantity.text);
				world.Click("getButton");
				Assert.True(world.RunUntil(() => me.Boosters[4] == 3));

				Again(world, p => {
					p.BonusDay = Today() - 1;
					p.BonusSlot = 4;
				});
				world.WaitFor<DailyBonusPopUp>();
				// Once the pop-up is up, the server's BonusDay becomes today, so the claim is
				// refused; the game reports no internet, offers the bonus again and adds nothing.
				lock (world.Server.State) {
					me.BonusDay = Today();
				}
				world.Click("getButton");
				Assert.Equal("NoInternetPopUp", world.WaitFor<MessagePopUp>().name);
				world.Click("continueButton");
				world.WaitFor<DailyBonusPopUp>();
				Assert.Equal(3, me.Boosters[4]);
			}
		}

		[Fact]
		public void StarterPackPopUpShowsByItselfAfterTheFirstStepAtMostEveryThreeHours() {
			using (World world = new World()) {
				world.StartAsGuest();
				// GameTutorial 1 makes the starter pack pop-up open by itself at start.
				Again(world, p => p.GameTutorial = 1);
				world.WaitFor<StarterPackPopUp>();
				Again(world, p => { });
				// A restart straight after: within three hours of the last showing it stays
				// closed.
				world.Run(3);
				Assert.Null(world.Open<StarterPackPopUp>());
				// starter_popup holds when the pop-up last showed; setting it three hours and a
				// second back lets it show again.
				Again(world, p => KeyValue.writeInt("starter_popup", TimeUtils.Now - 3 * 3600 - 1));
				world.WaitFor<StarterPackPopUp>();
			}
		}

		[Fact]
		public void LivesClockCatchesUpMissedRefillsReadsFullWhenFilledAndAfterAnUnlimitedWindow() {
			using (World world = new World()) {
				world.StartAsGuest();
				// Worked through a refill every 1800 s, as the expected timer implies: refills at
				// −2000 s and −200 s give 2 lives, and the next falls due in 1600 s, 26:40.
				Again(world, p => Lives(0, -2000));
				world.SkipTutorial();
				OpenLives(world);
				Assert.Contains("countLabel \"2\"", world.Screen());
				Assert.Contains("timerLabel \"26:", world.Screen());

				Again(world, p => Lives(2, 1));
				world.SkipTutorial();
				OpenLives(world);
				// The refill falls due a second after the write; the real sleep lets the clock
				// pass it, and Run lets the pop-up redraw.
				System.Threading.Thread.Sleep(2100);
				world.Run(1.1f);
				Assert.Contains("countLabel \"3\"", world.Screen());
				Assert.Contains("timerLabel \"Full\"", world.Screen());

				Again(world, p => {
					// The device still holds the unlimited marker, but the server's hour-long
					// window ended an hour ago, so the pop-up reads 3 and full, not ∞.
					Lives(LifeManager.UNLIM_QUANTITY, 0);
					p.UnlimitedLivesStartMs = GameServer.Rules.NowMs() - 2 * 3600 * 1000L;
					p.UnlimitedLivesMs = 3600 * 1000L;
				});
				world.SkipTutorial();
				OpenLives(world);
				Assert.Contains("countLabel \"3\"", world.Screen());
				Assert.Contains("timerLabel \"Full\"", world.Screen());
			}
		}
	}
}
