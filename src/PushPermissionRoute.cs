/*
 * Requests push notification permission either directly or after an explanatory popup.
 * askNonInteractive requests it through PushSupport unless it is already granted, then calls its
 * callback without waiting. The interactive path shows a popup whose accept does the same and
 * whose decline just ends. A static flag limits checkPushPermissions to one attempt per session.
 */
using UnityEngine;

public class PushPermissionRoute {
    GameScene _scene;
    CallbackVoid _callback;

    private PushPermissionRoute() {
        // empty
    }

    /// <summary>
    /// Static, so it spans all route instances; the non-interactive branch leaves it unset.
    /// </summary>
    static bool _asked_in_session = false;

    public static bool hasPermissions {
        get {
            return PushSupport.hasGivenPermissions();
        }
    }

    private void onEnd() {
        if (_callback != null) {
            _callback();

            // avoid circular reference and allow GC to delete objects
            _callback = null;
            _scene = null;
        }
    }

    private void onAskPermission() {
        askNonInteractive(onEnd);
    }

    private void start() {
        NotificationPopUp.create(_scene, onAskPermission, onEnd);
    }

    static void askInteractive(GameScene scene, CallbackVoid callback) {
        PushPermissionRoute obj = new PushPermissionRoute();
        obj._scene = scene;
        obj._callback = callback;
        obj.start();
    }

    public static void askNonInteractive(CallbackVoid callback) {
        if (hasPermissions) {
            callback();
            return;
        }

        PushSupport.askForPermissions();
        callback();
    }

    public static void onLaunch() {
        if (!hasPermissions && needInteractivePermissions) {
            // not ready, wait for interactive user session to start
        } else {
            askNonInteractive(delegate { });
        }
    }

    public static void checkPushPermissions(GameScene scene, CallbackVoid callback) {
        if (_asked_in_session || hasPermissions) {
            _asked_in_session = true;
            callback();
        } else if (needInteractivePermissions) {
            _asked_in_session = true;
            askInteractive(scene, callback);
        } else {
            askNonInteractive(delegate {
                Debug.Log("Non interactive ready");
            });
            callback();
        }
    }

    /// <summary>
    /// Returns false, so onLaunch always asks non-interactively and checkPushPermissions never
    /// reaches the popup.
    /// </summary>
    public static bool needInteractivePermissions {
        get {
            return false;
        }
    }
}
