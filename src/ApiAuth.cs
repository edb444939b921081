/*
 * Drives sign-in at startup. It initialises the social SDK, then uses an existing social session
 * or shows a log-in pop-up, and then runs one list of loading tasks on the loading scene, starting
 * with server authentication. startAuth and reAuthenticateUsingData both store the scene in
 * _scene, which the task builders and the pop-up read later, so one of them must run first. One
 * shared instance is created lazily through Instance.
 */
using UnityEngine;

public class ApiAuth {

    private static ApiAuth _instance = null;

    private LoadingScene _scene;

    private bool _social_logged_in = false;
    private bool _social_supported = false;


    // MARK: - Properties

    public bool isSocialLoggedIn { get { return _social_logged_in; } }
    public bool isSocialSupported { get { return _social_supported; } }


    // MARK: - Authenticate
    public ApiAuth() {
    }

    /// <summary>
    /// Null is passed on when the SDK fails to initialise, and otherwise whatever isLoggedIn
    /// returns, so null means "no social user" in both cases.
    /// </summary>
    private void checkSocialNetworkStatus(CallbackSocialAuthData callback){
        SocialAuthenticate.Instance.initSDK(delegate(bool status) {
            this._social_supported = status;
            if (!status){
                callback (null);
            } else {
                SocialAuthenticate.Instance.isLoggedIn(callback);
            }
        });
    }

    /// <summary>
    /// A new ApiLoading is built on each run, bound to the current _scene and user data, and its
    /// performApiAuth becomes the task body.
    /// </summary>
    private LoadingTask getServerAuthenticateTask(SocialAuthData user_data) {
        ApiLoading apiLoading = new ApiLoading (_scene, user_data);
        return LoadingTaskSimple.create (apiLoading.performApiAuth);
    }

    private LoadingTask getLoadingTask(SocialAuthData user_data) {
        LoadingTaskList resultTask = new LoadingTaskList ();

        // The second arguments add up to 100 (15+30+15+5+10+10+15), and server authentication is
        // added ahead of the friend, game and bonus tasks.
        resultTask.addTask(getServerAuthenticateTask (user_data), 15);
        resultTask.addTask(FriendsManager.Instance.getLoadingVendorFriendsTask(), 30);
        resultTask.addTask(FriendsManager.Instance.getLoadingGameFriendsTask(), 15);
        resultTask.addTask(LoadGame.getInitGameTask(), 5);
        resultTask.addTask(ApiGame.Instance.preloadGames, 10);
        resultTask.addTask(DailyBonusManager.getUpdateTask(), 10);
        resultTask.addTask(new WaitLoadingTask(0.00005f), 15);

        return resultTask;
    }

    private void authenticateUsingData(SocialAuthData user_data, CallbackVoid callback) {
        LoadingTask task = getLoadingTask (user_data);
        _scene.runLoadingTask (task, callback);
    }

    /// <summary>
    /// Every manager is reset through relogin before a new loading scene opens, and then the same
    /// task list as the first sign-in runs on that scene.
    /// </summary>
    public void reAuthenticateUsingData(SocialAuthData user_data, CallbackVoid callback) {
        Api.relogin ();
        ApiGame.relogin ();
        BoosterManager.relogin ();
        CoinsManager.relogin ();
        FriendsManager.relogin ();
        RequestsManager.relogin ();
        LifeManager.relogin ();
        PaymentsManager.relogin ();
        ShareManager.relogin ();
        DailyBonusManager.relogin ();
        LevelUpManager.relogin ();

        LoadingScene.openScene (delegate(LoadingScene scene) {
            // _scene is replaced before getLoadingTask runs because the server task captures
            // _scene when it is built.
            _scene = scene;
            LoadingTask task = getLoadingTask (user_data);
            _scene.runLoadingTask (task, callback);
        }, false);
    }

    // MARK: - Authenticate social

    private void askToSocialLogIn(CallbackVoid callback) {
        SocialAuthenticate.Instance.logIn(delegate(SocialAuthData data) {
            onSocialNetwordDataReady(data, callback);
        });
    }

    /// <summary>
    /// The pop-up is created only after the splash screen is gone. Skip authenticates with null
    /// data, so only the device identity is sent. Log in goes through askToSocialLogIn back into
    /// onSocialNetwordDataReady, so a null log-in result shows the pop-up again.
    /// </summary>
    private void showAuthenticatePopUp (CallbackVoid callback) {
        EachSecond.onSplashScreenGone (delegate {
            SocialLogInPopUp.createPopUp (_scene, delegate(SocialLogInPopUp popup){
                popup.signalSkip.AddListener (delegate {
                    authenticateUsingData (null, callback);
                });
                popup.signalLogIn.AddListener (delegate {
                    askToSocialLogIn (callback);
                });
            });
        });
    }

    public void makeSocialLoggenIn() {
        _social_logged_in = true;
    }

    public void onSocialNetwordDataReady (SocialAuthData data, CallbackVoid callback) {
        if (data == null) {
            showAuthenticatePopUp (callback);
        } else {
            _social_logged_in = true;
            authenticateUsingData (data, callback);
        }

    }
    public void startAuth(LoadingScene loading_scene, CallbackVoid callback) {
        _scene = loading_scene;

        checkSocialNetworkStatus(delegate(SocialAuthData data) {
            onSocialNetwordDataReady(data, callback);
        });
    }

    // MARK: - Singleton

    public static ApiAuth Instance {
        get {
            if (ApiAuth._instance == null) {
                ApiAuth._instance = new ApiAuth();
            }
            return ApiAuth._instance;
        }
    }

}
