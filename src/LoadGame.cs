/*
 * Drives startup. loadGame opens the loading scene, and its ready callback runs authentication
 * against that scene. Once auth finishes and the splash screen is gone, the games list opens.
 * Separately, the task from getInitGameTask sets up the per-account managers and the analytics
 * player context on every login. Ad providers, push permission and analytics providers are set up
 * only on the first run in the process, guarded by a static flag that survives relogins.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadGame {
	private static LoadGame _instance = null;
	private LoadingScene _loading;
	/// <summary>
	/// Static, so it stays set across new LoadGame instances and relogins; onlyOnce runs only the
	/// first time initLoadedGame is reached.
	/// </summary>
	private static bool _has_inited = false;

	public void start() {
		LoadingScene.openScene (onLoadingSceneReady, true);
	}

	public void onLoadingSceneReady(LoadingScene scene) {
		_loading = scene;
		startLoading ();
	}

	public static void openFirstScene() {
		GamesListScene.openScene (null);
	}

	private void startLoading() {
		ApiAuth.Instance.startAuth (_loading, () => {
			EachSecond.onSplashScreenGone (() => {
				openFirstScene();
			});
		});
	}

	public static void loadGame() {
		_instance = new LoadGame ();
		_instance.start ();
	}

	/// <summary>
	/// Needs Api.Instance.currentPlayer loaded, since each manager's init reads it and the
	/// statistics context copies its id, level and launch count.
	/// </summary>
	private static void eachLogin() {
		LifeManager.Instance.init ();
		CoinsManager.Instance.init ();
		PaymentsManager.Instance.init ();
		BoosterManager.Instance.init ();
		RequestsManager.Instance.init ();
		LevelUpManager.Instance.init ();
		DailyBonusManager.Instance.init ();

		Player player = Api.Instance.currentPlayer;
		Statistics2.setPlayerContext(new Statistics2.UserData(){playerId = player.playerId, level = player.level, launch = player.launch});
	}

	private static void onlyOnce() {
		FacebookNativeProvider providerNew = new FacebookNativeProvider("YOUR_FACEBOOK_PLACEMENT_ID_1");
		BannerAds.Instance.addProvider(BannerAds.ProviderId.FacebookNative, providerNew);
		FacebookNativeProvider providerNew2 = new FacebookNativeProvider("YOUR_FACEBOOK_PLACEMENT_ID_2");
		BannerAds.Instance.addProvider(BannerAds.ProviderId.FacebookNative_Zone2, providerNew2);

		// Both banner providers are registered before start is called.
		BannerAds.Instance.start ();
		RewardedAds.Instance.init ("YOUR_REWARDED_ADS_APP_KEY");

		PushPermissionRoute.onLaunch ();

		Statistics2.addProvider (new Statistics2_Facebook());
		Statistics2.addProvider (new Statistics2_TapJoyBasic());
		Statistics2.addProvider (new Statistics2_DevToDev("YOUR_DEVTODEV_APP_ID", "YOUR_DEVTODEV_SECRET"));
		Statistics2.addProvider (new Statistics2_UnityAnalytics());
		// init runs only after all four analytics providers are added.
		Statistics2.init ();
	}

	private static void initLoadedGame(CallbackVoid callback) {
		eachLogin ();

		if (!_has_inited) {
			_has_inited = true;
			onlyOnce ();
		}

		callback ();
	}

	public static LoadingTask getInitGameTask() {
		return LoadingTaskSimple.create (initLoadedGame);
	}
}
