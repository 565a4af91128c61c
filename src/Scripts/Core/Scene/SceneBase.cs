/*
 * Base class for scenes. Subclasses supply the name, resource loading and stop/resume handling. On
 * awake, the base finds the UI canvases by object name and starts a registry of dialogs keyed by
 * name. Each dialog is parented under either the UI canvas or the shared canvas. OnAwake creates
 * that registry, so it must run before any dialog method is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Core.Scene
{
    /// <summary>
    /// 场景基类
    /// </summary>
    public abstract class SceneBase
    {
        private GameObject _uiRoot;
        private GameObject _shareCanvas;
        private GameObject _worldRoot;
        private Camera _uiCamera;
        private Camera _worldCamera;
        /// <summary>
        /// One object per name; the same map holds both UI-root and shared-canvas dialogs.
        /// </summary>
        private Dictionary<string, GameObject> _dialogs = null;

        public abstract string Name();

        //进入场景调用
        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {

        }

        public virtual void OnEnterTransitionDidFinish()
        {

        }

        public abstract void OnResourceLoad(Dictionary<string, int> resList);
        public virtual void Intialize()
        {
        }

        //查找并初始化UIRoot
        public virtual void OnAwake()
        {
            // Replacing the map drops references to earlier dialogs without destroying their
            // objects.
            _dialogs = new Dictionary<string, GameObject>();
            // GameObject.Find matches an active object by exact name and yields null when none
            // exists.
            _uiRoot = GameObject.Find("UI_Canvas");
            _shareCanvas = GameObject.Find("ShareCanvas");
        }
        public abstract void OnStop();
        public abstract void OnResume();
        public GameObject UIRoot
        {
            get { return _uiRoot; }
            set { _uiRoot = value; }
        }

        public GameObject ShareCanvas
        {
            get { return _shareCanvas; }
        }

        public GameObject GetUIRoot()
        {
            return _uiRoot;
        }
        public GameObject WorldRoot
        {
            get { return _worldRoot; }
        }

        public Camera UICamera
        {
            get { return _uiCamera; }
        }

        public Camera WorldCamera
        {
            get { return _worldCamera; }
        }

        public virtual void AddWorldChild(GameObject gameObject)
        {
            gameObject.transform.SetParent(_worldRoot.transform);
        }

        public virtual void AddUIChild(GameObject uiObject)
        {
            // Passing false keeps the element's local layout values relative to the canvas rather
            // than preserving its world position.
            uiObject.transform.SetParent(_uiRoot.transform, false);
        }

        public virtual void AddDialog(GameObject dialog, String name = "default")
        {
            GameObject oldDialog;
            // Reusing a name destroys the previous object at once; AddDialog(a, "x") then
            // AddDialog(b, "x") leaves only b registered.
            if (_dialogs.TryGetValue(name, out oldDialog))
            {
                GameObject.DestroyImmediate(oldDialog);
            }
            // Remove does nothing when the key is absent; clearing the key here keeps the
            // following Add from throwing on a duplicate.
            _dialogs.Remove(name);
            dialog.transform.SetParent(UIRoot.transform, false);
            // The object is renamed to its key.
            dialog.name = name;
            _dialogs.Add(name, dialog);
        }

        public virtual void AddShareDialog(GameObject dialog, String name = "default")
        {
            GameObject oldDialog;
            if (_dialogs.TryGetValue(name, out oldDialog))
            {
                GameObject.DestroyImmediate(oldDialog);
            }
            _dialogs.Remove(name);
            // This shares the registry with AddDialog, so a shared dialog replaces a UI-root
            // dialog of the same name, and vice versa.
            dialog.transform.SetParent(ShareCanvas.transform, false);
            dialog.name = name;
            _dialogs.Add(name, dialog);
        }

        public virtual GameObject GetDialog(String name = "default")
        {
            GameObject dialog;
            if (_dialogs.TryGetValue(name, out dialog))
                return dialog;
            return null;
        }

        public virtual void RemoveDialog(String name = "default", bool delay = false)
        {
            GameObject dialog;
            if (_dialogs.TryGetValue(name, out dialog))
            {
                // Only objects under UIRoot are destroyed; a dialog parented to ShareCanvas is
                // unregistered but left alive. Unity's null check also skips objects already
                // destroyed.
                if (dialog != null && dialog.transform.IsChildOf(UIRoot.transform))
                {
                    // Destroy defers removal to the end of the frame, while DestroyImmediate
                    // removes the object now.
                    if (delay)
                        GameObject.Destroy(dialog);
                    else
                        GameObject.DestroyImmediate(dialog);
                }
            }
            _dialogs.Remove(name);
        }

        public virtual void RemoveDialogs(bool delay = false)
        {
            // Destroying objects does not modify the map, so enumerating its keys here is allowed;
            // the map is emptied afterwards.
            foreach (string key in _dialogs.Keys)
            {
                GameObject go = _dialogs[key];
                if (go != null && go.transform.IsChildOf(UIRoot.transform))
                {
                    if (delay)
                        GameObject.Destroy(go);
                    else
                        GameObject.DestroyImmediate(go);
                }
            }
            _dialogs.Clear();
        }

        public bool isScene(String name)
        {
            // Compares the argument against the subclass name by exact, case-sensitive string
            // equality.
            return name == Name();
        }

        public virtual void Update(float deltaTime)
        {

        }

        public virtual void Dispose()
        {

        }
    }
}
