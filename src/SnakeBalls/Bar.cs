/*
 * Wall bar that can be taken from a pool. Setting Height or Width resizes the UI image and box
 * collider to that world size, and Extent reports half the height. Awake creates a
 * MaterialPropertyBlock and subscribes to scene-mode changes, which pick the dark or light wall
 * texture; OnEnable applies the current one. ExecuteInEditMode also runs these callbacks in the
 * editor.
 */
#region Namespaces
using UnityEngine;
using Scripts.Core.Message;
#endregion
namespace SnakeBalls {
    #region Classes
    [ExecuteInEditMode]
    [AddComponentMenu ("SnakeBalls/Bar")]
    [SelectionBase]
    public class Bar : SpawnItem {
        #region Fields
        
        /// <summary>
        /// Sends this bar back through DestroyPoolInstance.
        /// </summary>
        public void ReStore()
        {
            DestroyPoolInstance(); 
        }
        public RectTransform imageRectTransform = null;
        /// <summary>
        /// Default bar size in world units, applied through OnSizeChange when a property setter
        /// changes it.
        /// </summary>
        [SerializeField]

        private float height = 2.1f;
        [SerializeField]
        private float width = 0.16f;

        public BoxCollider boxCollider = null;
        public  CapsuleCollider sphereCollider = null;
        public int Code = 0;

        public MeshRenderer wallMat;

        /// <summary>
        /// Per-renderer texture override, set without changing the shared material.
        /// </summary>
        private MaterialPropertyBlock propertyBlock;
        #endregion
        #region Properties

        public float Height {
            get {
                return height;
            }
            set {
                // Equal values are ignored, so resizing work runs only on a real change.
                if (height != value) {
                    height = value;
                    OnSizeChange ();
                }
            }
        }

        private void Awake() {
            propertyBlock = new MaterialPropertyBlock();
            MessageHandler.Instance.addListener(Messages.SCENE_MODE_CHANGED, SceneModeChanged);
        }

        void OnDestroy() {
            MessageHandler.Instance.removeListener(Messages.SCENE_MODE_CHANGED, SceneModeChanged);
        }

        /// <summary>
        /// Without wallMat no texture is applied and the block is not pushed.
        /// </summary>
        void SceneModeChanged(params object[] objs) {
            if (wallMat != null) {
                if (GameManager.GetInstance().SceneMode == SceneMode.DARK) {
                    propertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._wallDarkTex);
                } else {
                    propertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._wallLightTex);
                }
                wallMat.SetPropertyBlock(propertyBlock);
            }
        }

        protected override float Extent {
            get {
                return Height * 0.5f;
            }
        }

        public float Width {
            get {
                return width;
            }
            set {
                if (width != value) {
                    width = value;
                    OnSizeChange ();
                }
            }
        }
    	#endregion
    	#region Methods private

        /// <summary>
        /// Applies the current mode's texture on enable; propertyBlock is created in Awake, so Awake
        /// has to run first.
        /// </summary>
        public void OnEnable() {
            if (wallMat != null) {
                SceneModeChanged();
            }
        }

        void OnSizeChange () {
            // Divides by the image's local scale so the rect matches the world size. Example:
            // width 0.16 at scale 0.01 gives a sizeDelta x of 16.
            Vector2 sizeDelta = imageRectTransform.sizeDelta;
            sizeDelta.x = width / imageRectTransform.localScale.x;
            sizeDelta.y = height / imageRectTransform.localScale.y;
            imageRectTransform.sizeDelta = sizeDelta;

            // Collider depth is fixed at 1 whatever the bar size.
            boxCollider.size = new Vector3 (	width,
                height,
                1f
            );
        }
        #endregion
    }
    #endregion
}
