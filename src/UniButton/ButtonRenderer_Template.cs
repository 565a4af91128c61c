/*
 * Empty ButtonRenderer whose SetUp and SetDown overrides leave the visuals unchanged.
 */
using UnityEngine;

namespace UniButton
{
    [AddComponentMenu("UniButton/Input/Button/Renderer/ButtonRenderer_Template")]
    public class ButtonRenderer_Template : ButtonRenderer
    {
        protected override void SetUp()
        {
        }

        protected override void SetDown()
        {
        }
    }
}
