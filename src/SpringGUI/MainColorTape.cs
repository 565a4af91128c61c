/*
 * Builds a colour strip from quads: a tall upper quad in the RGB of Color at full opacity, and a
 * thin lower bar split into white and black at the fraction given by Color's alpha.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SpringGUI
{
    public class MainColorTape : ColoredTape
    {
        [SerializeField]
        private Color _Color = Color.white;

        public Color Color
        {
            get
            {
                return _Color;
            }
            set
            {
                _Color = value;
                // The setter re-runs OnEnable after storing the colour, and does not rebuild the
                // mesh directly.
                OnEnable();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            RectSize = GetPixelAdjustedRect().size;

            float heightScaled = RectSize.y;
            float widthScaled = RectSize.x;

            // The upper quad gets 90% of the rect height and the lower bars get 10%. For example,
            // a height of 100 gives topHeight 10 and bottomHeight 5, so the top edge sits at y=5
            // and the lower edge at y=-45.
            float topHeight = heightScaled * 0.1f;
            float bottomHeight = topHeight / 2.0f;

            Vector2 topLeft = new Vector2(-widthScaled / 2.0f, bottomHeight);
            Vector2 topRight = topLeft + new Vector2(widthScaled, 0);

            Vector2 bottomLeft = topLeft - new Vector2(0, heightScaled / 2.0f);
            Vector2 bottomRight = bottomLeft + new Vector2(widthScaled, 0);

            // For example, with width 200 and alpha 0.25, the split point sits 150 left of the
            // right edge, giving a white segment 50 wide and a black segment 150 wide.
            Vector2 bottomRightMid = bottomRight -
                new Vector2((1.0f - Color.a) * widthScaled, 0);//Cac dinh kich thuoc progressbar

            vh.AddUIVertexQuad(GetQuad(topLeft, topRight, //Progressbar mau
                new Color(Color.r, Color.g, Color.b, 1.0f), heightScaled - topHeight));

            vh.AddUIVertexQuad(GetQuad(bottomLeft, bottomRightMid, Color.white, topHeight));
            vh.AddUIVertexQuad(GetQuad(bottomRightMid, bottomRight, Color.black, topHeight));

            if (Outline) DrawOutline(vh);
        }
    }
}
