/*
 * Scene named SceneGame whose OnEnter calls InitGame. InitGame and every other lifecycle and
 * resource hook here has an empty body, so entering, exiting, stopping or resuming the scene does
 * no work of its own in this class.
 */
using Scripts.Core.Scene;
using UnityEngine;
using System.Collections.Generic;

namespace Scripts.Scenes
{
    public class SceneGame : SceneBase
    {
        /// <summary>
        /// Never assigned.
        /// </summary>
        private Camera _camera;

        public override string Name()
        {
            return "SceneGame";
        }

        public override void OnEnter()
        {
            InitGame();
        }

        void InitGame()
        {
        }


        public override void OnExit()
        {
        }

        public override void OnStop()
        {
        }

        public override void OnResume()
        {
        }

        public virtual void OnEnterTransitionDidFinish()
        {
        }

        public virtual void Intialize()
        {
        }

        public virtual void OnAwake()
        {
        }

        public override void OnResourceLoad(Dictionary<string, int> resList)
        {
        }
    }
}
