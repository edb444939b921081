/*
 * Logs a start message and calls the callback immediately, showing nothing.
 */
using UnityEngine;

public class PushMiniRoute {
    public PushMiniRoute() {
    }

    public static void startPushRoute(GameScene scene, CallbackVoid callback) {
        Debug.Log("PushMiniRoute started");
        callback();
    }
}
