/*
 * A debris fragment that flies off and falls. StartAnimation derives a direction from an angle and
 * randomizes tint, speeds, scale and rotation. It also starts a coroutine that sets _isAnimated
 * after a random delay of up to 0.5 s. From then on, Update moves the fragment along that
 * direction each frame with a downward pull that grows with elapsed time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TalnotiaSDK.Statistic;

namespace Scripts.UI
{
    public class UIDebris : MonoBehaviour
    {
        private float _x;
        private float _y;
        /// <summary>
        /// 碎片图片
        /// </summary>
        public Image _debris;

        // 碎片飞行速度
        float _speedX;
        float _speedY;

        // 缩放
        float _scacleX;
        float _scacleY;
        float _scacleZ;

        // 是否启动动画
        bool _isAnimated;

        float _time;
        float _gravity = 40;

        private void Start()
        {
        }

        /// <summary>
        /// Resets the flag and the timer, so a fragment can be restarted and will again wait out a
        /// fresh delay before moving.
        /// </summary>
        public void StartAnimation(float angle)
        {
            SetDirection(angle);

            // 默认不启动动画
            _isAnimated = false;

            _time = 0.0f;
            // One random value is used for red, green and blue, giving a grey shade between half
            // and full brightness.
            float colorScaler = UnityEngine.Random.Range(0.5f, 1.0f);
            _debris.color = new Color(colorScaler, colorScaler, colorScaler);

            StartCoroutine("DelayPlay");

            // 设置速度
            _speedX = UnityEngine.Random.Range(10.0f, 30.0f);
            _speedY = UnityEngine.Random.Range(10.0f, 30.0f);

            // 设置缩放
            _scacleX = UnityEngine.Random.Range(0.1f, 1.5f);
            _scacleY = UnityEngine.Random.Range(0.1f, 1.5f);
            _scacleZ = UnityEngine.Random.Range(0.1f, 1.5f);

            transform.localScale = new Vector3(_scacleX, _scacleY, _scacleZ);
            transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(0.0f, 45.0f), UnityEngine.Random.Range(0.0f, 45.0f), UnityEngine.Random.Range(0, 360.0f));
        }

        IEnumerator DelayPlay()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.5f));
            _isAnimated = true;
        }

        private void Update()
        {
            if (_isAnimated)
            {
                _time += Time.deltaTime;
                // Movement is applied per frame. The fall term is _gravity × elapsed seconds per
                // frame, so after 0.5 s it subtracts 20 units from y every frame on top of the
                // directional motion.
                transform.localPosition = new Vector3(transform.localPosition.x + _x * _speedX, transform.localPosition.y + _y * _speedY - _gravity * _time, transform.localPosition.z);
            }
        }
        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitUI()
        {
        }

        public void SetDirection(float angle)
        {
            // Turns degrees into a unit direction. For example, 0 gives (1, 0), to the right, and
            // 90 gives roughly (0, 1), straight up.
            _x = Mathf.Cos((angle * 3.14f) / 180);
            _y = Mathf.Sin((angle * 3.14f) / 180);
        }

        private void OnDestroy()
        {
        }

        public void UpdateSkinInfoNode(params object[] objs)
        {
        }
    }
}
