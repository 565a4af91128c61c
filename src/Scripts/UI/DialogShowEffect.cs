/*
 * When it starts, the component shrinks its object to 0.8 scale and tweens it back to 1 over
 * _apearTime, with an elastic overshoot shaped by _amplitude and _period.
 */
using DG.Tweening;
using UnityEngine;

namespace Scripts.UI
{
    public class DialogShowEffect : MonoBehaviour
    {
        public float _apearTime = 0.3f;
        public float _amplitude = 1f;
        public float _period = 0.2f;

        // Use this for initialization
        void Start()
        {
            this.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            this.transform.DOScale(1, _apearTime).SetEase(Ease.OutElastic, _amplitude, _period);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
