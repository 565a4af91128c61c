using UnityEngine;
using UnityEngine.UI;


namespace SpringGUI
{
    /// <summary>
    /// Base of the colour tapes: draws straight strips as quads, and an outline around the rect,
    /// which is centred on the local origin.
    /// </summary>
    public class ColoredTape : MaskableGraphic
    {
        // Whether DrawOutline is called by the subclass's mesh.
        public bool Outline = true;

        /// <summary>
        /// Size of the drawn rect, set by the subclass before drawing.
        /// </summary>
        public Vector2 RectSize { get; set; }

        /// <summary>
        /// A strip from start to end, lineWidth thick and centred on that segment, as the four
        /// corners AddUIVertexQuad takes.
        /// </summary>
        protected UIVertex[] GetQuad(Vector2 start, Vector2 end, Color c, float lineWidth = 2f)
        {
            Vector2 direction = (end - start).normalized;
            Vector2 side = new Vector2(-direction.y, direction.x) * (lineWidth / 2.0f);

            return new[]
            {
                GetVertex(start - side, c),
                GetVertex(start + side, c),
                GetVertex(end + side, c),
                GetVertex(end - side, c)
            };
        }

        /// <summary>
        /// A black line around the rect of RectSize.
        /// </summary>
        protected void DrawOutline(VertexHelper vh)
        {
            float halfWidth = RectSize.x / 2.0f;
            float halfHeight = RectSize.y / 2.0f;

            Vector2 bottomLeft = new Vector2(-halfWidth, -halfHeight);
            Vector2 topLeft = new Vector2(-halfWidth, halfHeight);
            Vector2 topRight = new Vector2(halfWidth, halfHeight);
            Vector2 bottomRight = new Vector2(halfWidth, -halfHeight);

            vh.AddUIVertexQuad(GetQuad(bottomLeft, topLeft, Color.black));
            vh.AddUIVertexQuad(GetQuad(topLeft, topRight, Color.black));
            vh.AddUIVertexQuad(GetQuad(topRight, bottomRight, Color.black));
            vh.AddUIVertexQuad(GetQuad(bottomRight, bottomLeft, Color.black));
        }

        private UIVertex GetVertex(Vector2 point, Color color0)
        {
            var vertex = new UIVertex();
            vertex.position = point;
            vertex.color = color0;
            return vertex;
        }
    }
}
