// Stand-in for Unity's physics (UnityEngine), not a physics solver: rigidbodies move by their velocity and stop at
// box colliders, which also answer ray and sphere casts. Only the members that the game, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;

		// An impulse on a mass of 1: the velocity changes by the force.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += force;
		}
	}

	public enum ForceMode { Impulse }

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeAll = 126
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Vector3 min => center - size / 2;
		public Vector3 max => center + size / 2;
	}

	// The one kind of collider here is a box, aligned with the world's axes.
	public class Collider : Component
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;

		/// <summary>
		/// The size is used as set, with neither the transform's scale nor its rotation, unlike
		/// Unity, whose bounds enclose the scaled and rotated box.
		/// </summary>
		public Bounds bounds => new Bounds { center = transform.position + transform.rotation * center, size = size };
	}

	public class BoxCollider : Collider {}

	public class Collision
	{
		public Collider collider;
	}

	public static class LayerMask
	{
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Player", "Terrain", "Weapon" };
		public static int NameToLayer(string name) => Array.IndexOf(layers, name);
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray, out _, maxDistance, layerMask);
		/// <summary>
		/// With no mask given, every layer can be hit, unlike Unity, whose default mask leaves out
		/// the Ignore Raycast layer.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = -1) => SphereCast(ray, 0, out hit, maxDistance, layerMask);

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask = -1)
		{
			hit = Cast(ray, radius, maxDistance, layerMask).FirstOrDefault();
			return hit.collider != null;
		}

		// The hits, nearest first; a collider that holds the ray's origin is not hit.
		static IEnumerable<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				Bounds b = c.bounds;
				if ((layerMask & 1 << c.gameObject.layer) == 0 || Inside(ray.origin, b.min, b.max))
					continue;
				var r = new Vector3(radius, radius, radius);
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float o = Axis(ray.origin, i), d = Axis(ray.direction, i), lo = Axis(b.min - r, i), hi = Axis(b.max + r, i);
					if (Math.Abs(d) < 1e-9f)
					{
						if (o < lo || o > hi)
							far = -1;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far)
					hits.Add(new RaycastHit { collider = c, distance = near, point = ray.GetPoint(near) });
			}
			return hits.OrderBy(h => h.distance);
		}

		static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
		static bool Inside(Vector3 p, Vector3 min, Vector3 max) => p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

		// One fixed step: gravity, motion, push-out from solid colliders, OnCollisionEnter and OnTriggerEnter on first touch.
		internal static void Step(float dt)
		{
			Collider[] colliders = Object.FindObjectsOfType<Collider>();
			var touching = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				// Only a body with all three position axes frozen is held still; freezing one or
				// two axes has no effect here, unlike Unity, which fixes each frozen axis.
				if ((rb.constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition)
					continue;
				if (rb.useGravity)
					rb.velocity += gravity * dt;
				rb.transform.position += rb.velocity * dt;
				Collider mine = rb.GetComponent<Collider>();
				foreach (Collider other in colliders)
				{
					if (mine == null || other == mine)
						continue;
					Bounds a = mine.bounds, b = other.bounds;
					if (!Overlap(a, b))
						continue;
					if (!mine.isTrigger && !other.isTrigger)
						PushOut(rb, a, b);
					if (!contacts.Contains((mine, other)) && !touching.Contains((mine, other)))
					{
						string message = mine.isTrigger || other.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
						Tell(mine.gameObject, message, other);
						Tell(other.gameObject, message, mine);
					}
					touching.Add((mine, other));
					touching.Add((other, mine));
				}
			}
			contacts = touching;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++)
				if (Axis(a.max, i) <= Axis(b.min, i) || Axis(b.max, i) <= Axis(a.min, i))
					return false;
			return true;
		}

		// Out of the other box by the shortest way, and no further motion into it.
		static void PushOut(Rigidbody rb, Bounds a, Bounds b)
		{
			float[] depth = new float[3];
			int best = 0;
			for (int i = 0; i < 3; i++)
			{
				float down = Axis(a.max, i) - Axis(b.min, i), up = Axis(b.max, i) - Axis(a.min, i);
				depth[i] = down < up ? -down : up;
				if (Math.Abs(depth[i]) < Math.Abs(depth[best]))
					best = i;
			}
			var push = new Vector3(best == 0 ? depth[0] : 0, best == 1 ? depth[1] : 0, best == 2 ? depth[2] : 0);
			rb.transform.position += push;
			if (Vector3.Dot(rb.velocity, push) < 0)
				rb.velocity -= push.normalized * Vector3.Dot(rb.velocity, push.normalized);
		}

		static void Tell(GameObject g, string message, Collider other)
		{
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
				UnityPlayer.Send(m, message, message == "OnTriggerEnter" ? (object)other : new Collision { collider = other });
		}
	}
}
