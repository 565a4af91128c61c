/*
 * Shows the button state by swapping the material on buttonRenderer between the up and down assets
 * set in the inspector.
 */
using UnityEngine;

namespace UniButton
{
    [AddComponentMenu("UniButton/Input/Button/Renderer/ButtonRenderer_Material")]
    public class ButtonRenderer_Material : ButtonRenderer
    {
        public Renderer buttonRenderer;
        public Material up;
        public Material down;

        protected override void SetUp()
        {
            buttonRenderer.material = up;
        }

        protected override void SetDown()
        {
            buttonRenderer.material = down;
        }
    }
}
