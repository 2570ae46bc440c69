/*
 * After the first scene loads, forces the game to run through the boot scene. If another scene is
 * active the boot scene is loaded, and every other loaded scene is unloaded asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NorraVan {
	public static class Bootstrapper {
		private const string BootSceneName = "_boot";
        
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        public static void Execute() {
            if (SceneManager.GetActiveScene().name != BootSceneName) {
                SceneManager.LoadScene(BootSceneName);
            }

            // Runs whether or not a load was requested, so additively loaded scenes are removed
            // too.
            UnloadAllOtherScenes(BootSceneName);
        }

        private static void UnloadAllOtherScenes(string keepSceneName) {
            for (int i = 0; i < SceneManager.sceneCount; i++) {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.name == keepSceneName) {
                    continue;
                }

                if (scene.isLoaded) {
                    SceneManager.UnloadSceneAsync(scene);
                }
            }
        }

    }
}
