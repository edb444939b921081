// The tween classes (UTweenManager, UTweenable, UTweenAction, Easing) through the game's classes that
// use them: a pop-up's slide in and out, a box's opening animation, the loading overlay.
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class TweenTests {
		const float Frame = 1f / 30f;

		/// <summary>Sets a serialized field as the scene's inspector would.</summary>
		static void Set(object target, string field, object value) {
			// Public and non-public instance flags let this reach private serialized fields. An
			// unknown name makes GetField return null, and SetValue then throws.
			FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			f.SetValue(target, value);
		}

		static GameObject Child(GameObject parent, string name) {
			GameObject go = new GameObject(name);
			// Parenting puts the child under the object, as a scene's hierarchy would.
			go.transform.parent = parent.transform;
			return go;
		}

		[Fact]
		public void PopUpSlidesInThenHidesAndCallsBackOnce() {
			using (new World()) {
				GameObject go = new GameObject("PopUp");
				go.AddComponent<UIWidget>().width = 500;
				PopUpHolder holder = go.AddComponent<PopUpHolder>();

				Engine.RunFor(0.2f);
				float x = go.transform.localPosition.x;
				// 0.2 s in, the pop-up is still sliding in from the left, so x is negative.
				Assert.InRange(x, -999f, -1f);
				Engine.RunFor(1f);
				Assert.Equal(0f, go.transform.localPosition.x, 3);

				int calls = 0;
				// hide is called twice, yet the callback runs once, between 0.1 and 0.6 s later,
				// leaving the pop-up at x 1000.
				holder.hide(() => calls++);
				holder.hide(() => calls++);
				Engine.RunFor(0.1f);
				Assert.Equal(0, calls);
				Engine.RunFor(0.5f);
				Assert.Equal(1, calls);
				Assert.Equal(1000f, go.transform.localPosition.x, 3);
				Engine.RunFor(1f);
				Assert.Equal(1, calls);
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void OpenBoxAnimationCallsBackOnceAfterItsRepeats() {
			using (new World()) {
				GameObject boxObject = new GameObject("Box");
				Box box = boxObject.AddComponent<Box>();
				Set(box, "buttonBox", Child(boxObject, "buttonBox").AddComponent<GGButton>());
				GameObject nodeObject = Child(boxObject, "boxNode");
				UIWidget widget = nodeObject.AddComponent<UIWidget>();
				box.boxNode = nodeObject.AddComponent<UTweenable>();
				UTweenManager tween = new GameObject("tween").AddComponent<UTweenManager>();
				Transform node = nodeObject.transform;

				int calls = 0;
				box.startOpenBoxAnimation(tween, () => calls++);
				int swings = 0;
				bool left = false;
				// Steps one frame at a time, for at most 5 s. Each change from non-negative to
				// negative z counts as one swing to the left.
				while (calls == 0 && Engine.time < 5f) {
					Engine.Step(Frame);
					bool nowLeft = node.localEulerAngles.z < 0f;
					if (nowLeft && !left) {
						swings++;
					}
					left = nowLeft;
				}

				Assert.Equal(3, swings);
				Assert.Equal(1, calls);
				// The callback comes between 1.85 and 1.95 s. The node ends upright, scaled to 1.8
				// and fully transparent.
				Assert.InRange(Engine.time, 1.85f, 1.95f);
				Assert.Equal(0f, node.localEulerAngles.z, 3);
				Assert.Equal(1.8f, node.localScale.x, 3);
				Assert.Equal(0f, widget.alpha, 3);
				Engine.RunFor(2f);
				Assert.Equal(1, calls);
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void LoadingOverlayShownAgainWhileHidingStaysShown() {
			using (new World()) {
				GameObject root = new GameObject("LoadingOverlay");
				// The root stays inactive while the parts are added and wired, so their start-up
				// runs only once every field is set. After activation it turns itself off until
				// show is called.
				root.SetActive(false);
				LoadingOverlay loading = root.AddComponent<LoadingOverlay>();
				UTweenManager tween = root.AddComponent<UTweenManager>();
				UTweenable outer = Child(root, "loadingOuter").AddComponent<UTweenable>();
				GameObject overlayObject = Child(root, "overlay");
				overlayObject.AddComponent<UIWidget>();
				BlackOverlay overlay = overlayObject.AddComponent<BlackOverlay>();
				Set(overlay, "node", overlayObject.AddComponent<UTweenable>());
				Set(overlay, "tween", tween);
				Set(loading, "tween", tween);
				Set(loading, "loadingInner", Child(root, "loadingInner").AddComponent<UTweenable>());
				Set(loading, "loadingOuter", outer);
				Set(loading, "panel", root.AddComponent<UIPanel>());
				Set(loading, "overlay", overlay);
				root.SetActive(true);
				Assert.False(root.activeSelf);

				loading.show();
				Engine.RunFor(1f);
				Assert.True(root.activeSelf);
				Assert.Equal(1f, outer.transform.localScale.x, 3);

				loading.hide();
				Engine.RunFor(0.1f);
				// A show 0.1 s into a hide brings the overlay back to full scale and keeps it
				// active.
				loading.show();
				Engine.RunFor(1f);
				Assert.True(root.activeSelf);
				Assert.True(outer.gameObject.activeSelf);
				Assert.Equal(1f, outer.transform.localScale.x, 3);

				// Hidden again soon after: the first hide's cooldown (due 0.3 s after it) was dropped,
				// so the overlay goes only when the second hide's own scale-down ends.
				loading.hide();
				Engine.RunFor(0.1f);
				loading.show();
				Engine.RunFor(0.1f);
				loading.hide();
				Engine.RunFor(0.2f);
				Assert.True(root.activeSelf);
				Engine.RunFor(0.3f);
				Assert.False(root.activeSelf);
				Assert.Empty(Engine.Errors);
			}
		}
	}
}
