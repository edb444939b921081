/*
 * Drives the client from launch against the test server. In the first test a guest skips the
 * social log-in and reaches the games list, and a restart then loads the same server player. In
 * the second test the server is stopped before launch, so the no-internet pop-up shows, and its
 * continue button signs in once a new server listens on the saved port.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests {
	public class StartUpTests {
		[Fact]
		public void GuestStartReachesGamesListAndSecondStartIsSamePlayer() {
			using (World world = new World()) {
				List<Player> loaded = new List<Player>();
				// Records each player the API reports as loaded, so the later Assert.Single shows
				// the signal fired exactly once on the first start.
				Api.Instance.signalPlayerLoaded.AddListener(loaded.Add);
				world.Launch();
				LoadingScene loading = world.WaitFor<LoadingScene>();
				world.WaitFor<SocialLogInPopUp>();
				world.Click("skipButton");
				List<string> percents = new List<string>();
				world.RunUntil(() => {
					if (loading) {
						percents.Add(loading._loading_percents.text);
					}
					return world.Open<GamesListScene>() != null;
				});

				Assert.NotNull(world.Open<GamesListScene>());
				Assert.Contains("100%", percents);
				string id = Api.Instance.currentPlayer.playerId;
				GameServer.Player created = world.Server.State.FindPlayer(id);
				Assert.False(created.IsBot);
				// Launch counts the player's starts on the server: 1 here and 2 after the restart,
				// so the second guest start reused this record.
				Assert.Equal(1, created.Launch);
				Assert.Equal(id, Assert.Single(loaded).playerId);

				world.Restart();
				world.StartAsGuest();
				Assert.Equal(id, Api.Instance.currentPlayer.playerId);
				Assert.Equal(2, created.Launch);
				Assert.Single(world.Server.State.Players, p => !p.IsBot);
			}
		}

		[Fact]
		public void NoServerShowsNoInternetAndItsButtonSignsInOnceServerListens() {
			using (World world = new World()) {
				// The port is saved before the stop so the new server listens where the client
				// already connects.
				int port = world.Server.Port;
				world.Server.Stop();
				world.Launch();
				world.WaitFor<SocialLogInPopUp>();
				world.Click("skipButton");
				MessagePopUp error = world.WaitFor<MessagePopUp>();
				Assert.Equal("NoInternetPopUp", error.gameObject.name);
				Assert.DoesNotContain("yesButton", world.Screen());
				Assert.DoesNotContain("noButton", world.Screen());

				GameServer.Server again = GameServer.Server.Start(port);
				try {
					world.Click("continueButton");
					world.WaitFor<GamesListScene>();
					Assert.NotNull(again.State.FindPlayer(Api.Instance.currentPlayer.playerId));
				} finally {
					again.Stop();
				}
			}
		}
	}
}
