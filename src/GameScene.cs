/*
 * Base for scenes loaded additively, making each newly loaded scene the active one and retiring
 * the previous one. openScene or openSceneAsync first records the expected type and a callback
 * through planSceneOpen, then asks SceneManager to load. The loaded scene's Awake checks its type
 * against that record, fades itself in, marks the old scene inactive, runs the callback and takes
 * a panel depth five above the last. The old scene and the pop-ups registered with it are
 * destroyed when the fade ends; each scene also counts blocks and lazily creates its route
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameScene : MonoBehaviour
{
#region static_vars
	public delegate void Callback<T>(T scene) where T : GameScene;
	static GameScene _active_scene;
	/// <summary>
	/// Shared depth counter; NextDepth adds 5 before returning, so the first scene gets 15 and the
	/// next 20.
	/// </summary>
	static int _next_depth = 10;
	
	public static GameScene activeScene { get { return _active_scene; } }

	private static System.Type _next_scene_type; 
	private static bool _is_scene_pending = false;
	private static Callback<GameScene> _next_callback;

#endregion
#region instance_vars
	/// <summary>
	/// Nested block count: the scene stays blocked until every blockScene has been matched by
	/// unblockScene.
	/// </summary>
	private int blocked = 0;
	
	private BuyInnerProductRoute _buyInnerProductRoute = null;
	private BuyCoinsRoute _buyCoinsRoute = null;
	private PaymentRoute _paymentRoute = null;
	private LivesRoute _livesRoute = null;
	private ProcessPendingPaymentsRoute _processPendingPaymentsRoute = null;
	private BuyBoosterRoute _buyBoosterRoute = null;
	
	[System.NonSerialized]
	public int myDepth;
	
	public LoadingOverlay loading;
	private bool _is_active = true;
	private List<GameObject> _children = new List<GameObject>();
	
	public bool isActive { get { return _is_active; } }
	
#endregion
#region general_functions
	public virtual void Awake() {
		// A pending request means this scene was loaded through openScene; a scene of another type
		// is destroyed and the request stays pending for the expected one.
		if (_is_scene_pending) {
			if (GetType() != _next_scene_type) {
				Debug.LogError("Scene of wrong type created", this);
				Destroy(gameObject);
				return;
			} else {
				_is_scene_pending = false;
				_next_scene_type = null;
				
				if (_active_scene) {
					GameScene old_scene = _active_scene;
					// Cleared before the fade starts so activeScene stops pointing at the retiring
					// scene at once.
					_active_scene = null;
					startFadeIn(old_scene);
					old_scene._is_active = false;
				}

				_active_scene = this;
				
				// The callback is stored together with the pending flag, so it exists here, and it
				// is cleared after this single use.
				_next_callback(this);
				_next_callback = null;
				
				// The scene object is expected to carry a UIPanel; its depth comes from NextDepth
				// and is kept in myDepth.
				UIPanel panel = GetComponent<UIPanel>();
				panel.depth = NextDepth;
				myDepth = panel.depth;
			}
		} else {
			// Without a pending request, a scene is destroyed if another is already active;
			// otherwise it stays but does not become activeScene here.
			if (_active_scene) {
				Debug.LogError("Scene without parent", this);
				Destroy(gameObject);
			}
		}
	}
	
	void startFadeIn(GameScene old_scene) {
		// The new scene fades from 0 to 1 over 0.2 seconds, and only when that tween finishes are
		// the old scene and its registered pop-ups destroyed, so the old scene remains until the
		// new one is fully shown.
		TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
		ta.duration = 0.2f;
		ta.from = 0.0f;
		ta.to = 1.0f;
		
		EventDelegate eventDelegate = new EventDelegate(() => {
			foreach (GameObject child in old_scene._children) {
				GameObject.Destroy(child);
			}
			GameObject.Destroy(old_scene.gameObject);
		});
		ta.onFinished.Add(eventDelegate);
	}
	
	public void registerPopUp(PopUp pop_up) {
		_children.Add(pop_up.gameObject);
	}
	
	public void unregisterPopUp(PopUp pop_up) {
		_children.Remove(pop_up.gameObject);
	}
	
	static bool planSceneOpen<T>(Callback<T> callback) where T : GameScene {
		// Only one request can be pending: a second call returns false and its load is never
		// started.
		if (_is_scene_pending) {
			return false;
		} else {
			_is_scene_pending = true;
			// Wraps the typed callback so Awake can call it with a plain GameScene; a null
			// callback is skipped.
			_next_callback = (GameScene scene) => {
				if (callback != null) {
					callback((T)scene);
				}
			};
			_next_scene_type = typeof(T);
			
			return true;
		}
	}
	
	protected static void openSceneAsync<T>(string name, Callback<T> callback) where T : GameScene {
		if (planSceneOpen(callback)) {
			SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
		}
	}
	
	protected static void openScene<T>(string name, Callback<T> callback) where T : GameScene {
		if (planSceneOpen(callback)) {
			SceneManager.LoadScene(name, LoadSceneMode.Additive);
		}
	}
	
	/// <summary>
	/// Each read advances the shared counter by 5.
	/// </summary>
	public static int NextDepth { get { return _next_depth += 5; } }
	/// <summary>
	/// Stays 1000 above the latest depth handed out, without advancing the counter.
	/// </summary>
	public static int TopMostDepth { get { return _next_depth + 1000; } }
	
	public void blockScene() {
		blocked++;
	}
	
	public void unblockScene() {
		blocked--;
		// Extra unblock calls clamp at zero instead of going negative, so they can't cancel a
		// later block.
		if (blocked < 0) {
			blocked = 0;
		}
	}

	public bool isBlocked { get { return blocked > 0; } }
	
	/// <summary>
	/// Each route is built on first access and then reused for this scene.
	/// </summary>
	public BuyInnerProductRoute buyInnerProductRoute { 
		get {
			if (_buyInnerProductRoute == null) {
				_buyInnerProductRoute = new BuyInnerProductRoute(this);
			}
			return _buyInnerProductRoute;
		} 
	}
	
	public BuyCoinsRoute buyCoinsRoute { 
		get {
			if (_buyCoinsRoute == null) {
				_buyCoinsRoute = new BuyCoinsRoute(this);
			}
			return _buyCoinsRoute;
		} 
	}
	
	public PaymentRoute paymentRoute { 
		get {
			if (_paymentRoute == null) {
				_paymentRoute = new PaymentRoute(this);
			}
			return _paymentRoute;
		}
	}
	
	public LivesRoute livesRoute { 
		get {
			if (_livesRoute == null) {
				_livesRoute = new LivesRoute(this);
			}
			return _livesRoute;
		} 
	}
	
	public ProcessPendingPaymentsRoute processPendingPaymentsRoute { 
		get {
			if (_processPendingPaymentsRoute == null) {
				_processPendingPaymentsRoute = new ProcessPendingPaymentsRoute(this);
			} 
			return _processPendingPaymentsRoute;
		}
	}
	
	public BuyBoosterRoute buyBoosterRoute { 
		get {
			if (_buyBoosterRoute == null) {
				_buyBoosterRoute = new BuyBoosterRoute(this);
			} 
			return _buyBoosterRoute;
		}
	}
#endregion
}
