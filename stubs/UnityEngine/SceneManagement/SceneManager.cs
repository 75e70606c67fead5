// Stand-in for the Unity engine's SceneManager: scenes are builders the host registers by name.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>
		/// The Scene here carries only its name, unlike Unity's, which also has a build index, a
		/// path and a load state.
		/// </summary>
		public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }

		/// <summary>Loads at the end of this frame, as the engine does.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
			if (!Engine.hasScene(sceneName)) {
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(sceneName + (mode == LoadSceneMode.Additive ? "|+" : ""), new AsyncOperation()));
		}

		/// <summary>Null for a scene that is not in the build.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
			if (!Engine.hasScene(sceneName)) {
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			Engine.pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(sceneName + (mode == LoadSceneMode.Additive ? "|+" : ""), op));
			return op;
		}

		internal static void runPendingLoads() {
			while (Engine.pendingLoads.Count > 0) {
				KeyValuePair<string, AsyncOperation> load = Engine.pendingLoads[0];
				Engine.pendingLoads.RemoveAt(0);
				bool additive = load.Key.EndsWith("|+");
				string name = additive ? load.Key.Substring(0, load.Key.Length - 2) : load.Key;
				Debug.Log("Loading scene " + name + (additive ? " (additive)" : ""));
				Engine.buildScene(name, additive);
				load.Value.isDone = true;
			}
		}
	}
}
