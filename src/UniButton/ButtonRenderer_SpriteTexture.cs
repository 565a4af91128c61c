/*
 * Shows the button state by swapping the sprite on a SpriteRenderer between two inspector-set
 * sprites.
 */
using UnityEngine;

namespace UniButton
{
    [AddComponentMenu("UniButton/Input/Button/Renderer/ButtonRenderer_SpriteTexture")]
    public class ButtonRenderer_SpriteTexture : ButtonRenderer
    {
        public SpriteRenderer spriteRenderer;
        public Sprite spriteUp;
        public Sprite spriteDown;

        void Start()
        {
            // Get sprite renderer, if not yet done through inspector
            if (spriteRenderer == null)
            {
                // Falls back to a SpriteRenderer on this GameObject when none was assigned in the
                // inspector.
                spriteRenderer = GetComponent<SpriteRenderer>();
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

        void SetSprite(Sprite a_rSprite)
        {
            // A null sprite leaves the renderer showing nothing for that state.
            spriteRenderer.sprite = a_rSprite;
        }
    }
}
