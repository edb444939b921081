// Stand-in for the Heyzap ads SDK (rewarded video): no ad is ever available (no fill), so the
// game's own fallbacks run.
namespace Heyzap {
	public static class HeyzapAds {
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisher_id, int options) {
			UnityEngine.Debug.Log("[Heyzap] start " + publisher_id);
		}
	}

	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener(string state, string tag);

		/// <summary>No ad is ever shown, so the listener is never called.</summary>
		public static void SetDisplayListener(AdDisplayListener listener) {
		}

		/// <summary>Finds no ad; tells the listener nothing, as it fetches again after each state.</summary>
		public static void Fetch() {
		}

		public static bool IsAvailable() {
			return false;
		}

		public static void Show() {
			UnityEngine.Debug.Log("[Heyzap] no rewarded video to show");
		}
	}
}
