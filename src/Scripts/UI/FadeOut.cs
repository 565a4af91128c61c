/*
 * A component with empty Start and OnDestroy bodies, so attaching it changes nothing at runtime.
 */
using Scripts.Core.Message;
using UnityEngine;

namespace Scripts.UI
{
    public class FadeOut : MonoBehaviour
    {
        void Start()
        {

        }

        private void OnDestroy()
        {
        }
    }
}
