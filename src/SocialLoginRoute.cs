/// <summary>
/// Offers a social login when the player is not logged in, otherwise runs the callback at once. The
/// popup's skip runs the callback, and log in authenticates under a loading indicator. With login
/// data the player is marked logged in and re-authenticated, and the first scene is reopened
/// without running the callback. With no data the callback runs, at most once, and references are
/// then dropped.
/// </summary>
public class SocialLoginRoute {
    GameScene _scene;
    CallbackVoid _callback;

    private SocialLoginRoute() {
        // empty
    }

    private void onEnd() {
        if (_callback != null) {
            _callback();

            // avoid circular reference and allow GC to delete objects
            _callback = null;
            _scene = null;
        }
    }

    private void loginSkip() {
        onEnd();
    }

    private void loginStart() {
        _scene.loading.show();
        SocialAuthenticate.Instance.logIn( (SocialAuthData data ) => {
            _scene.loading.hide();
            if(data != null) {
                ApiAuth.Instance.makeSocialLoggenIn();
                ApiAuth.Instance.reAuthenticateUsingData(data, delegate {
                    LoadGame.openFirstScene();
                });


            } else {
                onEnd();
            }
        });
    }

    private void showSocialLogIn() {
        SocialLogInPopUp.createPopUp(_scene,( SocialLogInPopUp popup) => {
            popup.signalSkip.AddListener( loginSkip );
            popup.signalLogIn.AddListener( loginStart );
        } );
    }

    private void start() {
        if(ApiAuth.Instance.isSocialLoggedIn) {
            onEnd();
            return;
        }

        showSocialLogIn();
    }

    public static void start(GameScene scene, CallbackVoid callback) {
        SocialLoginRoute obj = new SocialLoginRoute();
        obj._scene = scene;
        obj._callback = callback;
        obj.start();
    }
}
