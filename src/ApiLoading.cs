/*
 * Performs server authentication as one loading step. It builds a list of identities, the optional
 * social one first and the device identity always last, and sends them through
 * Api.Instance.authenticate. A failure opens a no-internet pop-up whose retry calls the same
 * attempt, so the step finishes only after a success. The callback from performApiAuth is held in
 * _callback and cleared after it runs once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ApiLoading {

    private const string DeviceIdKey = "DEVICE_ID_KEY_PLACEHOLDER";
    private const string UserIDKey = "UID4";

    private LoadingScene _scene;
    private SocialAuthData _data;
    private CallbackVoid _callback;

    public ApiLoading (LoadingScene scene, SocialAuthData data) {
        _scene = scene;
        _data = data;
    }

    private void authenticateUsingData(CallbackSuccess callback) {
        List<SocialAuthData> authData = getAuthData ();
        Api.Instance.authenticate (authData, callback);
    }

    private void showNoInternetPopUp () {
        EachSecond.onSplashScreenGone (delegate {
            NoInternetPopUp.createWithCancel (_scene, tryToAuthenticate, null);
        });
    }

    /// <summary>
    /// The platform device identifier is used unless it is "n/a". Otherwise an id is read from
    /// persistent key-value storage, or written there on first use so later launches reuse it. A
    /// new one is "mb-", a random number from 10000000 upward, "-" and TimeUtils.Now.
    /// </summary>
    private string getUserDeviceId() {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        if (deviceId != "n/a") {
            return deviceId;
        }

        string userId = KeyValue.readString (UserIDKey, null);
        if (userId == null || userId.Length == 0) {
            float randomFloat = UnityEngine.Random.Range (10000000, 90000000);
            int timeNow = TimeUtils.Now;
            userId = "mb-" + Math.Round(randomFloat).ToString() + "-" + timeNow.ToString();
            KeyValue.writeString (UserIDKey, userId);
            KeyValue.flush ();
        }

        return userId;
    }

    private SocialAuthData getDeviceInfo() {
        string userId = getUserDeviceId();
        string hash = Crypto.hash64(userId + DeviceIdKey);
        SocialAuthData data = new SocialAuthData ();
        data.providerId = "device";
        data.userId = userId;
        data.token = hash;
        return data;
    }

    private List<SocialAuthData> getAuthData() {
        List<SocialAuthData> result = new List<SocialAuthData>();
        if (_data != null) {
            result.Add(_data);
        }
        result.Add(getDeviceInfo());
        return result;
    }

    private void tryToAuthenticate() {
        authenticateUsingData (delegate(bool success) {
            if (!success) {
                showNoInternetPopUp();
            } else if (_callback != null) {
                _callback();
                _callback = null;
            }
        });
    }

    public void performApiAuth (CallbackVoid callback) {
        _callback = callback;
        tryToAuthenticate ();
    }

}
