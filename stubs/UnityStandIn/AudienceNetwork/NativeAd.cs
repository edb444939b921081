// Stand-in for the Audience Network SDK's native ads (namespace AudienceNetwork), a network with
// fill: LoadAd reports a plain ad through NativeAdDidLoad on the next frame, its title, body and
// call-to-action made from the placement id and its images blank (missing art). The impression and
// click calls print and reach the game's callbacks as the SDK's own would.
using System;
using System.Collections;
using UnityEngine;

namespace AudienceNetwork {
	public delegate void FBNativeAdBridgeCallback();
	public delegate void FBNativeAdBridgeErrorCallback(string error);

	public class NativeAd : IDisposable {
		readonly string _placementId;
		readonly Sprite _cover = new Sprite { name = "CoverImage" };
		readonly Sprite _icon = new Sprite { name = "IconImage" };
		bool _disposed;

		public NativeAd(string placementId) {
			_placementId = placementId;
		}

		public FBNativeAdBridgeCallback NativeAdDidLoad { get; set; }
		public FBNativeAdBridgeCallback NativeAdWillLogImpression { get; set; }
		public FBNativeAdBridgeCallback NativeAdDidClick { get; set; }
		public FBNativeAdBridgeErrorCallback NativeAdDidFailWithError { get; set; }

		public string Title { get { return "Ad " + _placementId; } }
		public string Body { get { return "An ad for placement " + _placementId; } }
		public string CallToAction { get { return "Open " + _placementId; } }
		public string CoverImageURL { get { return null; } }
		public string IconImageURL { get { return null; } }
		public Sprite CoverImage { get { return _cover; } }
		public Sprite IconImage { get { return _icon; } }

		public void LoadAd() {
			Engine.Post(() => {
				if (!_disposed && NativeAdDidLoad != null) {
					NativeAdDidLoad();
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
			Debug.Log("[Audience Network] impression " + _placementId);
			if (NativeAdWillLogImpression != null) {
				NativeAdWillLogImpression();
			}
		}

		public void ExternalClick() {
			Debug.Log("[Audience Network] click " + _placementId);
			if (NativeAdDidClick != null) {
				NativeAdDidClick();
			}
		}

		public void Dispose() {
			_disposed = true;
		}
	}
}
