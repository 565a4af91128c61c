/*
 * Shows the button state by swapping the main texture on a Renderer's material.
 */
using UnityEngine;

namespace UniButton
{
    [AddComponentMenu("UniButton/Input/Button/Renderer/ButtonRenderer_Texture")]
    public class ButtonRenderer_Texture : ButtonRenderer
    {
        public Renderer spriteRenderer;
        public Texture spriteUp;
        public Texture spriteDown;

        void Start()
        {
            // Get sprite renderer, if not yet done through inspector
            if (spriteRenderer == null)
            {
                // Falls back to any Renderer on this GameObject when none was assigned.
                spriteRenderer = GetComponent<Renderer>();
            }
        }

        protected override void SetUp()
        {
            SetSprite(spriteUp);
        }

        protected override void SetDown()
        {
            SetSprite(spriteDown);
        }

        void SetSprite(Texture a_rSprite)
        {
            // Reading Renderer.material gives this renderer its own material copy, so the change
            // does not reach other objects sharing the asset.
            spriteRenderer.material.mainTexture = a_rSprite;
        }
    }
}
