// Stand-in for the Unity engine's SceneManager: LoadScene unloads what was not kept with
// DontDestroyOnLoad and asks the host to build that scene (at the end of the current frame or action).
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return true; } }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>The scenes of the build, in order (the host sets them) for loading by index.</summary>
        public static string[] BuildScenes = new string[0];

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineHost.ActiveSceneName, buildIndex = Array.IndexOf(BuildScenes, EngineHost.ActiveSceneName) };
        }

        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { EngineHost.LoadScene(BuildScenes[sceneBuildIndex]); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            EngineHost.LoadScene(sceneName);
            return new AsyncOperation();
        }

        public static int sceneCountInBuildSettings { get { return BuildScenes.Length; } }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { if (!condition) throw new AssertionException("Assertion failed: expected true"); }
        public static void IsTrue(bool condition, string message) { if (!condition) throw new AssertionException(message); }
        public static void IsFalse(bool condition) { if (condition) throw new AssertionException("Assertion failed: expected false"); }
        public static void IsFalse(bool condition, string message) { if (condition) throw new AssertionException(message); }
        public static void IsNotNull(object value) { if (value == null || (value is Object o && o == null)) throw new AssertionException("Assertion failed: value is null"); }
        public static void IsNotNull(object value, string message) { if (value == null || (value is Object o && o == null)) throw new AssertionException(message); }
        public static void IsNull(object value) { if (!(value == null || (value is Object o && o == null))) throw new AssertionException("Assertion failed: value is not null"); }
        public static void AreEqual<T>(T expected, T actual) { if (!Equals(expected, actual)) throw new AssertionException("Assertion failed: " + expected + " != " + actual); }
        public static void AreEqual<T>(T expected, T actual, string message) { if (!Equals(expected, actual)) throw new AssertionException(message); }
    }

    public class AssertionException : Exception
    {
        public AssertionException(string message) : base(message) { }
    }
}
