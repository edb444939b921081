// Stand-in for the devtodev analytics SDK (namespace DevToDev): accepts the calls and prints them.
namespace DevToDev {
	/// <summary>
	/// Each call only logs a line; the devtodev SDK sends these events to its service.
	/// </summary>
	public static class Analytics {
		static string _userId;

		public static string UserId {
			get { return _userId; }
			set {
				_userId = value;
				UnityEngine.Debug.Log("[devtodev] user " + value);
			}
		}

		public static void Initialize(string appKey, string secretKey) {
			UnityEngine.Debug.Log("[devtodev] initialize " + appKey);
		}

		public static void CurrentLevel(int level) {
			UnityEngine.Debug.Log("[devtodev] current level " + level);
		}

		public static void LevelUp(int level) {
			UnityEngine.Debug.Log("[devtodev] level up " + level);
		}

		public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode) {
			UnityEngine.Debug.Log("[devtodev] payment " + paymentId + " " + inAppName + " " + inAppPrice + " " + inAppCurrencyISOCode);
		}
	}
}
