/*
 * Tests social log-in through the log-in pop-up with the account a Device call sets up, a log-in
 * that does not complete, and a coin pack purchase that does not go through.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class PlugInTests {
		static void LogIn(World world) {
			world.Launch();
			world.WaitFor<SocialLogInPopUp>();
			world.Click("logInButton");
			world.WaitFor<GamesListScene>();
		}

		[Fact]
		public void LogInSignsInWithFacebookAndDeviceAndLoadsGameFriends() {
			using (World world = new World()) {
				world.Device("friend", "222", "Bob Friend");
				LogIn(world);
				string friend = Api.Instance.currentPlayer.playerId;

				// This device's friends include one who has played (222) and one who never has
				// (333); only the first becomes a game friend.
				world.Device("device1", "111", "Alice", "[{\"id\":\"222\",\"name\":\"Bob Friend\"},{\"id\":\"333\",\"name\":\"Never Played\"}]");
				LogIn(world);
				GameServer.Player me = world.Me;
				Assert.Same(me, world.Server.State.FindBySocial("111"));
				Assert.Same(me, world.Server.State.FindByDevice(SystemInfo.deviceUniqueIdentifier));
				Assert.True(ApiAuth.Instance.isSocialLoggedIn);
				Assert.Equal(new[] { friend }, FriendsManager.Instance.gameFriends.Select(p => p.playerId));
				Assert.Equal("222", FriendsManager.Instance.gameFriends[0].socialAccount.id);
			}
		}

		[Fact]
		public void CancelledLogInShowsThePopUpAgain() {
			using (World world = new World()) {
				world.Launch();
				SocialLogInPopUp first = world.WaitFor<SocialLogInPopUp>();
				world.Click("logInButton");
				// With no Device set up the log-in does not complete, and a new pop-up instance is
				// shown.
				SocialLogInPopUp again = world.WaitFor<SocialLogInPopUp>();
				Assert.NotSame(first, again);
				Assert.False(ApiAuth.Instance.isSocialLoggedIn);

				world.Click("skipButton");
				world.WaitFor<GamesListScene>();
				Assert.Null(world.Me.FacebookId);
			}
		}

		[Fact]
		public void CoinPackPurchaseFailsAndCoinsStay() {
			using (World world = new World()) {
				GamesListScene list = world.StartAsGuest();
				// Waits until the list has hooked its New Game tutorial, so the tutorial's skip
				// button can be clicked.
				Assert.True(world.RunUntil(() => list.hookNewGameClick != null));
				world.Click("buttonSkip");
				GameServer.Player me = world.Me;
				int coins = me.Coins;

				world.Click("coinsButton");
				world.WaitFor<CoinsPopUp>();
				world.Click("rows[0]/priceButton");
				PurchasePopUp popup = world.WaitFor<PurchasePopUp>();
				Assert.Equal("Purchase failed!", popup.purchaseStatusLabel.text);
				Assert.Equal(coins, me.Coins);
				Assert.Equal(coins, CoinsManager.Instance.coinsQuantity);
				// A failed purchase leaves no pending payment for the server to credit later.
				Assert.Empty(me.PendingPayments);

				world.Click("continueButton");
				world.WaitFor<CoinsPopUp>();
			}
		}
	}
}
