/*
 * A UI mesh effect that paints a vertical gradient. It finds the lowest and highest vertex Y, then
 * sets each vertex color by lerping from bottomColor at the lowest point to topColor at the
 * highest. The VertexHelper overload has an empty body, so in this class all coloring happens in
 * the Mesh overload.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class UIGradient : BaseMeshEffect
{

    [SerializeField]
    public Color32 topColor = Color.white;
    [SerializeField]
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {

    }

    public override void ModifyMesh(Mesh mesh)
    {
        // An inactive component leaves the mesh colors untouched.
        if (!IsActive())
            return;
        // Despite its name, this holds the mesh's vertex positions.
        var transform = mesh.vertices;
        int vertexCount = mesh.vertexCount;
        if (vertexCount > 0)
        {

            float min, max;
            min = max = transform[0].y;
            for (int i = 1; i < vertexCount; i++)
            {
                float y = transform[i].y;
                if (y > max)
                {
                    max = y;
                }
                else if (y < min)
                {
                    min = y;
                }
            }

            List<Color32> vertexColors = new List<Color32>();
            float uiElementHeight = max - min;
            for (int i = 0; i < vertexCount; i++)
            {
                // The factor is the vertex's height fraction. Example: with min 0 and max 100, a
                // vertex at y 25 gets 25% of the way from bottomColor toward topColor.
                vertexColors.Add(Color32.Lerp(bottomColor, topColor, (transform[i].y - min) / uiElementHeight));
            }
            mesh.SetColors(vertexColors);
        }
    }
}
