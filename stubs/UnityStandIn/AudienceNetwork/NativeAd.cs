// Stand-in for the Audience Network SDK's native ads (namespace AudienceNetwork): no ad is ever
// loaded (no fill). LoadAd reports its failure through NativeAdDidFailWithError on the next frame,
// so the game's own fallbacks run.
using System;
using System.Collections;
using UnityEngine;

namespace AudienceNetwork {
	public delegate void FBNativeAdBridgeCallback();
	public delegate void FBNativeAdBridgeErrorCallback(string error);

	public class NativeAd : IDisposable {
		readonly string _placementId;
		bool _disposed;

		public NativeAd(string placementId) {
			_placementId = placementId;
		}

		public FBNativeAdBridgeCallback NativeAdDidLoad { get; set; }
		public FBNativeAdBridgeCallback NativeAdWillLogImpression { get; set; }
		public FBNativeAdBridgeCallback NativeAdDidClick { get; set; }
		public FBNativeAdBridgeErrorCallback NativeAdDidFailWithError { get; set; }

		public string Title { get { return null; } }
		public string Body { get { return null; } }
		public string CallToAction { get { return null; } }
		public string CoverImageURL { get { return null; } }
		public string IconImageURL { get { return null; } }
		public Sprite CoverImage { get { return null; } }
		public Sprite IconImage { get { return null; } }

		public void LoadAd() {
			Engine.Post(() => {
				if (!_disposed && NativeAdDidFailWithError != null) {
					NativeAdDidFailWithError("No fill for placement " + _placementId);
				}
			});
		}

		public void RegisterGameObjectForManualImpression(GameObject gameObject) {
		}

		public IEnumerator LoadCoverImage(string url) {
			yield break;
		}

		public IEnumerator LoadIconImage(string url) {
			yield break;
		}

		public void ExternalLogImpression() {
		}

		public void ExternalClick() {
		}

		public void Dispose() {
			_disposed = true;
		}
	}
}
