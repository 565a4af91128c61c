/*
 * A loading spinner. Update spins the ring about Z at _speed × 50 degrees per second (300 with the
 * default of 6). Start launches a 10 s coroutine that destroys the object. If SetMessage left a
 * non-empty message, the coroutine then shows it in a message box.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UILoadProgress : MonoBehaviour
    {
        public Image _loadingRing;
        public float _time;
        public float _speed = 6f;

        private string _msg = string.Empty;

        void Start()
        {
            Debug.LogWarning("unity_purchase_show_loading");
            StartCoroutine("TimeOutCallback");
        }

        void Update()
        {
            // Multiplying by deltaTime keeps the spin rate independent of frame rate.
            _loadingRing.transform.Rotate(new Vector3(0, 0, -Time.deltaTime * _speed * 50));
        }

        public void SetMessage(string msg)
        {
            _msg = msg;
        }

        private IEnumerator TimeOutCallback()
        {
           
            Debug.LogWarning("unity_purchase_timeoutin");
            yield return new WaitForSeconds(10);
            Debug.LogWarning("unity_purchase_timeoutout");
            DestroyImmediate(gameObject);
            if (_msg != string.Empty)
            {
                WindowManager.Instance.ShowMessageBox(_msg, true);
            }
        }

    }
}
