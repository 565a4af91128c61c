/*
 * Scene singleton pool of Bar items. The first BarFactory to wake becomes Instance and runs the
 * pool's Awake; any later one is destroyed. CreateBar takes an instance from the pool and parents
 * it under barsRoot, keeping its local transform. OnDestroy clears Instance only if this object
 * holds it.
 */
#region Namespaces
using UnityEngine;
using UniPool;
#endregion
namespace SnakeBalls {
    #region Classes
    [AddComponentMenu ("SnakeBalls/BarFactory")]
    public class BarFactory : Pool<Bar> {
        #region Fields
        private static BarFactory instance = null;
        public Transform barsRoot;
        #endregion
        #region Properties

        public static BarFactory Instance {
            get {
                return instance;
            }
        }
        #endregion
        #region Methods public
        public Bar CreateBar () {
            Bar bar = CreatePoolInstance ();
            // Passing false keeps local position, rotation and scale, so the bar is placed
            // relative to barsRoot.
            bar.transform.SetParent (barsRoot, false);
            return bar;
        }
        #endregion
        #region Methods private

        override protected void Awake () {
            if (instance == null) {
                instance = this;	
                base.Awake ();
            } else {
                Debug.LogWarning ("A singleton can only be instantiated once!");
                Destroy (gameObject);
            }
        }

        void OnDestroy () {
            // The check stops a destroyed duplicate from clearing the live instance.
            if (instance == this) {
                instance = null;
            }
        }
        #endregion
    }
    #endregion
}
