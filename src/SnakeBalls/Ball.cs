/*
 * Represents one pooled sphere of a snake. It holds the ball's numeric value, its owning snake and
 * its index Id, and it colors its child sphere from the current skin. Movement comes from the
 * attached movement controllers, and hits are forwarded to the owning snake. OnEnable re-skins and
 * re-orients the sphere each time the pool reactivates the ball. DestroyPoolInstance restores the
 * scale captured in Awake before the instance goes back to the pool, so Awake must run before
 * either.
 */
using System;
using Scripts.Core.Message;
using Scripts.Utils;
using UnityEngine;

namespace SnakeBalls
{
    [SelectionBase]
    [ExecuteInEditMode]
    [AddComponentMenu("SnakeBalls/Ball")]
    public class Ball : UniPool.PoolInstance
    {
        public Ball_MovementController movementController;
        public AIBall_MovementController aiMovementController;

        #region Value
        [SerializeField]
        private int value;
        #endregion

        private BaseSnake baseSnake;
        private bool _isBullet;

        /// <summary>
        /// The ball's position in its snake; a gradual skin uses it with the snake length to pick
        /// this ball's color.
        /// </summary>
        public int Id;

        public bool _isAISnake = false;
        public GameObject _sphere;
        private MaterialPropertyBlock _materialPropertyBlock;
        private Vector3 _originalScale;

        public bool IsAISnake
        {
            get { return _isAISnake; }
            set { _isAISnake = value; }
        }

        public bool IsBullet
        {
            get { return _isBullet; }
            set { _isBullet = value; }
        }
        /// <summary>
        /// Collider radius scaled by the x scale only, so it equals the world radius for uniformly
        /// scaled balls; e.g. radius 0.5 at scale 2 gives 1.
        /// </summary>
        public float Radius
        {
            get { return this.movementController.sphereCollider.radius * transform.localScale.x; }
        }

        public BaseSnake BaseSnake
        {
            get { return this.baseSnake; }
            set { this.baseSnake = value; }
        }
        /// <summary>
        /// True only when both the snake's movement manager and the snake itself allow this ball to
        /// hit; a snake must already be assigned.
        /// </summary>
        public bool CanHit
        {
            get { return this.baseSnake.BallMovementManager.CanHit && this.baseSnake.CanHit(this); }
        }

        public int Value
        {
            get { return this.value; }
            set
            {
                if (this.value != value)
                    this.value = value;
            }
        }

        public void ForceSetValue(int newValue)
        {
            this.value = newValue;
        }

        /// <summary>
        /// The owning snake handles the hit and receives this ball as the one that struck the
        /// block.
        /// </summary>
        public void Hit(Block block, bool isContinueHit = false)
        {
            this.baseSnake.Hit(this, block, isContinueHit);
        }



        void Awake()
        {
            this._materialPropertyBlock = new MaterialPropertyBlock();
            this._originalScale = transform.localScale;
        }
        /// <summary>
        /// Runs on each pool reactivation; -1 selects the skin chosen in SkinManager, and with no
        /// snake yet the skin is computed for a snake length of 0.
        /// </summary>
        void OnEnable()
        {
            transform.up = Vector3.up;
            ChangeSkin(-1, baseSnake == null ? 0 : this.baseSnake.BallCount);
            ResetRotation();
        }

        private void ResetRotation() {
            if(GameManager.GetInstance().CurrentCameraType == CameraType.NORMAL) {
                this._sphere.transform.rotation = Quaternion.Euler(new Vector3(-46, 13, -187));
            } else {
                this._sphere.transform.rotation = Quaternion.Euler(new Vector3(-51, -28, -215));
            }
        }

        void Update()
        {
            // Bullets advance 0.2 units along z per rendered frame, apart from any rigidbody
            // velocity.
            if(_isBullet ) { 
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.2f);
            }
        }

        public override void DestroyPoolInstance()
        {
            // Restores the scale captured in Awake, since a ball may have been rescaled while in
            // use.
            transform.localScale = _originalScale;
            // Children named "New Game Object" are removed so they do not follow the ball into its
            // next use; Destroy takes effect after the loop, so the iteration is not disturbed.
            foreach (Transform child in transform)
            {
                if (child.gameObject.name == "New Game Object")
                {
                    Destroy(child.gameObject);
                }
            }
            base.DestroyPoolInstance();
        }

        public void ChangeSkin(int id, int snakeLength)
        {
            int skinId = id == -1 ? SkinManager.Instance.SelectedSkinId : id;
            var skin = SkinManager.Instance.GetSkinById(skinId);
            // Balls of an invincible snake in a started multi-player game get the shared bling
            // material and return before any skin is applied.
            if(this.BaseSnake && this.BaseSnake.BallMovementManager.Invincible && GameManager.GetInstance().GameMode == GameMode.Multiple && GameManager.isGameStart) {
                Renderer ren = _sphere.GetComponent<MeshRenderer>();
                ren.material = MaterialManager.GetInstance().blingMaterial;
                return;
            }
            // An unknown skin id leaves the current material as it is.
            if (skin == null) return;

            if (skin.skinClass == SkinClass.GRADUAL) {
                Renderer ren = _sphere.GetComponent<MeshRenderer>();
                ren.material = MaterialManager.GetInstance()._colorMaterial;
                // Clearing first keeps a color or texture from an earlier skin from carrying over
                // into the new one.
                this._materialPropertyBlock.Clear();
                this._materialPropertyBlock.SetColor("_Color", ColorGradual.GetColorGradual(skin.startColor, skin.endColor, this.Id, snakeLength));
                ren.SetPropertyBlock(this._materialPropertyBlock);
            } else if (skin.skinClass == SkinClass.PURE) {
                Renderer ren = _sphere.GetComponent<MeshRenderer>();
                ren.material = MaterialManager.GetInstance()._colorMaterial;
                this._materialPropertyBlock.Clear();
                this._materialPropertyBlock.SetColor("_Color", skin.startColor);
                ren.SetPropertyBlock(this._materialPropertyBlock);
            } else if (skin.skinClass == SkinClass.TEXTURE) {
                Renderer ren = _sphere.GetComponent<MeshRenderer>();
                ren.material = MaterialManager.GetInstance()._snakeBodyMaterial;
                this._materialPropertyBlock.Clear();
                this._materialPropertyBlock.SetTexture("_MainTex", SkinManager.Instance.skins[skin.textureIndex]);
                ren.SetPropertyBlock(this._materialPropertyBlock);
            }
        }
    }
}
