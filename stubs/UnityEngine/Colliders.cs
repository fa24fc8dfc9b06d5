// Stand-in for Unity's Collider2D, CircleCollider2D and BoxCollider2D: plain shapes (axis-aligned) for the stand-in's 2D physics.
namespace UnityEngine
{
	public partial class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		/// <summary>
		/// The offset is scaled but never rotated, whereas Unity turns a collider's offset and
		/// shape with the transform's rotation.
		/// </summary>
		internal Vector2 Center { get { Vector2 s = Scale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); } }
		internal virtual Vector2 Extents { get { return Vector2.zero; } }
		// Signed distance from p to the shape's edge (negative inside).
		internal virtual float Distance(Vector2 p) { return Mathf.Infinity; }
		// Outward normal of the edge nearest to p.
		internal virtual Vector2 Normal(Vector2 p) { return Vector2.up; }
	}

	public partial class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float R { get { Vector2 s = Scale; return radius * Mathf.Max(s.x, s.y); } }
		internal override Vector2 Extents { get { return new Vector2(R, R); } }
		internal override float Distance(Vector2 p) { return (p - Center).magnitude - R; }
		internal override Vector2 Normal(Vector2 p) { Vector2 d = p - Center; return d.sqrMagnitude > 1e-10f ? d.normalized : Vector2.up; }
	}

	public partial class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Vector2 Extents { get { Vector2 s = Scale; return new Vector2(size.x * s.x, size.y * s.y) * 0.5f; } }
		internal override float Distance(Vector2 p)
		{
			Vector2 h = Extents, q = p - Center;
			float dx = Mathf.Abs(q.x) - h.x, dy = Mathf.Abs(q.y) - h.y;
			return new Vector2(Mathf.Max(dx, 0), Mathf.Max(dy, 0)).magnitude + Mathf.Min(Mathf.Max(dx, dy), 0);
		}
		internal override Vector2 Normal(Vector2 p)
		{
			Vector2 h = Extents, q = p - Center;
			float dx = Mathf.Abs(q.x) - h.x, dy = Mathf.Abs(q.y) - h.y;
			if (dx > 0 || dy > 0) return new Vector2(Mathf.Sign(q.x) * Mathf.Max(dx, 0), Mathf.Sign(q.y) * Mathf.Max(dy, 0)).normalized;
			return dx > dy ? new Vector2(Mathf.Sign(q.x), 0) : new Vector2(0, Mathf.Sign(q.y));
		}
	}
}
