// Stand-in for the Heyzap ads SDK (rewarded video), a network with fill: after Fetch a video is
// available; Show prints that it plays and, a few seconds of the game's clock later, tells the
// display listener that it was watched to the end (the game then fetches again).
namespace Heyzap {
	public static class HeyzapAds {
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisher_id, int options) {
			UnityEngine.Debug.Log("[Heyzap] start " + publisher_id);
		}
	}

	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener(string state, string tag);

		const float VideoSeconds = 3f;

		static AdDisplayListener _listener;
		static bool _available;

		public static void SetDisplayListener(AdDisplayListener listener) {
			_listener = listener;
		}

		public static void Fetch() {
			_available = true;
		}

		public static bool IsAvailable() {
			return _available;
		}

		public static void Show() {
			_available = false;
			UnityEngine.Debug.Log("[Heyzap] rewarded video plays");
			After(UnityEngine.Time.time + VideoSeconds, () => _listener("incentivized_result_complete", "default"));
		}

		/// <summary>Runs the action on the first frame at or after that time of the game's clock.</summary>
		static void After(float time, System.Action action) {
			UnityEngine.Engine.Post(() => {
				if (UnityEngine.Time.time >= time) {
					action();
				} else {
					After(time, action);
				}
			});
		}
	}
}
