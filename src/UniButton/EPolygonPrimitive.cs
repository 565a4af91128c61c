namespace UniButton
{
    /// <summary>
    /// Starting shapes for a Polygon2DWithTransform.
    /// </summary>
    public enum EPolygonPrimitive
    {
        Square,
    }
}
