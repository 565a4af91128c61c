/*
 * Draws a slider handle as two solid black triangles mirrored across local x = 0, each tip
 * pointing toward the center; distance sets the gap from center to tip and arrowSize sets each
 * triangle's depth and base height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SpringGUI
{
   public class SliderHandler : MaskableGraphic
   {
      public float arrowSize = 5;
      public float distance = 5;



      protected override void OnPopulateMesh(VertexHelper vh)
      {
         vh.Clear();
         // With distance 5 and arrowSize 5 the first triangle has its tip at (5, 0) and its base
         // from (10, -2.5) to (10, 2.5); the middle base point lets it be added as a four-vertex
         // quad.
         var center0 = new Vector3(distance, 0);
         var point00 = new Vector3(distance + arrowSize, -arrowSize / 2);
         var point01 = new Vector3(distance + arrowSize, 0);
         var point02 = new Vector3(distance + arrowSize, arrowSize / 2);

         var leftVertex0 = GetUIVertex(center0, Color.black);
         var leftVertex1 = GetUIVertex(point00, Color.black);
         var leftVertex2 = GetUIVertex(point01, Color.black);
         var leftVertex3 = GetUIVertex(point02, Color.black);

         var center1 = new Vector3(-center0.x, center0.y);
         var point10 = new Vector3(-point00.x, point00.y);
         var point11 = new Vector3(-point01.x, point01.y);
         var point12 = new Vector3(-point02.x, point02.y);

         var rightVertex0 = GetUIVertex(center1, Color.black);
         var rightVertex1 = GetUIVertex(point10, Color.black);
         var rightVertex2 = GetUIVertex(point11, Color.black);
         var rightVertex3 = GetUIVertex(point12, Color.black);

         vh.AddUIVertexQuad(new[] { leftVertex0, leftVertex1, leftVertex2, leftVertex3 });
         // Mirroring x flips orientation, so this quad lists its vertices in reverse to keep the
         // same winding as the first.
         vh.AddUIVertexQuad(new[] { rightVertex0, rightVertex3, rightVertex2, rightVertex1 });
      }

      public UIVertex GetUIVertex(Vector2 point, Color color0)
      {
         var vertex = new UIVertex();
         vertex.position = point;
         vertex.color = color0;
         return vertex;
      }
   }
}
