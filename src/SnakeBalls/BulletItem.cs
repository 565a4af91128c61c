/*
 * Pooled bullet. While isAlive is set, it moves along world z each frame. Once it is more than 40
 * units ahead of the player snake's main ball, it returns itself to the pool. Hit hides it and
 * releases it.
 */
using JetBrains.Annotations;
using UnityEngine;


namespace SnakeBalls
{
    [SelectionBase]
    [ExecuteInEditMode]
    [AddComponentMenu("SnakeBalls/BulletItem")]
    public class BulletItem : SpawnItem
    {
        [UsedImplicitly]
        [SerializeField]
        private int value;
        public int Value
        {
            get { return value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                }
            }
        }
        public SphereCollider sphereCollider;
        public int Code;
        public bool isAlive;

        public virtual void Hit()
        {
            gameObject.SetActive(false);
            DestroyPoolInstance();
        }
        void OnDestroy()
        {
            
        }

        void Update()
        {
            if (isAlive)
            {
                // The step is per frame and not scaled by Time.deltaTime, so speed follows the
                // frame rate: at 60 frames a second it covers 12 units a second.
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.2f);
            }

            if (SnakeManager.Instance.GetPlayerSnake())
            {
                // Checked every frame whatever isAlive holds. For example, a bullet at z 50 with
                // the main ball at z 9 gives 41, which releases it.
                if (transform.position.z - SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.z > 40f)
                {
                    isAlive = false;
                    DestroyPoolInstance();
                }
            }
            
        }
    }
}
