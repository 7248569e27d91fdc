// Stand-in for Unity's engine: scenes, loaded by name. A scene's objects are built by the builder the
// start program registers for that name (what the scene file would hold); Awake runs once all are built.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Action activate;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;
        internal string name_;

        public string name { get { return name_; } }

        public GameObject[] GetRootGameObjects()
        {
            var result = new List<GameObject>();
            foreach (var obj in Object.liveObjects)
            {
                var go = obj as GameObject;
                if (go != null && !go.isDestroyed && go.transform_.parent_ == null && go.sceneHandle == handle)
                    result.Add(go);
            }
            return result.ToArray();
        }
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = 1;
        const int FirstHandle = 2;

        static readonly Dictionary<string, Action> builders_ = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loading_ = new List<AsyncOperation>();
        static readonly Dictionary<int, string> loaded_ = new Dictionary<int, string>();
        static int nextHandle_ = FirstHandle + 1;
        static int activeHandle_ = FirstHandle;
        static int buildingHandle_;

        static SceneManager()
        {
            loaded_[FirstHandle] = "Untitled";
            loaded_[DontDestroyOnLoadHandle] = "DontDestroyOnLoad";
        }

        // The scenes in the build settings: name -> what builds the scene's objects.
        public static void RegisterScene(string sceneName, Action build)
        {
            builders_[sceneName] = build;
        }

        internal static int HandleForNewObjects { get { return buildingHandle_ != 0 ? buildingHandle_ : activeHandle_; } }

        internal static Scene SceneOf(int handle)
        {
            string sceneName;
            loaded_.TryGetValue(handle, out sceneName);
            return new Scene { handle = handle, name_ = sceneName };
        }

        public static Scene GetActiveScene()
        {
            return SceneOf(activeHandle_);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Action build;
            if (!builders_.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var operation = new AsyncOperation();
            operation.activate = () => Activate(sceneName, build);
            loading_.Add(operation);
            return operation;
        }

        // Each frame a loading scene gets further; it stops at 0.9 until its activation is allowed.
        internal static void UpdateLoading()
        {
            foreach (var operation in loading_.ToArray())
            {
                // Progress grows by a fixed 0.3 on each update and is capped at 0.9, so a load
                // whose activation is allowed finishes after a few frames whatever its scene
                // holds; Unity's progress follows the real loading work.
                operation.progress = Mathf.Min(0.9f, operation.progress + 0.3f);
                if (operation.progress >= 0.9f && operation.allowSceneActivation)
                {
                    loading_.Remove(operation);
                    operation.activate();
                    operation.Complete();
                }
            }
        }

        static void Activate(string sceneName, Action build)
        {
            int old = activeHandle_;
            foreach (var root in SceneOf(old).GetRootGameObjects())
                EngineLoop.DestroyNow(root);
            loaded_.Remove(old);
            int handle = nextHandle_++;
            loaded_[handle] = sceneName;
            activeHandle_ = handle;
            buildingHandle_ = handle;
            EngineLoop.BeginDeferAwake();
            try
            {
                build();
            }
            finally
            {
                buildingHandle_ = 0;
                EngineLoop.EndDeferAwake();
            }
        }

        internal static void Reset()
        {
            loading_.Clear();
            loaded_.Clear();
            loaded_[FirstHandle] = "Untitled";
            loaded_[DontDestroyOnLoadHandle] = "DontDestroyOnLoad";
            activeHandle_ = FirstHandle;
            buildingHandle_ = 0;
        }
    }
}
