// Stand-in for the Unity engine (not the real thing): scenes; a scene is a builder the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }

        internal Scene(string name)
        {
            this.name = name;
        }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static Scene active = new Scene("Untitled");
        static string pending;

        public static event Action<Scene> sceneUnloaded;

        // Host: the builder stands for the scene file; Awake/OnEnable of what it builds wait until it returns.
        public static void Register(string name, Action builder) => builders[name] = builder;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            if (Engine.inFrame)
            {
                pending = sceneName;
            }
            else
            {
                Load(sceneName);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation(sceneName);
            loading.Add(op);
            return op;
        }

        internal static void EndOfFrame()
        {
            foreach (AsyncOperation op in loading.ToArray())
            {
                if (op.allowSceneActivation)
                {
                    loading.Remove(op);
                    Load(op.scene);
                    op.isDone = true;
                }
            }
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Load(name);
            }
        }

        static void Load(string name)
        {
            Scene old = active;
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.transform.parent == null && !go.prefab && !go.dontDestroy)
                {
                    Engine.DestroyNow(go);
                }
            }
            sceneUnloaded?.Invoke(old);
            active = new Scene(name);
            // A name with no registered builder still unloads the current objects and becomes the
            // active scene's name, unlike Unity, which logs an error and loads nothing for a scene
            // missing from the build.
            if (builders.TryGetValue(name, out Action builder))
            {
                Engine.holding = true;
                try
                {
                    builder();
                }
                finally
                {
                    Engine.holding = false;
                }
                foreach (GameObject go in Engine.objects.ToArray())
                {
                    if (go.transform.parent == null)
                    {
                        Engine.Wake(go);
                    }
                }
            }
        }

        internal static void Clear()
        {
            builders.Clear();
            loading.Clear();
            active = new Scene("Untitled");
            pending = null;
            sceneUnloaded = null;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string scene;

        internal AsyncOperation(string scene)
        {
            this.scene = scene;
        }

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        /// <summary>
        /// This value is 0.9 from the moment the operation is created until the scene loads, where
        /// Unity's progress rises from 0 toward 0.9 during loading.
        /// </summary>
        public float progress => isDone ? 1 : 0.9f;
    }
}
