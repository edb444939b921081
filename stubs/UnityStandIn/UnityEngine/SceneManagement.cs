// Stand-in for UnityEngine.SceneManagement: additive loading of the scenes that scenes.txt lists,
// done by Engine on the next frame.
namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode {
		Single,
		Additive,
	}

	public static class SceneManager {
		public static void LoadScene(string sceneName, LoadSceneMode mode) {
			Engine.QueueScene(sceneName, new AsyncOperation());
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
			AsyncOperation operation = new AsyncOperation();
			Engine.QueueScene(sceneName, operation);
			return operation;
		}
	}
}
