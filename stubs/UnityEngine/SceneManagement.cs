// Stand-in for UnityEngine.SceneManagement: the active scene's name; loading a scene hands it to EngineLoop.LoadSceneHandler
// at the end of the frame, after destroying the objects not kept with DontDestroyOnLoad.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
  public struct Scene
  {
    readonly string sceneName;
    internal Scene(string name) { sceneName = name; }
    public string name { get { return sceneName; } }
    public bool IsValid() { return !string.IsNullOrEmpty(sceneName); }
  }

  public static class SceneManager
  {
    internal static string activeSceneName = "";

    // Host: names the scene it has built (without loading anything).
    public static void SetActiveSceneName(string name) { activeSceneName = name; }
    public static Scene GetActiveScene() { return new Scene(activeSceneName); }
    public static void LoadScene(string sceneName) { EngineLoop.pendingScene = sceneName; }
    public static void LoadScene(int sceneBuildIndex)
    {
      if (sceneBuildIndex < 0 || sceneBuildIndex >= EngineLoop.sceneNames.Count)
      {
        Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not in EngineLoop.sceneNames.");
        return;
      }
      LoadScene(EngineLoop.sceneNames[sceneBuildIndex]);
    }
  }
}
