// Stand-in of the Unity engine: plain 2D physics (bodies moved by velocity with linear drag, circle and box
// colliders, triggers with enter/stay/exit, collision enter with a bounce off static colliders, raycasts), and
// the 3D physics the game names (nothing 3D collides here). Colliders a blank placeholder added on demand (a
// missing prefab's touch area) take no part.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float drag;
		public float mass = 1;
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		/// <summary>Share of the normal speed kept on a bounce (its material's; the larger of the two counts).</summary>
		public float bounciness;
		public Rigidbody2D attachedRigidbody
		{
			get { for (var t = transform; t != null; t = t.parent) if (t.gameObject.GetComponentNoAdd(typeof(Rigidbody2D)) is Rigidbody2D rb) return rb; return null; }
		}
		internal Vector2 Center => transform.TransformPoint(offset);
		internal float Angle => transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
		internal bool Live => !m_Dead && enabled && gameObject.activeInHierarchy;
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal Vector2 Half { get { var s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) * 0.5f; } }
	}

	public sealed class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Vector2 relativeVelocity { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public static implicit operator bool(RaycastHit2D h) => h.collider != null;
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> s_Triggers = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

		static List<Collider2D> Colliders() =>
			Engine.Objects.Where(g => !g.m_Dead && !g.m_Placeholder && g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<Collider2D>().Where(c => c.Live).ToList();

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			var bodies = Engine.Objects.Where(g => !g.m_Dead && g.activeInHierarchy).Select(g => g.GetComponentNoAdd(typeof(Rigidbody2D))).OfType<Rigidbody2D>().ToList();
			foreach (var b in bodies)
			{
				b.velocity *= 1f / (1f + dt * b.drag);
				b.position += b.velocity * dt;
			}
			var cols = Colliders();
			var triggers = new HashSet<(Collider2D, Collider2D)>();
			var touching = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], c = cols[j];
					Rigidbody2D ra = a.attachedRigidbody, rc = c.attachedRigidbody;
					if ((ra == null && rc == null) || ra == rc) continue;
					if (!Overlap(a, c, out var normal, out var depth)) continue;
					if (a.isTrigger || c.isTrigger) { triggers.Add((a, c)); continue; }
					touching.Add((a, c));
					Vector2 va = ra != null ? ra.velocity : Vector2.zero, vc = rc != null ? rc.velocity : Vector2.zero;
					Bounce(ra, rc, Math.Max(c.bounciness, a.bounciness), normal, depth);
					if (s_Touching.Contains((a, c))) continue;
					Send(a, c, "OnCollisionEnter2D", new Collision2D { collider = c, relativeVelocity = vc - va });
					Send(c, a, "OnCollisionEnter2D", new Collision2D { collider = a, relativeVelocity = va - vc });
				}
			foreach (var p in s_Touching.Where(p => !touching.Contains(p) && p.Item1.Live && p.Item2.Live))
			{
				Send(p.Item1, p.Item2, "OnCollisionExit2D", new Collision2D { collider = p.Item2 });
				Send(p.Item2, p.Item1, "OnCollisionExit2D", new Collision2D { collider = p.Item1 });
			}
			var oldTriggers = s_Triggers;
			s_Triggers = triggers;
			s_Touching = touching;
			foreach (var p in triggers)
			{
				string msg = oldTriggers.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				Send(p.Item1, p.Item2, msg, p.Item2);
				Send(p.Item2, p.Item1, msg, p.Item1);
			}
			foreach (var p in oldTriggers.Where(p => !triggers.Contains(p)))
			{
				Send(p.Item1, p.Item2, "OnTriggerExit2D", p.Item2);
				Send(p.Item2, p.Item1, "OnTriggerExit2D", p.Item1);
			}
		}

		/// <summary>To the collider's object and, when another, its body's object.</summary>
		static void Send(Collider2D self, Collider2D other, string msg, object arg)
		{
			if (self.m_Dead || self.gameObject.m_Dead) return;
			var targets = new List<GameObject> { self.gameObject };
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (var g in targets)
				foreach (var b in g.m_Components.OfType<MonoBehaviour>().ToArray())
					if (b.isActiveAndEnabled) Engine.Send(b, msg, arg);
		}

		/// <summary>normal points from a to c.</summary>
		static void Bounce(Rigidbody2D ra, Rigidbody2D rc, float e, Vector2 n, float depth)
		{
			bool da = ra != null, dc = rc != null;
			if (da && !dc) { ra.position -= n * depth; float vn = Vector2.Dot(ra.velocity, n); if (vn > 0) ra.velocity -= (1 + e) * vn * n; }
			else if (dc && !da) { rc.position += n * depth; float vn = Vector2.Dot(rc.velocity, n); if (vn < 0) rc.velocity -= (1 + e) * vn * n; }
			else if (da && dc)
			{
				ra.position -= n * depth * 0.5f; rc.position += n * depth * 0.5f;
				float rel = Vector2.Dot(ra.velocity - rc.velocity, n);
				if (rel <= 0) return;
				float j = (1 + e) * rel / (1 / ra.mass + 1 / rc.mass);
				ra.velocity -= j / ra.mass * n;
				rc.velocity += j / rc.mass * n;
			}
		}

		static Vector2 Rot(Vector2 v, float a) => new Vector2(v.x * Mathf.Cos(a) - v.y * Mathf.Sin(a), v.x * Mathf.Sin(a) + v.y * Mathf.Cos(a));

		/// <summary>Whether point p with radius r is inside the collider; normal points from p outwards into it.</summary>
		internal static bool Penetration(Collider2D col, Vector2 p, float r, out Vector2 normal, out float depth)
		{
			normal = Vector2.zero; depth = 0;
			if (col is CircleCollider2D cc)
			{
				var d = cc.Center - p;
				float m = d.magnitude, rr = cc.WorldRadius + r;
				if (m >= rr) return false;
				normal = m > 1e-6f ? d / m : new Vector2(0, 1);
				depth = rr - m;
				return true;
			}
			var box = (BoxCollider2D)col;
			var h = box.Half;
			var local = Rot(p - box.Center, -box.Angle);
			var clamped = new Vector2(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y));
			Vector2 n;
			if (clamped == local)
			{
				float dx = h.x - Math.Abs(local.x), dy = h.y - Math.Abs(local.y);
				if (dx < dy) { n = new Vector2(local.x < 0 ? 1 : -1, 0); depth = dx + r; }
				else { n = new Vector2(0, local.y < 0 ? 1 : -1); depth = dy + r; }
			}
			else
			{
				var d = clamped - local;
				if (d.magnitude >= r) return false;
				n = d.normalized;
				depth = r - d.magnitude;
			}
			normal = Rot(n, box.Angle);
			return true;
		}

		static bool Overlap(Collider2D a, Collider2D c, out Vector2 normal, out float depth)
		{
			if (a is CircleCollider2D ca) return Penetration(c, ca.Center, ca.WorldRadius, out normal, out depth);
			if (c is CircleCollider2D cc) { bool hit = Penetration(a, cc.Center, cc.WorldRadius, out normal, out depth); normal = -normal; return hit; }
			var ba = (BoxCollider2D)a; var bc = (BoxCollider2D)c;
			var d = bc.Center - ba.Center;
			float ox = ba.Half.x + bc.Half.x - Math.Abs(d.x), oy = ba.Half.y + bc.Half.y - Math.Abs(d.y);
			normal = ox < oy ? new Vector2(Math.Sign(d.x), 0) : new Vector2(0, Math.Sign(d.y));
			depth = Math.Min(ox, oy);
			return ox > 0 && oy > 0;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => RaycastAll(origin, direction, distance).FirstOrDefault();
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, Mathf.Infinity);

		/// <summary>Hits sorted by distance; a zero direction finds the colliders holding the origin.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
		{
			var hits = new List<RaycastHit2D>();
			var dir = direction.normalized;
			foreach (var col in Colliders())
			{
				if (Penetration(col, origin, 0, out _, out _)) { hits.Add(new RaycastHit2D { collider = col, point = origin, normal = -dir }); continue; }
				if (dir == Vector2.zero) continue;
				float t = Cast(col, origin, dir, out var n);
				if (t >= 0 && t <= distance)
					hits.Add(new RaycastHit2D { collider = col, point = origin + dir * t, normal = n, distance = t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static float Cast(Collider2D col, Vector2 o, Vector2 d, out Vector2 normal)
		{
			normal = Vector2.zero;
			if (col is CircleCollider2D cc)
			{
				var m = o - cc.Center;
				float r = cc.WorldRadius, b = Vector2.Dot(m, d), c = Vector2.Dot(m, m) - r * r, disc = b * b - c;
				if (disc < 0) return -1;
				float t = -b - Mathf.Sqrt(disc);
				if (t < 0) return -1;
				normal = (o + d * t - cc.Center).normalized;
				return t;
			}
			var box = (BoxCollider2D)col;
			var h = box.Half;
			var lo = Rot(o - box.Center, -box.Angle);
			var ld = Rot(d, -box.Angle);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector2 ln = Vector2.zero;
			for (int axis = 0; axis < 2; axis++)
			{
				float po = axis == 0 ? lo.x : lo.y, pd = axis == 0 ? ld.x : ld.y, e = axis == 0 ? h.x : h.y;
				if (Math.Abs(pd) < 1e-8f) { if (Math.Abs(po) > e) return -1; continue; }
				float t1 = (-e - po) / pd, t2 = (e - po) / pd;
				float s = -1;
				if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
				if (t1 > tmin) { tmin = t1; ln = axis == 0 ? new Vector2(s, 0) : new Vector2(0, s); }
				tmax = Math.Min(tmax, t2);
			}
			if (tmin > tmax || tmin < 0) return -1;
			normal = Rot(ln, box.Angle);
			return tmin;
		}
	}

	// ---- 3D physics: named by the ad SDK's 3D click handler; no 3D collider exists here.
	public class Collider : Component { }
	public struct RaycastHit { public Collider collider { get; internal set; } }
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default; return false; }
	}
}
