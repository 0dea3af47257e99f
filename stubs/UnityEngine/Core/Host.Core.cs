// Unity engine stand-in (plain, not the real engine): the host's entry to the player loop and
// SceneManager. Host is not Unity API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        public static string ResourcesRoot { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Scaled delta time of the frame; DOTween's stand-in ticks here.
        public static event Action<float> AfterUpdate;

        public static void Frame(float deltaTime)
        {
            Engine.Frame(deltaTime);
        }

        public static void RegisterScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        internal static void RaiseAfterUpdate(float deltaTime)
        {
            try
            {
                AfterUpdate?.Invoke(deltaTime);
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }

        // Calls the method on every script of an active object that declares it.
        public static void SendApplicationMessage(string method, params object[] args)
        {
            foreach (GameObject go in Engine.objects.ToArray().Where(g => g.activeInHierarchy))
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    Engine.Call(mb, method, args);
                }
            }
        }

        public static void Reset()
        {
            Engine.Reset();
            scenes.Clear();
            Resources.cache.Clear();
            Physics.touching.Clear();
            ResetPeriphery();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Over a few frames; then every root object not kept by DontDestroyOnLoad goes and the
        // scene the host registered under that index is built.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Action build;
            if (!Host.scenes.TryGetValue(sceneBuildIndex, out build))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded (not registered).");
                return null;
            }
            return new AsyncOperation(5, () =>
            {
                foreach (GameObject go in Engine.objects.ToArray())
                {
                    if (go.transform.parent == null && !go.dontDestroy)
                    {
                        Engine.DestroyNow(go);
                    }
                }
                build();
            });
        }
    }
}
