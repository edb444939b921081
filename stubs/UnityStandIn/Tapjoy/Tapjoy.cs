// Stand-in for the Tapjoy Unity plugin (namespace TapjoyUnity): accepts the tracking calls and
// prints them. The plugin's own TapjoyCallbacksSample and TapjoyUnityInit are in src/TapjoyUnity.
namespace TapjoyUnity {
	public static class Tapjoy {
		public static void SetUserID(string userId) {
			UnityEngine.Debug.Log("[Tapjoy] user " + userId);
		}

		public static void SetUserLevel(int userLevel) {
			UnityEngine.Debug.Log("[Tapjoy] user level " + userLevel);
		}

		public static void TrackEvent(string name, long value) {
			UnityEngine.Debug.Log("[Tapjoy] event " + name + " value=" + value);
		}

		public static void TrackEvent(string category, string name, long value) {
			UnityEngine.Debug.Log("[Tapjoy] event " + category + " / " + name + " value=" + value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value) {
			UnityEngine.Debug.Log("[Tapjoy] event " + category + " / " + name + " (" + parameter1 + ", " + parameter2 + ") value=" + value);
		}

		public static void TrackPurchaseInGooglePlayStore(string skuDetails, string purchaseData, string dataSignature, string campaignId = null) {
			UnityEngine.Debug.Log("[Tapjoy] purchase " + skuDetails + " " + purchaseData + " campaign=" + campaignId);
		}
	}

	/// <summary>Base of the game's Tapjoy callbacks.</summary>
	public class TapjoyRuntimeCallbacks {
		public virtual string GetFyberUserId() {
			return string.Empty;
		}
	}
}

namespace TapjoyUnity.Internal {
	/// <summary>The plugin's Android binding: nothing to bind here.</summary>
	public static class ApiBindingAndroid {
		public static void Install() {
			UnityEngine.Debug.Log("[Tapjoy] install");
		}
	}
}
