// Stand-in for the Unity engine: UnityEngine.SceneManagement (a load takes effect at the end of the
// frame; the old scene counts as unloaded while its objects go; the host builds each scene from
// sceneLoaded) and UnityEngine.Analytics (events are logged).
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }

        internal static void SetActive(string name) { active = new Scene { name = name, isLoaded = true }; }

        /// <summary>The scene going away no longer counts as loaded while its objects are disabled.</summary>
        internal static void Unload() { active.isLoaded = false; }

        internal static void RaiseLoaded()
        {
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            active = new Scene();
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized = 1 }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder sb = new StringBuilder("Analytics event: " + customEventName);
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> p in eventData) sb.Append(" " + p.Key + "=" + p.Value);
            }
            Debug.Log(sb.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
