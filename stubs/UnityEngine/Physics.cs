// Stand-in for the engine's 2D physics: bodies with gravity and forces, box colliders, floors
// that push bodies out, trigger messages, OverlapCircle and layer masks; plus the 3D Collider
// that makes a UI item clickable.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public float gravityScale = 1;
		internal Vector2 force;

		/// <summary>Applied at the next physics step: velocity += force / mass × 0.02.</summary>
		public void AddForce(Vector2 f) => force += f;
	}

	public class Collider2D : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		internal bool Live => enabled && gameObject.activeInHierarchy;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		public override Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				var c = transform.position + Vector3.Scale(s, offset);
				return new Bounds(c, new Vector3(System.Math.Abs(s.x) * size.x, System.Math.Abs(s.y) * size.y, 0));
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		public static int NameToLayer(string name) => Engine.layers.TryGetValue(name, out var l) ? l : -1;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<(int, int)> touching = new HashSet<(int, int)>();

		static Collider2D[] Colliders() => Engine.objects.Where(o => o.activeInHierarchy)
			.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToArray();

		/// <summary>The first enabled collider on a masked layer that the circle meets, else null.</summary>
		public static Collider2D OverlapCircle(Vector2 p, float radius, int layerMask)
		{
			foreach (var c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float dx = System.Math.Max(b.min.x - p.x, System.Math.Max(0, p.x - b.max.x));
				float dy = System.Math.Max(b.min.y - p.y, System.Math.Max(0, p.y - b.max.y));
				if (dx * dx + dy * dy <= radius * radius) return c;
			}
			return null;
		}

		static bool Overlap(Bounds a, Bounds b) =>
			a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

		internal static void Step()
		{
			var all = Colliders();
			var bodied = all.Where(c => c.rigidbody2D != null).ToHashSet();
			var floors = all.Where(c => !c.isTrigger && !bodied.Contains(c)).ToArray();
			foreach (var body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToArray())
			{
				body.velocity += body.force / body.mass * Time.fixedDeltaTime + gravity * body.gravityScale * Time.fixedDeltaTime;
				body.force = new Vector2();
				body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
				foreach (var solid in body.gameObject.components.OfType<Collider2D>().Where(c => c.enabled && !c.isTrigger).ToArray())
					foreach (var floor in floors) PushOut(body, solid, floor);
			}
			// Trigger messages for new overlaps of a trigger with a collider that has a body, once
			// per pair of objects however many of their colliders meet.
			var now = new HashSet<(int, int)>();
			var enter = new List<(Collider2D, Collider2D)>();
			foreach (var a in bodied)
				foreach (var b in all)
				{
					int i = a.gameObject.id, j = b.gameObject.id;
					if (i == j || (bodied.Contains(b) && j < i) || !(a.isTrigger || b.isTrigger)) continue;
					if (!Overlap(a.bounds, b.bounds)) continue;
					var key = (System.Math.Min(i, j), System.Math.Max(i, j));
					if (now.Add(key) && !touching.Contains(key)) enter.Add(b.isTrigger ? (b, a) : (a, b));
				}
			touching = now;
			foreach (var (t, o) in enter)
			{
				if (t.Live && o.Live) Engine.SendAll(t.gameObject, "OnTriggerEnter2D", o);
				if (t.Live && o.Live) Engine.SendAll(o.gameObject, "OnTriggerEnter2D", t);
			}
		}

		/// <summary>Moves the body out of a floor along the shorter axis and zeroes that speed.</summary>
		static void PushOut(Rigidbody2D body, Collider2D solid, Collider2D floor)
		{
			Bounds a = solid.bounds, b = floor.bounds;
			if (!Overlap(a, b)) return;
			float up = b.max.y - a.min.y, down = a.max.y - b.min.y, right = b.max.x - a.min.x, left = a.max.x - b.min.x;
			float dy = a.center.y >= b.center.y ? up : -down, dx = a.center.x >= b.center.x ? right : -left;
			if (System.Math.Abs(dy) <= System.Math.Abs(dx))
			{
				body.transform.position += new Vector3(0, dy);
				body.velocity.y = 0;
			}
			else
			{
				body.transform.position += new Vector3(dx, 0);
				body.velocity.x = 0;
			}
		}
	}
}
