/// <summary>
/// Shares through the given share function when the share checkbox is active; otherwise it just
/// ends. Without a social login it disables the checkbox and hands over to the social login route.
/// When logged in, it checks share permissions; if they are missing, a popup explains them and may
/// ask the platform, and a refusal disables the checkbox. A failed share disables the checkbox,
/// while a successful one calls disableCheckboxTemporary with 80. The callback runs at most once,
/// and the stored references are then dropped.
/// </summary>
public class ShareRoute {
    public delegate void ShareFunction(CallbackSuccess callback);

    GameScene _scene;
    CallbackVoid _callback;
    ShareFunction _shareFn;

    private ShareRoute() {
        // empty
    }

    private void onEnd() {
        if (_callback != null) {
            _callback();

            // avoid circular reference and allow GC to delete objects
            _callback = null;
            _scene = null;
            _shareFn = null;
        }
    }

    private void performShare() {
        _scene.loading.show();
        _shareFn( (bool success) => {
            _scene.loading.hide();
            if(!success) {
                ShareManager.Instance.disableCheckbox();
            } else {
                ShareManager.Instance.disableCheckboxTemporary(80);
            }
            onEnd();
        });
    }

    private void sharePermissionCanceled() {
        ShareManager.Instance.disableCheckbox();
        onEnd();
    }

    private void askPlatformSharePermissions() {
        _scene.loading.show();
        SocialAuthenticate.Instance.askSharePermission((bool has_permission) => {
            _scene.loading.hide();
            if(has_permission) {
                performShare();
            } else {
                sharePermissionCanceled();
            }
        });
    }

    private void askSharePermissions() {
        SharePermissionsPopUp.create(
                                    _scene,
                                    sharePermissionCanceled,
                                    askPlatformSharePermissions
        );
    }

    private void checkPermissions() {
        _scene.loading.show();
        SocialAuthenticate.Instance.checkSharePermissions((bool has_permissions) => {
            _scene.loading.hide();
            if(has_permissions) {
                performShare();
            } else {
                askSharePermissions();
            }
        });
    }

    private void loggedInShare() {
        checkPermissions();
    }

    private void askToLogin() {
        ShareManager.Instance.disableCheckbox();
        SocialLoginRoute.start(_scene, onEnd);
    }

    private void start() {
        if(! ShareManager.Instance.isActiveCheckBox()) {
            onEnd();
            return ;
        }

        if(ApiAuth.Instance.isSocialLoggedIn) {
            loggedInShare();
            return ;
        }

        askToLogin();
    }

    public static void startShare(GameScene scene, ShareFunction share_fn, CallbackVoid callback) {
        ShareRoute obj = new ShareRoute();
        obj._scene = scene;
        obj._callback = callback;
        obj._shareFn = share_fn;
        obj.start();
    }
}
