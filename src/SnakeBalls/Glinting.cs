using System.Collections;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Blinks the renderers of its object (and its children) by turning them off and on.
    /// </summary>
    [AddComponentMenu("SnakeBalls/Glinting")]
    public class Glinting : MonoBehaviour
    {
        // Seconds each on or off state lasts.
        public float interval = 0.1f;

        private Renderer[] _renderers;
        private bool[] _enabledStates;

        public void StartGlinting()
        {
            StopGlinting();
            _renderers = GetComponentsInChildren<Renderer>();
            _enabledStates = new bool[_renderers.Length];
            for (int i = 0; i < _renderers.Length; i++)
            {
                _enabledStates[i] = _renderers[i].enabled;
            }
            StartCoroutine(Glint());
        }

        /// <summary>
        /// Stops blinking and gives each renderer back the state it had at StartGlinting.
        /// </summary>
        public void StopGlinting()
        {
            StopAllCoroutines();
            if (_renderers == null)
            {
                return;
            }
            for (int i = 0; i < _renderers.Length; i++)
            {
                if (_renderers[i] != null)
                {
                    _renderers[i].enabled = _enabledStates[i];
                }
            }
            _renderers = null;
            _enabledStates = null;
        }

        private IEnumerator Glint()
        {
            bool visible = true;
            while (true)
            {
                yield return new WaitForSeconds(interval);
                visible = !visible;
                for (int i = 0; i < _renderers.Length; i++)
                {
                    if (_renderers[i] != null)
                    {
                        _renderers[i].enabled = visible && _enabledStates[i];
                    }
                }
            }
        }
    }
}
