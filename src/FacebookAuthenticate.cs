/*
 * Facebook version of SocialAuthenticate. It initialises the SDK, reports the current access token
 * as SocialAuthData, logs in with the read permissions from FacebookParams and asks for publish
 * permission for sharing. The constructor stores the params in a static field that FacebookFriends
 * reads, so an instance must exist before friends are loaded.
 */
using System;
using System.Collections.Generic;

using Facebook.Unity;

public class FacebookAuthenticate: SocialAuthenticate {

	static FacebookParams _fb_params;
	public FacebookAuthenticate(FacebookParams fb_params) {
		_fb_params = fb_params;
	}

	public static FacebookParams facebookParams {
		get {
			return _fb_params;
		}
	}

	#region SocialAuthenticate implementation
	/// <summary>
	/// ActivateApp runs on both paths once the SDK is ready. The callback gets false only when Init
	/// completes without initialising.
	/// </summary>
	public override void initSDK(CallbackSuccess callback) {
		if(FB.IsInitialized) {
			FB.ActivateApp();
			callback(true);
		} else {
			FB.Init(delegate {
				if(FB.IsInitialized) {
					FB.ActivateApp();
					callback(true);
				} else {
					callback(false);
				}
			});
		}
	}

	/// <summary>
	/// Null means not logged in. Otherwise the token string and user id become the auth data.
	/// </summary>
	public override void isLoggedIn(CallbackSocialAuthData callback) {
		if(FB.IsLoggedIn) {
			AccessToken token = AccessToken.CurrentAccessToken;
			SocialAuthData authData = new SocialAuthData {
				providerId = SocialAuthData.ID_FACEBOOK,
				token = token.TokenString,
				userId = token.UserId
			};
			callback(authData);
		} else {
			callback(null);
		}
	}

	/// <summary>
	/// The login result is ignored and success is judged by checking the login state afterwards. A
	/// cancelled login therefore reports null.
	/// </summary>
	public override void logIn(CallbackSocialAuthData callback) {
		FB.LogInWithReadPermissions(_fb_params.permissions, delegate(ILoginResult result) {
			isLoggedIn(callback);
		});
	}

	/// <summary>
	/// Reads the current token, so this needs a logged-in session.
	/// </summary>
	bool hasPublishPermissions {
		get {
			var currentPermissions = new List<string>(AccessToken.CurrentAccessToken.Permissions);
			return currentPermissions.Contains("publish_actions");
		}
	}

	public override void checkSharePermissions(CallbackSuccess callback) {
		callback(hasPublishPermissions);
	}
	
	public override void askSharePermission(CallbackSuccess callback) {
		var write_perms = new List<string>();
		write_perms.Add("publish_actions");		
		// Reports whether publish_actions is held after the dialog, not whether the dialog itself
		// succeeded.
		FB.LogInWithPublishPermissions(write_perms, delegate(ILoginResult result) {
			callback(hasPublishPermissions);
		});
	}
	#endregion

}
