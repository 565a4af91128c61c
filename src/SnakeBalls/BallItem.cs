/*
 * Food item that a snake can eat. It shows its value as text, colors its sphere from a skin, and
 * reacts to skin-change and game-end messages. BallItemFactory sets its skin, index and total
 * through ResetProperty, and ChangeSkin then derives the color from them. Each frame it drifts
 * toward a magnetic player's main ball, and it returns itself to the pool once it falls far enough
 * behind that ball.
 */
using Scripts.Core.Message;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    [SelectionBase]
    [ExecuteInEditMode]
    [AddComponentMenu("SnakeBalls/BallItem")]
    public class BallItem : SpawnItem
    {

        #region Value
        [SerializeField]
        private int value;


        public Text valueTextComponent;
        public Image BallImage;
        public Transform top;
        public TextMesh foodValue;
        public GameObject _sphere;
        public SphereCollider sphereCollider;
        public int Code;
        private MaterialPropertyBlock _materialPropertyBlock;
        /// <summary>
        /// -1 means no skin has been assigned; Start and OnEnable then fall back to the skin
        /// selected in SkinManager.
        /// </summary>
        private int _skinId = -1;
        private int _id = 0;
        private int _total = 0;

        public int foodId = 0;

        #endregion
        public int Value
        {
            get { return this.value; }
            set
            {
                // The text is refreshed on every assignment, even when the value is unchanged.
                this.foodValue.text = value.ToString();
                if (this.value != value)
                    this.value = value;
            }
        }

        /// <summary>
        /// Distance from the item's origin to its top marker, in local space.
        /// </summary>
        protected override float Extent
        {
            get { return this.top.localPosition.y; }
        }
        public void SetValueVisible(bool visible)
        {
            this.foodValue.gameObject.SetActive(visible);
        }
        public void ResetProperty(int skinId, int id = 0, int total = 0) {
            this._skinId = skinId;
            this._id = id;
            this._total = total;
            this.foodValue.gameObject.SetActive(true);
            this.ChangeSkin(this._skinId);
        }
        public void ChangeSkin(int id = -1) {
            // Unlike Ball.ChangeSkin, this maps -1 to skin 1 rather than to the selected skin.
            int skinId = id == -1 ? 1 : id;
            var skin = SkinManager.Instance.GetSkinById(skinId);
            // The gradual color is spread over _total items, so this branch needs a nonzero total;
            // with total 0, a gradual skin matches no branch and the material stays unchanged.
            if (skin.skinClass == SkinClass.GRADUAL && this._total != 0) {
                Renderer ren = _sphere.GetComponent<MeshRenderer>();
                ren.material = MaterialManager.GetInstance()._colorMaterial;
                this._materialPropertyBlock.Clear();
                // Without a player snake, the cleared block is applied with no color set.
                if (SnakeManager.Instance.GetPlayerSnake() != null)
                    this._materialPropertyBlock.SetColor("_Color", ColorGradual.GetColorGradual(skin.startColor, skin.endColor, this._id, this._total));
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

        public void SkinChanged(params object[] objs) {
            // Expects exactly one argument, the new skin id, which is read through its string
            // form.
            if (objs == null || objs.Length != 1) return;
            var id = int.Parse(objs[0].ToString());
            ChangeSkin(id);
        }

        public void OnGameEnd(params object[] objs) {
            gameObject.SetActive(false);
            DestroyPoolInstance();
        }

        void Start()
        {
            // Listeners are added here once per item lifetime and paired with removals in
            // OnDestroy.
            MessageHandler.Instance.addListener(Messages.SKIN_CHANGED, new DelegateDef.Handler(SkinChanged));
            MessageHandler.Instance.addListener(Messages.GAME_END, new DelegateDef.Handler(OnGameEnd));
            this.ChangeSkin(this._skinId == -1 ? SkinManager.Instance.SelectedSkinId : this._skinId);
        }

        void OnEnable()
        {
            this.ChangeSkin(this._skinId == -1 ? SkinManager.Instance.SelectedSkinId : this._skinId);
        }

        public virtual void Hit()
        {
            this.gameObject.SetActive(false);
            this.DestroyPoolInstance();
        }

        void Awake()
        {
            this._materialPropertyBlock = new MaterialPropertyBlock();
            
        }

        void OnDestroy()
        {
            MessageHandler.Instance.removeListener(Messages.SKIN_CHANGED, new DelegateDef.Handler(SkinChanged));
            MessageHandler.Instance.removeListener(Messages.GAME_END, new DelegateDef.Handler(OnGameEnd));
        }
        void Update()
        {
            // An item already returned to the pool does nothing.
            if (this.PoolInstanceIsDestroyed)
                return;

            // Magnet: within 4 units of the player's main ball, the item steps a fifth of a unit
            // toward it each frame; e.g. from a distance of 3 it needs about 15 frames.
            if (SnakeManager.Instance.GetPlayerSnake() != null && SnakeManager.Instance.GetPlayerSnake().IsMagnetic && SnakeManager.Instance.GetPlayerSnake().MainBall != null)
            {
                var dir = SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position - transform.position;

                if (dir.magnitude < 4)
                    transform.position += dir.normalized / 5f;
            }

            if (SnakeManager.Instance.GetPlayerSnake() != null && SnakeManager.Instance.GetPlayerSnake().MainBall != null)
            {
                // Items more than 25 units behind the main ball along z are returned to the pool.
                if (SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.z - transform.position.z > 25)
                {
                    DestroyPoolInstance();
                }
            }
        }
    }
}
