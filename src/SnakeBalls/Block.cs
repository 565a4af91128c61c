/*
 * Holds one pooled obstacle block: a hit count shown in blockValue, a type that picks its side
 * texture and what breaking it sets off, and a short squash animation. SetBlockColor sets the
 * type, the fury flag and the texture through a MaterialPropertyBlock made in Awake, so Awake must
 * run before it. The collider script reads and lowers the number in blockValue on each hit, then
 * breaks or kills the block. Kill raises onBlockKilled and the fury, magnet and bomb triggers,
 * while Kill(bool) and CubeBroken only clean up and recycle. The static furyExist and bigScale are
 * shared by every block.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Scripts.Utils;
using System;
using DG.Tweening;
using Scripts.Core.Message;

namespace SnakeBalls
{
    /// <summary>
    /// Change values for objects for this basic type of obstacle.
    /// </summary>
    [ExecuteInEditMode]
    [SelectionBase]
    [AddComponentMenu("SnakeBalls/Block")]
    public class Block : SpawnItem
    {
        public int Code;

        /// <summary>
        /// Event for when a block is broken/depleted.
        /// Source: https://msdn.microsoft.com/en-us/library/17sde2xt(v=vs.120).aspx
        /// </summary>
        public static Action<Block> onBlockKilled;

        /// <summary>
        /// Backing field behind _Value, serialized so it is kept on the prefab. The number read
        /// during collisions is held in blockValue's text, not here.
        /// </summary>
        [SerializeField]
        private int value;

        /// <summary>
        /// UI component that represents the value.
        /// </summary>
        public Text valueTextComponent = null;

        /// <summary>
        /// UI component that represents the color of the cube.
        /// </summary>
        public Image colorImage = null;

        /// <summary>
        /// Collider that triggers "blocked" events.
        /// </summary>
        public BoxCollider boxCollider = null;

        public Animator animator = null;

        public bool furyBlock = false;

        /// <summary>
        /// Starting value during gameplay level.
        /// </summary>
        private int startValue = 0;

        private bool hasBeenHit = false;

        private Sequence _currentSeq;
        /// <summary>
        /// BlockFactory assigns this from a running counter, and it is passed to
        /// GameManager.RecycleCurrentBlock when the block goes back to the pool.
        /// </summary>
        private int _blockId = 0;
        public int BlockId
        {
            get { return _blockId; }
            set { _blockId = value; }
        }
        public Sequence CurrentSeq
        {
            get { return _currentSeq; }
            set { _currentSeq = value; }
        }

        #region Model
        public TextMesh blockValue = null;
        public MeshRenderer blockTextRenderer;
        public MeshRenderer blockMat = null;
        public GameObject topPlane;
        private MaterialPropertyBlock propertyBlock;

        public GameObject Model;
        public Star flashBlock = null;
        /// <summary>
        /// Static, so it is shared by all blocks: a star block's setup sets it to true, and killing
        /// or restoring any fury block sets it to false.
        /// </summary>
        public static bool furyExist = false;
        /// <summary>
        /// Shared start scale for PlayAnim; each animation snaps the model to this before tweening.
        /// </summary>
        public static Vector3 bigScale = new Vector3(1, 0.5f, 1);

        /// <summary>
        /// Picks the texture slot in SetBlockColor and which trigger, if any, Kill sets off.
        /// </summary>
        public DATATYPE _blockType;
        #endregion

        #region Properties

        /// <summary>
        /// The starting value of the cube during gameplay (unedited value).
        /// </summary>
        public int StartValue
        {
            get { return startValue; }
            set
            {
                startValue = value;
            }
        }
        public int Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
            }
        }

        public bool HasBeenHit
        {
            get { return hasBeenHit; }
        }

        /// <summary>
        /// Shortcut to getting the Y value/position of the lowest part of
        /// the cube.
        /// </summary>
        /// <returns></returns>
        public float BottomY
        {
            // Example: a block at y 5 with a collider size.y of 2 has an Extent of 1 and a BottomY
            // of 4.
            get { return transform.position.y - Extent; }
        }

        protected override float Extent
        {
            get { return boxCollider.size.y * 0.5f; }
        }
        #endregion

        #region Setters

        private int _Value
        {
            get { return value; }
            set
            {
                // Equal values return early, so setting the same number does not rewrite the UI
                // text or color.
                if (this.value != value)
                {
                    this.value = value;
                    OnValueChange();
                }
            }
        }
        #endregion

        /// <summary>
        /// Method called when the block is killed/depleted.
        /// </summary>
        public void Kill(BaseSnake snake = null)
        {
            // The event is raised before DestroyPoolInstance and the recycle call, so handlers get
            // the block before it is pooled.
            if (onBlockKilled != null)
            {
                onBlockKilled(this);
            }

            DestroyPoolInstance();
            GameManager.GetInstance().RecycleCurrentBlock(_blockId);

            // Fury starts only for fury blocks, and not while GameManager reports IsJustReborn.
            if (furyBlock && !GameManager.GetInstance().IsJustReborn)
                FuryManager.Instance.StartFury();

            if (_blockType == DATATYPE.MAGNETBLOCK)
            {
                GameManager.GetInstance().MagnetBlockTriggered();
                MessageHandler.Instance.notify(Messages.MAGNET_TRIGGERED);
            }
            if (_blockType == DATATYPE.BOMBBLOCK)
            {
                GameManager.GetInstance().BombBlockTriggered();
            }

            // Setting flashBlock to null after releasing the star keeps a reused block from
            // releasing the same star a second time.
            if (furyBlock)
            {
                if (flashBlock != null)
                {
                    flashBlock.DestroyPoolInstance();

                }
                flashBlock = null;
                furyExist = false;
            }
        }


        #region Methods

        /// <summary>
        /// Cleanup only: releases the star and recycles the block, but raises no onBlockKilled
        /// event and starts no fury, magnet or bomb effect.
        /// </summary>
        public void Kill(bool isReStore)
        {
            if (furyBlock)
            {
                if (flashBlock != null)
                {
                    flashBlock.DestroyPoolInstance();

                }
                flashBlock = null;
                furyExist = false;
            }
            DestroyPoolInstance();
            GameManager.GetInstance().RecycleCurrentBlock(_blockId);
        }

        public void Hit(Ball ball)
        {
        }


        /// <summary>
        ///Play the animation of Block
        /// </summary>
        public void PlayAnim()
        {

            // The model snaps to bigScale, then each axis tweens to a multiple of GameManager's
            // blockScale over 0.07 s; two Yoyo loops take it there and back, about 0.14 s in all.
            Model.transform.localScale = bigScale;
            Model.transform.DOScaleX(1.08f * GameManager.GetInstance().blockScale.x, 0.07f)
                .SetLoops(2, LoopType.Yoyo);
            Model.transform.DOScaleY(1.16f * GameManager.GetInstance().blockScale.y, 0.07f)
                .SetLoops(2, LoopType.Yoyo);
            // The Yoyo ends back at bigScale, so the Z tween's OnKill, which DOTween calls when
            // the tween ends or is killed, puts the model back at blockScale.
            Model.transform.DOScaleZ(1.08f * GameManager.GetInstance().blockScale.z, 0.07f)
                .SetLoops(2, LoopType.Yoyo).OnKill(() =>
                {
                    Model.transform.localScale = GameManager.GetInstance().blockScale;
                });
        }

        /// <summary>
        /// Writes straight to the 3D text that the collider parses as the remaining hit count; the
        /// value field is left unchanged.
        /// </summary>
        public void SetValueText(int value)
        {
            blockValue.text = value.ToString();
        }
        private void OnValueChange()
        {
            valueTextComponent.text = value.ToString();
            colorImage.color = Color.green;
        }

        public void SetBlockColor(int value, bool isFuryBlock, DATATYPE blockType)
        {
            // The texture slot is value / 8 clamped to 0..8: value 20 gives slot 2, value 100
            // gives 12 and is clamped to 8, and a negative value gives 0.
            int index = Mathf.Min(Mathf.Max(0, value / 8), 8);
            _blockType = blockType;
            furyBlock = isFuryBlock;
            // Resets the model on every setup, which clears any scale PlayAnim left behind.
            Model.transform.localScale = GameManager.GetInstance().blockScale;
            if (_blockType == DATATYPE.BLOCK || _blockType == DATATYPE.BLOCKWALL)
            {
                this.blockValue.gameObject.SetActive(true);
                blockValue.text = value.ToString();
                if (blockMat != null)
                {
                    if (GameManager.GetInstance().SceneMode == SceneMode.DARK)
                    {
                        // Setting the texture through the property block changes only this
                        // renderer, so blocks that share one material can show different textures.
                        propertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._blockDarkSideTex[index]);
                    }
                    else
                    {
                        propertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._blockLightSideTex[index]);
                    }
                    blockMat.SetPropertyBlock(propertyBlock);
                }
            }
            else if(_blockType == DATATYPE.STARBLOCK)
            {
                this.blockValue.gameObject.SetActive(true);
                blockValue.text = value.ToString();
                if (blockMat != null)
                {
                    if (GameManager.GetInstance().SceneMode == SceneMode.DARK)
                    {
                        // Star blocks always use slot 8, whatever their value.
                        propertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._blockDarkSideTex[8]);

                    }
                    else
                    {
                        propertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._blockLightSideTex[8]);
                    }
                    blockMat.SetPropertyBlock(propertyBlock);
                    // The star is kept in flashBlock so that Kill can release it.
                    Star star = StarFactory.Instance.CreateStar();
                    star.SetPosition(transform);
                    flashBlock = star;
                }
                furyExist = true;
            }
            else if (_blockType == DATATYPE.MAGNETBLOCK)
            {
                // Magnet and bomb blocks hide their number but set it to 1, so the collider's
                // first decrement reaches 0 and breaks them.
                this.blockValue.gameObject.SetActive(false);
                blockValue.text = "1";
                if (blockMat != null)
                {
                    if (GameManager.GetInstance().SceneMode == SceneMode.DARK)
                    {
                        propertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._blockDarkSideTex[9]);

                    }
                    else
                    {
                        propertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._blockLightSideTex[9]);
                    }
                    blockMat.SetPropertyBlock(propertyBlock);
                }
            }
            else if (_blockType == DATATYPE.BOMBBLOCK)
            {
                this.blockValue.gameObject.SetActive(false);
                blockValue.text = "1";
                if (blockMat != null)
                {
                    if (GameManager.GetInstance().SceneMode == SceneMode.DARK)
                    {
                        propertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._blockDarkSideTex[10]);

                    }
                    else
                    {
                        propertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._blockLightSideTex[10]);
                    }
                    blockMat.SetPropertyBlock(propertyBlock);
                }
            }

        }

        void Awake()
        {
            // Must exist before SetBlockColor runs; ExecuteInEditMode makes Awake run in the
            // editor as well.
            propertyBlock = new MaterialPropertyBlock();

        }

        #endregion

        /// <summary>
        /// Show a big fragment of/efect of the cube breaking.
        /// </summary>
        public void CubeBroken()
        {
            Utils.Vibrate();
            // Fury blocks take their break effect from BlockFxFactory3, other blocks from
            // BlockFxFactory2.
            BlockFxBroken brokenFx = furyBlock ? BlockFxFactory3.Instance.CreateBlockFx() : BlockFxFactory2.Instance.CreateBlockFx();
            brokenFx.transform.position = (transform.position);
            brokenFx.DestroySelf();
            brokenFx.PlayEffect();
            SoundManager.GetInstance().PlayhitAudio(0);
            // Uses Kill(true), so breaking a block here raises no onBlockKilled event and sets off
            // no fury, magnet or bomb trigger.
            Kill(true);
            SoundManager.GetInstance().PlayBrokenAudio();
        }
    }
}
