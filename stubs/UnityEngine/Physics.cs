// Stand-in for the Unity engine's physics: rigidbodies fly under gravity, bounce on the ground at
// y = their sphere's radius and slow as they roll; every pair of overlapping colliders, at least one a
// trigger and not under the same root object, gets OnTriggerStay on each collider's own object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public Vector3 center;
		internal Vector3 WorldCenter { get { return transform.position + transform.rotation * center; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	/// <summary>A box lined up with the world axes.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	internal static class Physics
	{
		const float Gravity = 9.81f;
		const float Restitution = 0.5f;
		const float RollingDrag = 1.2f;

		internal static void Step(float dt, List<Rigidbody> bodies, List<Collider> colliders)
		{
			if (dt <= 0f) return;
			foreach (Rigidbody rb in bodies) {
				SphereCollider s = rb.GetComponent<SphereCollider>();
				float r = s == null ? 0f : s.radius;
				Vector3 v = rb.velocity;
				Vector3 p = rb.transform.position;
				if (p.y > r + 0.001f || v.y > 0f) v.y -= Gravity * dt;
				p += v * dt;
				if (p.y <= r) {
					p.y = r;
					v.y = v.y < -1f ? -v.y * Restitution : 0f;
					if (v.y == 0f) {
						float k = Mathf.Max(0f, 1f - RollingDrag * dt);
						v = new Vector3(v.x * k, 0f, v.z * k);
						if (v.magnitude < 0.2f) v = Vector3.zero;
					}
				}
				rb.velocity = v;
				rb.transform.position = p;
			}
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.transform.root == b.transform.root) continue;
					// The collider's enabled flag is never checked, so a disabled collider still
					// triggers here, unlike in Unity.
					if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || !Overlap(a, b)) continue;
					// Only OnTriggerStay is sent, whereas Unity also sends OnTriggerEnter and
					// OnTriggerExit as an overlap begins and ends.
					EngineHost.SendToObject(a.gameObject, "OnTriggerStay", b);
					if (b.gameObject.activeInHierarchy && a.gameObject.activeInHierarchy)
						EngineHost.SendToObject(b.gameObject, "OnTriggerStay", a);
				}
		}

		static bool Overlap(Collider a, Collider b)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null) return Vector3.Distance(a.WorldCenter, b.WorldCenter) <= sa.radius + sb.radius;
			if (sa != null) return SphereBox(sa, (BoxCollider)b);
			if (sb != null) return SphereBox(sb, (BoxCollider)a);
			BoxCollider ba = (BoxCollider)a, bb = (BoxCollider)b;
			Vector3 d = ba.WorldCenter - bb.WorldCenter;
			return Mathf.Abs(d.x) <= (ba.size.x + bb.size.x) / 2 && Mathf.Abs(d.y) <= (ba.size.y + bb.size.y) / 2
				&& Mathf.Abs(d.z) <= (ba.size.z + bb.size.z) / 2;
		}

		static bool SphereBox(SphereCollider s, BoxCollider b)
		{
			Vector3 c = s.WorldCenter, m = b.WorldCenter, h = b.size / 2;
			Vector3 nearest = new Vector3(Mathf.Clamp(c.x, m.x - h.x, m.x + h.x), Mathf.Clamp(c.y, m.y - h.y, m.y + h.y), Mathf.Clamp(c.z, m.z - h.z, m.z + h.z));
			return Vector3.Distance(c, nearest) <= s.radius;
		}
	}
}
