/*
 * Provider-neutral login layer. SocialAuthData carries a provider id, token, user id and optional
 * country and language, and serialises to JSON. SocialAuthenticate is the base service: each
 * method reports failure at once (false or null) until a provider overrides it and is installed
 * through Social.init.
 */
using Facebook.Unity;

public class SocialAuthData: JSONSupport {
	public const string ID_FACEBOOK = "facebook";
	public const string ID_DEVICE = "device";

	public string providerId;
	public string token;
	public string userId;
	public string userCountry;
	public string userLanguage;

	/// <summary>
	/// Null fields are left out. "data" is always written and is empty when neither country nor
	/// language is set.
	/// </summary>
	public override JSONObject toJSON() {
		JSONObject out_json = new JSONObject();

		if(providerId != null) {
			out_json.set("id", providerId);
		}
		
		if(userId != null) {
			out_json.set("user", userId);
		}

		if(token != null) {
			out_json.set("token", token);
		}

		JSONObject data = new JSONObject();
		
		if(userCountry != null) {
			data.set("country", userCountry);
		}
		
		if(userLanguage != null) {
			data.set("lang", userLanguage);
		}

		out_json.set("data", data);

		return out_json;
	}
}

public class SocialAuthenticate {
	public static SocialAuthenticate Instance = null;

	public virtual void initSDK(CallbackSuccess callback) {
		callback(false);
	}

	public virtual void isLoggedIn(CallbackSocialAuthData callback) {
		callback(null);
	}

	public virtual void logIn(CallbackSocialAuthData callback) {
		callback(null);
	}

	public virtual void checkSharePermissions(CallbackSuccess callback) {
		callback(false);
	}

	public virtual void askSharePermission(CallbackSuccess callback) {
		callback(false);
	}
}
