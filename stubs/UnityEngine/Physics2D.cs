// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, Collider2D, BoxCollider2D, Collision2D...) (engine absent here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	[Flags]
	public enum RigidbodyConstraints2D
	{
		FreezePositionX = 1,
		FreezePositionY = 2,
		/// <summary>
		/// No rotation is simulated in this stub, so FreezeRotation changes nothing; Unity applies
		/// angular velocity unless this flag is set.
		/// </summary>
		FreezeRotation = 4,
		FreezeAll = 7
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public bool isKinematic { get; set; }
		public RigidbodyConstraints2D constraints { get; set; }
		public float gravityScale { get; set; } = 1f;
		/// <summary>
		/// Unity exposes mass as a public setting; here it is internal and nothing shown sets it,
		/// so every body keeps a mass of 1.
		/// </summary>
		internal float mass { get; set; } = 1f;

		// Force: a velocity change of force * fixedDeltaTime / mass; Impulse: force / mass.
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (!isKinematic)
			{
				velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		// The body on this object or the nearest parent that has one.
		internal Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_Parent)
				{
					Rigidbody2D body = t.m_GameObject.GetComponent<Rigidbody2D>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		// World box; a collider with a shaped top gives its highest point over [fromX, toX] as max.y.
		internal virtual bool GetBox(float fromX, float toX, out Vector2 min, out Vector2 max)
		{
			min = max = new Vector2(0f, 0f);
			return false;
		}

		internal virtual bool ShapedTop
		{
			get { return false; }
		}

		// World outline (a polygon) for ray casts.
		internal virtual void Outline(List<Vector2> points)
		{
			Vector2 min, max;
			if (GetBox(float.NegativeInfinity, float.PositiveInfinity, out min, out max))
			{
				points.Add(min);
				points.Add(new Vector2(max.x, min.y));
				points.Add(max);
				points.Add(new Vector2(min.x, max.y));
			}
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		// Centred on the transformed offset, sized by the lossy scale (rotation ignored).
		internal override bool GetBox(float fromX, float toX, out Vector2 min, out Vector2 max)
		{
			Vector3 c = transform.TransformPoint(offset);
			Vector3 s = transform.lossyScale;
			Vector2 half = new Vector2(Math.Abs(size.x * s.x) * 0.5f, Math.Abs(size.y * s.y) * 0.5f);
			min = new Vector2(c.x - half.x, c.y - half.y);
			max = new Vector2(c.x + half.x, c.y + half.y);
			return true;
		}
	}

	public struct ContactPoint2D
	{
		/// <summary>
		/// Unlike Unity's ContactPoint2D, this one carries only a normal, with no point, separation
		/// or collider fields.
		/// </summary>
		public ContactPoint2D(Vector2 normal)
		{
			this.normal = normal;
		}

		public Vector2 normal { get; private set; }
	}

	// collider is the other one; a host may build one to send a collision message itself.
	public class Collision2D
	{
		public Collision2D(Collider2D collider, ContactPoint2D[] contacts)
		{
			this.collider = collider;
			this.contacts = contacts;
		}

		public Collider2D collider { get; private set; }
		public ContactPoint2D[] contacts { get; private set; }

		Rigidbody2D rigidbody
		{
			get { return collider.attachedRigidbody; }
		}

		public GameObject gameObject
		{
			get { Rigidbody2D body = rigidbody; return body != null ? body.gameObject : collider.gameObject; }
		}
	}

	public struct RaycastHit2D
	{
		/// <summary>
		/// Unlike Unity's RaycastHit2D, this one has no implicit bool conversion and no distance or
		/// fraction; a miss leaves collider null.
		/// </summary>
		internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal)
		{
			this.collider = collider;
			this.point = point;
			this.normal = normal;
		}

		public Collider2D collider { get; private set; }
		public Vector2 point { get; private set; }
		public Vector2 normal { get; private set; }
	}

	public static class Physics2D
	{
		internal const int DefaultRaycastLayers = -5;
		const float Touch = 0.01f;
		const float LandTolerance = 0.05f;

		/// <summary>
		/// Unity lets any code read and set Physics2D.gravity; here only this assembly can read or
		/// set it.
		/// </summary>
		internal static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		static List<Vector2> s_Outline = new List<Vector2>();
		static Dictionary<(int, int, bool), Contact> s_Contacts = new Dictionary<(int, int, bool), Contact>();

		sealed class Contact
		{
			internal Collider2D m_A;
			internal Collider2D m_B;
			internal Vector2 m_Normal;
		}

		static bool IsLive(Collider2D c, int layerMask)
		{
			return !c.m_Destroyed && c.m_Enabled && (layerMask & (1 << c.m_GameObject.layer)) != 0 && c.m_GameObject.activeInHierarchy;
		}

		static float Cross(Vector2 a, Vector2 b)
		{
			return a.x * b.y - a.y * b.x;
		}

		// The nearest collider along the ray (direction need not be normalised); a ray starting inside one hits it at once.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D best = new RaycastHit2D();
			Vector2 dir = direction.normalized;
			if (dir.x == 0f && dir.y == 0f)
			{
				return best;
			}
			float bestT = distance;
			foreach (Collider2D c in EngineHost.s_Colliders)
			{
				if (!IsLive(c, layerMask))
				{
					continue;
				}
				s_Outline.Clear();
				c.Outline(s_Outline);
				int n = s_Outline.Count;
				bool inside = false;
				for (int i = 0, j = n - 1; i < n; j = i++)
				{
					Vector2 p = s_Outline[i], q = s_Outline[j];
					if ((p.y > origin.y) != (q.y > origin.y) && origin.x < (q.x - p.x) * (origin.y - p.y) / (q.y - p.y) + p.x)
					{
						inside = !inside;
					}
				}
				if (inside && n > 2)
				{
					return new RaycastHit2D(c, origin, -dir);
				}
				for (int i = 0; i < n; i++)
				{
					Vector2 a = s_Outline[i], s = s_Outline[(i + 1) % n] - a;
					float denom = Cross(dir, s);
					if (Math.Abs(denom) < 1e-9f)
					{
						continue;
					}
					float t = Cross(a - origin, s) / denom;
					float u = Cross(a - origin, dir) / denom;
					if (t >= 0f && t <= bestT && u >= 0f && u <= 1f)
					{
						Vector2 normal = new Vector2(s.y, -s.x).normalized;
						if (Vector2.Dot(normal, dir) > 0f)
						{
							normal = -normal;
						}
						bestT = t;
						best = new RaycastHit2D(c, origin + dir * t, normal);
					}
				}
			}
			return best;
		}

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
		{
			Vector2 lo = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
			Vector2 hi = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
			foreach (Collider2D c in EngineHost.s_Colliders)
			{
				Vector2 min, max;
				if (IsLive(c, layerMask) && c.GetBox(lo.x, hi.x, out min, out max)
					&& min.x < hi.x && max.x > lo.x && min.y < hi.y && max.y > lo.y)
				{
					return c;
				}
			}
			return null;
		}

		internal static void Reset()
		{
			gravity = new Vector2(0f, -9.81f);
			s_Contacts.Clear();
		}

		// Live colliders of a step with their boxes, sorted by left edge so a query scans only those near in x.
		sealed class Step
		{
			internal List<Collider2D> m_Live = new List<Collider2D>();
			internal List<Rigidbody2D> m_Owners = new List<Rigidbody2D>();
			internal Vector2[] m_Mins, m_Maxs;
			internal bool[] m_Shaped;
			internal int[] m_Order;
			internal float[] m_Keys;
			internal float m_MaxWidth;

			internal void Boxes()
			{
				int n = m_Live.Count;
				m_Order = new int[n];
				m_Keys = new float[n];
				m_MaxWidth = 0f;
				for (int i = 0; i < n; i++)
				{
					m_Shaped[i] = m_Live[i].GetBox(float.NegativeInfinity, float.PositiveInfinity, out m_Mins[i], out m_Maxs[i]);
					m_Order[i] = i;
					m_Keys[i] = m_Shaped[i] ? m_Mins[i].x : float.PositiveInfinity;
					if (m_Shaped[i])
					{
						m_MaxWidth = Math.Max(m_MaxWidth, m_Maxs[i].x - m_Mins[i].x);
					}
				}
				Array.Sort(m_Keys, m_Order);
			}

			// The first sorted index whose collider may reach x = lo (scan on while m_Keys[k] <= the range end).
			internal int First(float lo)
			{
				int k = Array.BinarySearch(m_Keys, lo - m_MaxWidth - 2f * Touch);
				return k < 0 ? ~k : k;
			}
		}

		// One fixed step: move the bodies, land them on solids below, then send trigger and collision messages.
		internal static void Simulate(float dt)
		{
			Step st = new Step();
			foreach (Collider2D c in EngineHost.s_Colliders)
			{
				if (IsLive(c, -1))
				{
					st.m_Live.Add(c);
					st.m_Owners.Add(c.attachedRigidbody);
				}
			}
			int n = st.m_Live.Count;
			st.m_Mins = new Vector2[n];
			st.m_Maxs = new Vector2[n];
			st.m_Shaped = new bool[n];
			st.Boxes();
			foreach (Rigidbody2D body in EngineHost.s_Bodies)
			{
				if (!body.m_Destroyed && !body.isKinematic && body.m_GameObject.activeInHierarchy)
				{
					Move(body, dt, st);
				}
			}
			st.Boxes();
			Dictionary<(int, int, bool), Contact> now = new Dictionary<(int, int, bool), Contact>();
			List<KeyValuePair<string, Contact>> messages = new List<KeyValuePair<string, Contact>>();
			for (int i = 0; i < n; i++)
			{
				Rigidbody2D bi = st.m_Owners[i];
				if ((object)bi == null || !st.m_Shaped[i])
				{
					continue;
				}
				for (int k = st.First(st.m_Mins[i].x); k < n && st.m_Keys[k] <= st.m_Maxs[i].x + Touch; k++)
				{
					int j = st.m_Order[k];
					Rigidbody2D bj = st.m_Owners[j];
					if (j == i || ((object)bj != null && j < i) || (object)bj == (object)bi)
					{
						continue;
					}
					Collider2D a = st.m_Live[i], b = st.m_Live[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && bi.isKinematic && ((object)bj == null || bj.isKinematic))
					{
						continue;
					}
					Vector2 amin = st.m_Mins[i], amax = st.m_Maxs[i], bmin = st.m_Mins[j], bmax = st.m_Maxs[j];
					if (a.ShapedTop)
					{
						a.GetBox(bmin.x, bmax.x, out amin, out amax);
					}
					if (b.ShapedTop)
					{
						b.GetBox(amin.x, amax.x, out bmin, out bmax);
					}
					float ox = Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x);
					float oy = Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y);
					bool touching = trigger ? ox > 0f && oy > 0f : ox > -Touch && oy > -Touch && (ox > 0f || oy > 0f);
					if (!touching)
					{
						continue;
					}
					Contact ct = new Contact();
					ct.m_A = a;
					ct.m_B = b;
					float ay = (amin.y + amax.y) - (bmin.y + bmax.y), ax = (amin.x + amax.x) - (bmin.x + bmax.x);
					ct.m_Normal = oy <= ox ? new Vector2(0f, ay >= 0f ? 1f : -1f) : new Vector2(ax >= 0f ? 1f : -1f, 0f);
					(int, int, bool) key = Key(a, b, trigger);
					now[key] = ct;
					bool known = s_Contacts.ContainsKey(key);
					// Trigger pairs get only Enter and Exit messages here: OnTriggerStay2D is
					// never sent, whereas Unity sends it on every step while the two still
					// overlap.
					if (!trigger || !known)
					{
						messages.Add(new KeyValuePair<string, Contact>(trigger ? "OnTriggerEnter2D" : known ? "OnCollisionStay2D" : "OnCollisionEnter2D", ct));
					}
				}
			}
			foreach (KeyValuePair<(int, int, bool), Contact> old in s_Contacts)
			{
				if (!now.ContainsKey(old.Key))
				{
					messages.Add(new KeyValuePair<string, Contact>(old.Key.Item3 ? "OnTriggerExit2D" : "OnCollisionExit2D", old.Value));
				}
			}
			s_Contacts = now;
			foreach (KeyValuePair<string, Contact> m in messages)
			{
				Deliver(m.Key, m.Value);
			}
		}

		static (int, int, bool) Key(Collider2D a, Collider2D b, bool trigger)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return (Math.Min(x, y), Math.Max(x, y), trigger);
		}

		// Both colliders' objects get the message, and the objects of their bodies when those differ.
		static void Deliver(string message, Contact ct)
		{
			bool trigger = message.StartsWith("OnTrigger");
			for (int side = 0; side < 2; side++)
			{
				Collider2D self = side == 0 ? ct.m_A : ct.m_B, other = side == 0 ? ct.m_B : ct.m_A;
				object arg = other;
				if (!trigger)
				{
					Vector2 normal = side == 0 ? ct.m_Normal : -ct.m_Normal;
					arg = new Collision2D(other, new ContactPoint2D[] { new ContactPoint2D(normal) });
				}
				GameObject go = self.m_GameObject;
				Rigidbody2D body = self.attachedRigidbody;
				SendTo(go, message, arg);
				if (body != null && body.m_GameObject != go)
				{
					SendTo(body.m_GameObject, message, arg);
				}
			}
		}

		static void SendTo(GameObject go, string message, object arg)
		{
			if (!go.m_Destroyed && go.activeInHierarchy)
			{
				EngineHost.Send(go, message, arg);
			}
		}

		// Gravity and velocity move the body (frozen axes kept); moving down onto a solid it was above, it stops on top.
		static void Move(Rigidbody2D body, float dt, Step st)
		{
			Vector2 v = body.velocity + gravity * (body.gravityScale * dt);
			if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
			{
				v.x = 0f;
			}
			if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
			{
				v.y = 0f;
			}
			Vector2 delta = v * dt;
			float lift = float.NegativeInfinity;
			for (int i = 0; i < st.m_Live.Count && v.y < 0f; i++)
			{
				if ((object)st.m_Owners[i] != (object)body || st.m_Live[i].isTrigger || !st.m_Shaped[i])
				{
					continue;
				}
				Vector2 min = st.m_Mins[i], max = st.m_Maxs[i], nmin = min + delta, nmax = max + delta;
				for (int k = st.First(Math.Min(min.x, nmin.x)); k < st.m_Live.Count && st.m_Keys[k] <= Math.Max(max.x, nmax.x); k++)
				{
					int j = st.m_Order[k];
					Collider2D other = st.m_Live[j];
					if ((object)st.m_Owners[j] == (object)body || other.isTrigger)
					{
						continue;
					}
					Vector2 omin = st.m_Mins[j], omax = st.m_Maxs[j], pmax = st.m_Maxs[j];
					if (other.ShapedTop)
					{
						other.GetBox(min.x, max.x, out omin, out pmax);
						other.GetBox(nmin.x, nmax.x, out omin, out omax);
					}
					if (nmin.x < omax.x && nmax.x > omin.x && nmin.y < omax.y && nmax.y > omin.y && min.y >= pmax.y - LandTolerance)
					{
						lift = Math.Max(lift, omax.y - nmin.y);
					}
				}
			}
			if (lift > float.NegativeInfinity)
			{
				delta.y += lift;
				v.y = 0f;
			}
			body.velocity = v;
			if (delta.x != 0f || delta.y != 0f)
			{
				Transform t = body.transform;
				t.position = t.position + new Vector3(delta.x, delta.y, 0f);
			}
		}
	}
}
