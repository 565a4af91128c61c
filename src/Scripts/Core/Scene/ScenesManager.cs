/*
 * Keeps a stack of game scenes, with the top one active, plus a name-keyed cache of scene
 * instances. Scenes are built by reflection from a class name under a root namespace and then
 * moved through their lifecycle: they enter on push or change, stop when covered, resume when
 * revealed and exit when popped. Intialize must be called before the cache or stack is used. The
 * game loop forwards per-frame updates to the top scene through Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
namespace Scripts.Core.Scene
{
    public class ScenesManager
    {
        private static ScenesManager _instance;
        private GameObject _uiCamera;
        private GameObject _worldCamera;
        private string _gameSceneRoot;
        private string _currentSceneName;
        private Dictionary<string, SceneBase> _sceneCache;
        private Stack<SceneBase> _sceneStack;

        ScenesManager() { }

        public static ScenesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Created lazily on first access and given the default root, which the setter
                    // stores with a trailing dot.
                    _instance = new ScenesManager();
                    _instance.GameSceneRoot = "Scripts.Scenes";
                }
                return _instance;
            }
        }

        public string GameSceneRoot
        {
            // The dot is appended here so CreateScene can concatenate a bare class name; for
            // example, "Game" becomes "Scripts.Scenes.Game".
            set { _gameSceneRoot = value + "."; }
            get { return _gameSceneRoot; }
        }

        public Camera uiCamera
        {
            get
            {
                return _uiCamera.GetComponent<Camera>();
            }
        }

        public Camera worldCamera
        {
            get
            {
                return _worldCamera.GetComponent<Camera>();
            }
        }

        public void Intialize()
        {
            _sceneCache = new Dictionary<string, SceneBase>();
            _sceneStack = new Stack<SceneBase>();
        }

        public void CacheScene(string name)
        {
            // Duplicate names throw instead of replacing the cached instance.
            if (_sceneCache.ContainsKey(name))
            {
                throw new Exception("game scene:" + name + " is already exsit");
            }

            SceneBase scene = CreateScene(name);
            _sceneCache[name] = scene;
        }

        private SceneBase CreateScene(string name)
        {
            string gameSceneType = GameSceneRoot + name;
            Assembly asm = Assembly.GetExecutingAssembly();
            // The second argument makes the type lookup case-insensitive. A missing type returns
            // null, and so does a type that is not a SceneBase once it passes through the as cast;
            // the check below turns either case into an exception.
            SceneBase scene = asm.CreateInstance(gameSceneType, true) as SceneBase;
            if (scene == null)
            {
                throw new Exception("Unknown game Scene Type: " + gameSceneType);
            }
            // Each new scene gets Intialize and then OnAwake once, before it is ever entered.
            scene.Intialize();
            scene.OnAwake();
            return scene;
        }

        public void unCacheScene(string name)
        {
            // Removing a missing name does nothing, and a scene that is already on the stack stays
            // there.
            _sceneCache.Remove(name);
        }

        public SceneBase CurrentScene()
        {
            if (_sceneStack.Count == 0)
            {
                return null;
            }

            return _sceneStack.Peek();
        }

        public string CurrentSceneName
        {
            get
            {
                var scene = CurrentScene();
                return scene == null ? string.Empty : scene.Name();
            }
        }

        public bool ContainScene(string name)
        {
            foreach (var scene in _sceneStack)
            {
                // Any scene in the stack can match, not only the top one.
                if (scene.isScene(name))
                {
                    return true;
                }
            }
            return false;
        }

        public SceneBase GetScene(string name)
        {
            if (_sceneCache.ContainsKey(name))
            {
                return _sceneCache[name];
            }

            // Uncached names get a fresh instance on every call, so two lookups of the same
            // uncached name return different objects.
            return CreateScene(name);
        }

        /// <summary>
        /// Replaces the top scene instead of stacking: the current scene closes its dialogs, exits
        /// and is popped before the target is pushed and entered, so the stack depth stays the same
        /// unless the stack was empty.
        /// </summary>
        public void ChangeScene(string name, Dictionary<string, int> preloadResList = null, int loadingType = 0, bool isFreeRes = true)
        {
            var currentScene = CurrentScene();
            // The target is resolved before the current scene exits, so an unknown name throws
            // while the old scene is still active.
            var desScene = GetScene(name);

            if (currentScene != null)
            {
                currentScene.RemoveDialogs(false);

                currentScene.OnExit();

                _sceneStack.Pop();
            }

            _sceneStack.Push(desScene);
            _currentSceneName = name;
            desScene.OnEnter();
        }

        public void ChangeSceneWithEffect(string name, int effectType)
        {
        }

        public void WaitSceneResLoad(params object[] objs)
        {
            if (objs.Length < 2)
            {
                return;
            }

            // Expects at least two arguments, with the scene name first; the scene is entered
            // without being pushed, and errors from OnEnter are logged rather than thrown.
            string name = (string)objs[0];
            SceneBase desScene = GetScene(name);
            try
            {
                desScene.OnEnter();
            }
            catch (Exception e)
            {
                Debug.Log("Change game scene error onEnter" + e.Message);
            }
        }

        public void PushScene(string name)
        {
            var currentScene = CurrentScene();
            var desScene = GetScene(name);

            if (currentScene != null)
            {
                // This is a reference comparison, so only a cached scene can trigger it; an
                // uncached name always yields a new instance.
                if (currentScene == desScene)
                {
                    throw new Exception("push to a same game scene: " + name);
                }
                // The covered scene is stopped, not exited, and it gets OnResume when it becomes
                // the top again.
                currentScene.OnStop();
            }

            _sceneStack.Push(desScene);
            _currentSceneName = name;
            // The scene is already on the stack when OnEnter runs, so a failing OnEnter is only
            // logged and the scene stays current.
            try
            {
                desScene.OnEnter();
            }
            catch (Exception e)
            {
                Debug.LogError("Push game scene error." + e.Message);
            }
        }

        public void PopScene()
        {
            var currentScene = CurrentScene();
            if (currentScene == null)
            {
                throw new Exception("pop a empty stack");
            }

            // The scene exits before it is popped, and then the scene now on top, if any, is
            // resumed.
            currentScene.OnExit();
            _sceneStack.Pop();

            currentScene = CurrentScene();

            if (currentScene != null)
            {
                currentScene.OnResume();
            }
        }

        public void PopToScene(string name)
        {
            PopToScene(name, true);
        }

        /// <summary>
        /// Pops and exits scenes from the top until one matching the name is on top; if none
        /// matches, the stack is emptied. The match gets OnResume only when something above it was
        /// popped and resume is true.
        /// </summary>
        private void PopToScene(string name, bool resume)
        {
            int scenecount = _sceneStack.Count;
            while (_sceneStack.Count > 0)
            {
                var scene = _sceneStack.Peek();
                if (scene.isScene(name))
                {
                    if (scenecount != _sceneStack.Count)
                    {
                        if (resume)
                        {
                            scene.OnResume();
                        }
                    }
                    break;
                }
                scene.OnExit();
                _sceneStack.Pop();
            }
        }

        int _popAllScenesFrame = -1;
        public void PopAllScenes()
        {
            // Returns early on a second call within the same frame, using Unity's frame counter.
            if (_popAllScenesFrame == Time.frameCount)
            {
                return;
            }

            _popAllScenesFrame = Time.frameCount;

            // The null check lets this run before Intialize has created the stack.
            while (_sceneStack != null && _sceneStack.Count > 0)
            {
                var scene = _sceneStack.Peek();
                scene.OnExit();
                _sceneStack.Pop();
            }
        }

        public void Update(float deltaTime)
        {
            var currentScene = CurrentScene();
            if (currentScene != null)
            {
                currentScene.Update(deltaTime);
            }
        }

        public void Dispose()
        {
            // Only stacked scenes are disposed; cached scenes that are not on the stack are just
            // dropped from the dictionary.
            foreach (var scene in _sceneStack)
            {
                scene.Dispose();
            }
            _sceneCache.Clear();
            _sceneStack.Clear();
        }
    }
}
