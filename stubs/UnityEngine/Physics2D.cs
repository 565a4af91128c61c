// Stands in for Unity's 2D colliders as far as the game uses them: the world point test
// Collider2D.OverlapPoint on axis-aligned boxes and circles in the xy plane.
namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public virtual bool OverlapPoint(Vector2 point) { return false; }

        internal Vector2 WorldCenter
        {
            get { Vector3 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f)); return new Vector2(c.x, c.y); }
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override bool OverlapPoint(Vector2 point)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            Vector3 s = transform.lossyScale;
            Vector2 c = WorldCenter;
            return Mathf.Abs(point.x - c.x) <= Mathf.Abs(size.x * s.x) * 0.5f && Mathf.Abs(point.y - c.y) <= Mathf.Abs(size.y * s.y) * 0.5f;
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        public override bool OverlapPoint(Vector2 point)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return (point - WorldCenter).sqrMagnitude <= r * r;
        }
    }
}
