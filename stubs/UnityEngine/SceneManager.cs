// Stand-in for Unity's scene management: the example lays each level out when it is loaded.
using System;

namespace UnityEngine.SceneManagement;

public record struct Scene(string name);

public static class SceneManager
{
    static Scene active;
    internal static string loading;
    public static event Action<Scene> sceneLoaded;

    public static Scene GetActiveScene() => active;
    // Takes effect at the end of the frame.
    public static void LoadScene(string sceneName) => loading = sceneName;

    internal static void Load()
    {
        Engine.all.Clear();
        active = new Scene(loading);
        loading = null;
        Engine.Log(active.name + " loaded");
        sceneLoaded?.Invoke(active);
    }
}
