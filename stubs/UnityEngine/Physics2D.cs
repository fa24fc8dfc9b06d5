// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, RaycastHit2D, Collision2D): plain top-down 2D physics so the game's scripts run outside Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force }

	public partial class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic;

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
		internal float InvMass { get { return isKinematic ? 0 : 1f / mass; } }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime;
		}
	}

	public partial struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point, normal;
		public float distance;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public partial class Collision2D
	{
		public Collider2D collider;
	}

	public static partial class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		const float Skin = 0.005f;
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(), inside = new HashSet<(Collider2D, Collider2D)>();

		static List<Collider2D> Colliders() { return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList(); }
		static bool Has(HashSet<(Collider2D, Collider2D)> s, Collider2D a, Collider2D b) { return s.Contains((a, b)) || s.Contains((b, a)); }

		// Contact of a and b: normal n from b towards a, depth pen (negative when apart).
		static void Touch(Collider2D a, Collider2D b, out Vector2 n, out float pen)
		{
			CircleCollider2D c = a as CircleCollider2D ?? b as CircleCollider2D;
			if (c == null) {
				Vector2 d = a.Center - b.Center, e = a.Extents + b.Extents;
				float px = e.x - Mathf.Abs(d.x), py = e.y - Mathf.Abs(d.y);
				n = px < py ? new Vector2(Mathf.Sign(d.x), 0) : new Vector2(0, Mathf.Sign(d.y));
				pen = Mathf.Min(px, py);
				return;
			}
			Collider2D o = c == a ? b : a;
			Vector2 p = c.Center;
			float s = o.Distance(p);
			n = o.Normal(p);
			pen = c.R - s;
			if (c == b) n = -n;
		}

		static void Send(Collider2D c, string method, object arg)
		{
			if (c == null) return;
			c.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		}

		// Centre and half size (with a margin) of each collider: pairs whose boxes do not meet are skipped.
		static void Bounds(List<Collider2D> cs, Rect[] box)
		{
			for (int i = 0; i < cs.Count; i++) { Vector2 c = cs[i].Center, e = cs[i].Extents; box[i] = new Rect(c.x, c.y, e.x + 0.05f, e.y + 0.05f); }
		}
		static bool Apart(Rect[] b, int i, int j) { return Mathf.Abs(b[i].x - b[j].x) > b[i].width + b[j].width || Mathf.Abs(b[i].y - b[j].y) > b[i].height + b[j].height; }

		public static bool Simulate(float step)
		{
			Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
			List<Collider2D> cs = Colliders();
			Rigidbody2D[] owner = cs.Select(c => c.attachedRigidbody).ToArray();
			var events = new List<Action>();
			var box = new Rect[cs.Count];
			float far = 0;
			// No gravity is applied to any body here, unlike Unity, whose default Physics2D
			// gravity pulls non-kinematic bodies along -y.
			foreach (Rigidbody2D rb in bodies) {
				if (rb.isKinematic) continue;
				rb.velocity *= 1f / (1f + rb.drag * step);
				rb.angularVelocity *= 1f / (1f + rb.angularDrag * step);
				if (rb.velocity.sqrMagnitude < 1e-4f) rb.velocity = Vector2.zero;
				if (Mathf.Abs(rb.angularVelocity) < 2f) rb.angularVelocity = 0;
				far = Mathf.Max(far, rb.velocity.magnitude * step);
			}
			int steps = Mathf.Clamp(Mathf.CeilToInt(far / 0.1f), 1, 50);
			float dt = step / steps;
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int k = 0; k < steps; k++) {
				foreach (Rigidbody2D rb in bodies)
					if (rb.velocity.sqrMagnitude > 0) rb.position += rb.velocity * dt;
				Bounds(cs, box);
				for (int i = 0; i < cs.Count; i++)
					for (int j = i + 1; j < cs.Count; j++) {
						Collider2D a = cs[i], b = cs[j];
						Rigidbody2D ra = owner[i], rb = owner[j];
						float ia = ra != null ? ra.InvMass : 0, ib = rb != null ? rb.InvMass : 0;
						if (a.isTrigger || b.isTrigger || ra == rb || ia + ib == 0 || Apart(box, i, j)) continue;
						Vector2 n;
						float pen;
						Touch(a, b, out n, out pen);
						if (pen < -Skin) continue;
						Vector2 va = ra != null ? ra.velocity : Vector2.zero, vb = rb != null ? rb.velocity : Vector2.zero;
						float vn = Vector2.Dot(va - vb, n);
						if (vn < 0) {
							// The factor 2 makes every collision fully elastic: the approach speed
							// along n is reversed rather than removed. Unity's default material
							// has bounciness 0. For example, with vn = -3 and ia = ib = 1, imp is
							// 3, a gains 3n and b loses 3n, so they part at +3.
							float imp = -2f * vn / (ia + ib);
							if (ra != null) ra.velocity += n * (imp * ia);
							if (rb != null) rb.velocity -= n * (imp * ib);
						}
						if (pen > 0) {
							if (ra != null) ra.position += n * (pen * ia / (ia + ib));
							if (rb != null) rb.position -= n * (pen * ib / (ia + ib));
						}
						// Only OnCollisionEnter2D is ever sent here, with no OnCollisionStay2D or
						// OnCollisionExit2D as in Unity. Collision2D carries only the other
						// collider.
						if (!Has(now, a, b) && now.Add((a, b)) && !Has(touching, a, b))
							events.Add(() => { Send(a, "OnCollisionEnter2D", new Collision2D { collider = b }); Send(b, "OnCollisionEnter2D", new Collision2D { collider = a }); });
					}
			}
			foreach (Rigidbody2D rb in bodies)
				if (rb.angularVelocity != 0) rb.transform.Rotate(0, 0, rb.angularVelocity * step);

			var over = new HashSet<(Collider2D, Collider2D)>();
			Bounds(cs, box);
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++) {
					Collider2D a = cs[i], b = cs[j];
					if (!a.isTrigger && !b.isTrigger || owner[i] == owner[j] || Apart(box, i, j)) continue;
					Vector2 n;
					float pen;
					Touch(a, b, out n, out pen);
					if (pen <= 0) continue;
					over.Add((a, b));
					string m = Has(inside, a, b) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					events.Add(() => { Send(a, m, b); Send(b, m, a); });
				}
			foreach (var p in inside)
				if (!Has(over, p.Item1, p.Item2)) events.Add(() => { Send(p.Item1, "OnTriggerExit2D", p.Item2); Send(p.Item2, "OnTriggerExit2D", p.Item1); });
			inside = over;
			touching = now;
			foreach (Action e in events) e();
			return true;
		}

		// The trigger pairs of a destroyed object's colliders end while it still stands, as Unity sends their exits.
		internal static void Exit(GameObject g)
		{
			Collider2D[] gone = g.GetComponentsInChildren<Collider2D>(true);
			foreach (var p in inside.Where(p => gone.Contains(p.Item1) || gone.Contains(p.Item2)).ToList()) {
				inside.Remove(p);
				Send(p.Item1, "OnTriggerExit2D", p.Item2);
				Send(p.Item2, "OnTriggerExit2D", p.Item1);
			}
		}

		// Sweeps a circle of radius r (0: a ray) from o along dir; a zero dir tests the point only.
		static RaycastHit2D[] Cast(Vector2 o, float r, Vector2 dir, float distance, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			bool still = dir.sqrMagnitude < 1e-10f;
			dir = dir.normalized;
			// Casts stop at 10000 units even with the default Mathf.Infinity distance, whereas
			// Unity casts without such a cap.
			float max = Mathf.Min(distance, 1e4f);
			foreach (Collider2D c in Colliders()) {
				if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
				float t = 0, s = c.Distance(o) - r;
				for (int i = 0; s > 1e-4f && !still && t <= max && i < 200; i++) {
					if (Vector2.Dot(c.Normal(o + dir * t), dir) >= 0) break;
					t += s;
					s = c.Distance(o + dir * t) - r;
				}
				if (s > 1e-4f || t > max) continue;
				Vector2 p = o + dir * t, n = t == 0 ? -dir : c.Normal(p);
				hits.Add(new RaycastHit2D { collider = c, distance = t, normal = n, point = t == 0 ? o : p - n * c.Distance(p) });
			}
			return hits.OrderBy(h => h.distance).ThenBy(h => h.transform.position.z).ToArray();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, 0, direction, distance, layerMask);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
		}

		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, radius, direction, distance, layerMask);
		}

		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return CircleCastAll(origin, radius, direction, distance, layerMask).FirstOrDefault();
		}
	}
}
