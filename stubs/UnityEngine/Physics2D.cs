// Stands in for Unity's 2D colliders as far as the game uses them: the world point test
// Collider2D.OverlapPoint (no 2D collider shape is used, so nothing overlaps).
namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }
}
