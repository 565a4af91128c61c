/*
 * Shows a message whose object destroys itself once just over three seconds of scaled frame time
 * have built up. SetMessage fills in the text.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Resource;
using Scripts.Core.Scene;

namespace Scripts.UI
{
    public class UIToast : MonoBehaviour
    {
        public Text _message;
        private float _lifeTime = 0;

        void Start()
        {
        }

        void Update()
        {
            // Scaled time is used here, so a timeScale of 0 keeps the toast on screen.
            _lifeTime += Time.deltaTime;
            // Delay to end
            if (_lifeTime > 3)
            {
                Destroy(gameObject);
            }
        }

        public void SetMessage(string message)
        {
            _message.text = message;
        }
    }
}
