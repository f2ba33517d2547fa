// Stand-in for the engine's physics (colliders, rigidbodies, wheels, character controller, queries and
// trigger events), not the engine: no solver; shapes are tested exactly, bodies move by their velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct WheelHit
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;
	}

	public class ControllerColliderHit
	{
		public CharacterController controller;
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public Vector3 moveDirection;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		internal bool Active { get { return enabled && !m_Destroyed && gameObject.activeInHierarchy; } }
		internal virtual bool HasShape { get { return true; } }
		/// <summary>Nearest point of the solid shape; a point inside is its own nearest point.</summary>
		internal Vector3 ClosestPoint(Vector3 p) { return Shape()(p); }
		/// <summary>The nearest-point function with the transform read once.</summary>
		internal virtual Func<Vector3, Vector3> Shape() { Vector3 c = ShapeCenter; return p => c; }
		internal virtual Vector3 ShapeCenter { get { return transform.position; } }
		internal virtual float ShapeRadius { get { return 0; } }
		public virtual Bounds bounds { get { return new Bounds(ShapeCenter, Vector3.one * ShapeRadius * 2); } }
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			return Physics.Cast(this, ray.origin, ray.direction, 0, maxDistance, false, out hit);
		}
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	/// <summary>An oriented box: the shape of box colliders, and of mesh colliders by their mesh bounds.</summary>
	public abstract class BoxShapeCollider : Collider
	{
		internal abstract Vector3 LocalCenter { get; }
		internal abstract Vector3 LocalSize { get; }
		Vector3 Half { get { return Vector3.Scale(Abs(transform.lossyScale), LocalSize) * 0.5f; } }
		internal override Vector3 ShapeCenter { get { return transform.TransformPoint(LocalCenter); } }
		internal override float ShapeRadius { get { return Half.magnitude; } }
		internal override Func<Vector3, Vector3> Shape()
		{
			Quaternion r = transform.rotation;
			Vector3 c = ShapeCenter, h = Half;
			Vector3[] axes = { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
			return p =>
			{
				Vector3 d = p - c, result = p;
				for (int i = 0; i < 3; i++)
				{
					float t = Vector3.Dot(d, axes[i]);
					result += axes[i] * (Mathf.Clamp(t, -h[i], h[i]) - t);
				}
				return result;
			};
		}
		public override Bounds bounds
		{
			get
			{
				Quaternion r = transform.rotation;
				Vector3 h = Half;
				Vector3 e = Abs(r * new Vector3(h.x, 0, 0)) + Abs(r * new Vector3(0, h.y, 0)) + Abs(r * new Vector3(0, 0, h.z));
				return new Bounds(ShapeCenter, e * 2);
			}
		}
	}

	public class BoxCollider : BoxShapeCollider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	/// <summary>
	/// Queries treat the mesh as the oriented box of its mesh bounds, so a concave or sloped mesh
	/// is hit on its box faces, where Unity tests the mesh's triangles.
	/// </summary>
	public class MeshCollider : BoxShapeCollider
	{
		public Mesh sharedMesh;
		internal override Vector3 LocalCenter { get { return sharedMesh != null ? sharedMesh.bounds.center : Vector3.zero; } }
		internal override Vector3 LocalSize { get { return sharedMesh != null ? sharedMesh.bounds.size : Vector3.zero; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 ShapeCenter { get { return transform.TransformPoint(center); } }
		internal override float ShapeRadius
		{
			get { Vector3 s = Abs(transform.lossyScale); return radius * Math.Max(s.x, Math.Max(s.y, s.z)); }
		}
		internal override Func<Vector3, Vector3> Shape()
		{
			Vector3 c = ShapeCenter;
			float r = ShapeRadius;
			return p => (p - c).magnitude <= r ? p : c + (p - c).normalized * r;
		}
	}

	/// <summary>An upright capsule that moves only when told to.</summary>
	public class CharacterController : Collider
	{
		public float height = 2f;
		public float radius = 0.5f;
		public Vector3 center;
		public float skinWidth = 0.08f;
		public CollisionFlags collisionFlags { get; private set; }
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
		float WorldRadius { get { Vector3 s = Abs(transform.lossyScale); return radius * Math.Max(s.x, s.z); } }
		float HalfSegment { get { return Math.Max(0, height * Math.Abs(transform.lossyScale.y) * 0.5f - WorldRadius); } }
		internal override Vector3 ShapeCenter { get { return transform.TransformPoint(center); } }
		internal override float ShapeRadius { get { return HalfSegment + WorldRadius; } }
		internal override Func<Vector3, Vector3> Shape()
		{
			Vector3 up = transform.up, c = ShapeCenter;
			float half = HalfSegment, r = WorldRadius;
			return p =>
			{
				Vector3 q = c + up * Mathf.Clamp(Vector3.Dot(p - c, up), -half, half);
				return (p - q).magnitude <= r ? p : q + (p - q).normalized * r;
			};
		}

		/// <summary>
		/// Moves by the vector; a downward part stops on the first collider below (layers the player
		/// ignores are passed through), which gives CollisionFlags.Below and OnControllerColliderHit.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			// Sideways motion is applied with no collision test and an upward part is never
			// stopped, so Sides and Above are never reported; Unity's controller is stopped by
			// colliders and slides along them in every direction.
			transform.position += new Vector3(motion.x, 0, motion.z);
			if (motion.y < 0)
			{
				Vector3 foot = ShapeCenter - transform.up * HalfSegment;
				float length = -motion.y;
				RaycastHit best = new RaycastHit();
				best.distance = float.MaxValue;
				foreach (Collider c in Physics.Candidates(Physics.AllLayers))
				{
					if (c == this || c.isTrigger || Physics.GetIgnoreLayerCollision(gameObject.layer, c.gameObject.layer)) continue;
					RaycastHit h;
					if (Physics.Cast(c, foot, Vector3.down, WorldRadius, length + skinWidth, true, out h) && h.distance < best.distance) best = h;
				}
				if (best.collider != null)
				{
					transform.position += Vector3.down * Math.Max(0, best.distance - skinWidth);
					flags = CollisionFlags.Below;
					ControllerColliderHit hit = new ControllerColliderHit { controller = this, collider = best.collider, point = best.point, normal = best.normal, moveDirection = motion.normalized };
					Scene.SendToGameObject(gameObject, "OnControllerColliderHit", hit);
				}
				else transform.position += new Vector3(0, motion.y, 0);
			}
			else transform.position += new Vector3(0, motion.y, 0);
			collisionFlags = flags;
			return flags;
		}
	}

	/// <summary>Not hit by queries; pushes and turns its rigidbody in the physics step.</summary>
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		internal override bool HasShape { get { return false; } }
		internal override Vector3 ShapeCenter { get { return transform.TransformPoint(center); } }
		internal override float ShapeRadius { get { return radius; } }
		public bool isGrounded { get { WheelHit h; return GetGroundHit(out h); } }
		public float rpm
		{
			get
			{
				Rigidbody rb = attachedRigidbody;
				if (rb == null || radius <= 0) return 0;
				// The speed comes from the body's forward velocity, as for a wheel rolling without
				// slip, where Unity reports the wheel's own simulated spin; for example 2π m/s
				// with radius 1 gives 60 rpm.
				return Vector3.Dot(rb.velocity, rb.transform.forward) / (2f * Mathf.PI * radius) * 60f;
			}
		}
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			if (!Active) return false;
			Rigidbody own = attachedRigidbody;
			Ray ray = new Ray(ShapeCenter, -transform.up);
			RaycastHit best = new RaycastHit();
			best.distance = float.MaxValue;
			foreach (Collider c in Physics.Candidates(Physics.DefaultRaycastLayers))
			{
				if (c.isTrigger || (own != null && c.attachedRigidbody == own)) continue;
				RaycastHit h;
				if (c.Raycast(ray, out h, radius + suspensionDistance) && h.distance < best.distance) best = h;
			}
			if (best.collider == null) return false;
			hit.point = best.point;
			hit.normal = best.normal;
			hit.collider = best.collider;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public bool useGravity = true;
		public Vector3 centerOfMass;
		/// <summary>
		/// centerOfMass starts at zero, the transform's origin, and is not worked out from the
		/// colliders as Unity does when it has not been set.
		/// </summary>
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
		/// <summary>
		/// The velocity changes at once by force over mass times fixedDeltaTime; Unity gathers
		/// forces and applies them in the next physics step.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
		/// <summary>
		/// The position is ignored, so a force off the centre of mass gives no torque, unlike
		/// Unity.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }

		/// <summary>
		/// Only velocity, angular velocity and the grounded wheels move the body here: gravity is
		/// not applied even with useGravity set, and bodies pass through colliders, unlike Unity.
		/// </summary>
		internal void Step(float dt)
		{
			Vector3 forward = transform.forward;
			List<WheelCollider> grounded = GetComponentsInChildren<WheelCollider>().Where(w => w.Active && w.isGrounded).ToList();
			if (grounded.Count > 0)
			{
				float push = 0, brake = 0;
				foreach (WheelCollider w in grounded)
				{
					push += w.motorTorque / w.radius;
					brake += Math.Abs(w.brakeTorque) / w.radius;
				}
				// Motor torque over wheel radius becomes forward force with no tyre friction,
				// slip, suspension or drag, where Unity runs its wheel friction model.
				velocity += forward * (push / mass * dt);
				float vf = Vector3.Dot(velocity, forward);
				float slowed = Math.Max(0, Math.Abs(vf) - brake / mass * dt) * Math.Sign(vf);
				// The tyres hold the body to its heading: no sliding sideways.
				velocity = forward * slowed + transform.up * Vector3.Dot(velocity, transform.up);
				float yawRate = 0;
				int steering = 0;
				foreach (WheelCollider w in grounded.Where(w => w.steerAngle != 0))
				{
					float z = transform.InverseTransformPoint(w.ShapeCenter).z;
					float wheelbase = GetComponentsInChildren<WheelCollider>().Max(o => z - transform.InverseTransformPoint(o.ShapeCenter).z);
					if (wheelbase <= 0) continue;
					yawRate += slowed * Mathf.Tan(w.steerAngle * Mathf.Deg2Rad) / wheelbase;
					steering++;
				}
				if (steering > 0)
				{
					Quaternion turn = Quaternion.AngleAxis(yawRate / steering * dt * Mathf.Rad2Deg, transform.up);
					transform.rotation = turn * transform.rotation;
					velocity = turn * velocity;
				}
			}
			transform.position += velocity * dt;
			if (angularVelocity.sqrMagnitude > 0)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		static bool[,] s_Ignore = new bool[32, 32];
		static HashSet<Tuple<Collider, Collider>> s_Touching = new HashSet<Tuple<Collider, Collider>>();

		internal static void Reset() { s_Ignore = new bool[32, 32]; s_Touching.Clear(); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { s_Ignore[layer1, layer2] = s_Ignore[layer2, layer1] = ignore; }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_Ignore[layer1, layer2]; }

		internal static IEnumerable<Collider> Candidates(int layerMask)
		{
			return Scene.FindAll(typeof(Collider)).Cast<Collider>().Where(c => c.Active && c.HasShape && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
		}

		/// <summary>
		/// Sweeps a sphere of radius r (a ray when r is 0) against one collider. The distance to a convex
		/// shape is convex along the sweep, so its minimum is found by golden-section search and the
		/// first contact by bisection.
		/// </summary>
		internal static bool Cast(Collider c, Vector3 origin, Vector3 direction, float r, float maxDistance, bool startInside, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (!c.Active || !c.HasShape) return false;
			Vector3 d = direction.normalized;
			Vector3 oc = origin - c.ShapeCenter;
			float reach = c.ShapeRadius + r + 1e-4f;
			float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - reach * reach);
			if (disc < 0) return false;
			float lo = Math.Max(0, -b - (float)Math.Sqrt(disc)), hi = Math.Min(maxDistance, -b + (float)Math.Sqrt(disc));
			if (lo > hi) return false;
			Func<Vector3, Vector3> closest = c.Shape();
			Func<float, float> gap = t => { Vector3 p = origin + d * t; return (p - closest(p)).magnitude - r; };
			if (gap(lo) <= 0)
			{
				if (lo > 0 || !startInside) return false;
				hit = Hit(c, closest, origin, d, r, 0);
				return true;
			}
			float a = lo, z = hi;
			for (int i = 0; i < 50; i++)
			{
				float m1 = z - (z - a) * 0.618034f, m2 = a + (z - a) * 0.618034f;
				if (gap(m1) < gap(m2)) z = m2; else a = m1;
			}
			float tmin = (a + z) * 0.5f;
			if (gap(tmin) > 1e-5f) return false;
			float lo2 = lo, hi2 = tmin;
			for (int i = 0; i < 40; i++)
			{
				float m = (lo2 + hi2) * 0.5f;
				if (gap(m) > 0) lo2 = m; else hi2 = m;
			}
			hit = Hit(c, closest, origin, d, r, hi2);
			return true;
		}

		static RaycastHit Hit(Collider c, Func<Vector3, Vector3> closest, Vector3 origin, Vector3 d, float r, float t)
		{
			RaycastHit hit = new RaycastHit();
			Vector3 centre = origin + d * t;
			hit.distance = t;
			hit.collider = c;
			hit.point = r > 0 ? closest(centre) : centre;
			Vector3 before = centre - d * 1e-3f;
			Vector3 n = (before - closest(before)).normalized;
			hit.normal = n == Vector3.zero ? -d : n;
			return hit;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		/// <summary>Hits nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCastAll(ray.origin, 0, ray.direction, maxDistance, layerMask, false);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCastAll(origin, radius, direction, maxDistance, layerMask, true);
		}

		static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, bool startInside)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Candidates(layerMask))
			{
				RaycastHit h;
				if (Cast(c, origin, direction, radius, maxDistance, startInside, out h)) hits.Add(h);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Candidates(layerMask).Where(c => (position - c.ClosestPoint(position)).magnitude <= radius).ToArray();
		}

		/// <summary>Moves the bodies, then sends trigger enter and exit by bounds overlap where one of the two has a body or is a character controller.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in Scene.FindAll(typeof(Rigidbody)).Cast<Rigidbody>().ToList())
				if (!rb.m_Destroyed) rb.Step(dt);

			List<Collider> all = Candidates(AllLayers).ToList();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.gameObject == b.gameObject) continue;
					Rigidbody ra = a.attachedRigidbody;
					if (ra != null && ra == b.attachedRigidbody) continue;
					if (ra == null && b.attachedRigidbody == null && !(a is CharacterController) && !(b is CharacterController)) continue;
					// Overlap is judged by world-axis bounding boxes, so a rotated box or a sphere
					// can enter a trigger earlier than in Unity, which tests the shapes
					// themselves; OnTriggerStay is never sent here.
					if (a.bounds.Intersects(b.bounds)) now.Add(Tuple.Create(a, b));
				}
			foreach (Tuple<Collider, Collider> p in now.Where(p => !s_Touching.Contains(p)).ToList())
			{
				Scene.SendToGameObject(p.Item1.gameObject, "OnTriggerEnter", p.Item2);
				Scene.SendToGameObject(p.Item2.gameObject, "OnTriggerEnter", p.Item1);
			}
			foreach (Tuple<Collider, Collider> p in s_Touching.Where(p => !now.Contains(p)).ToList())
			{
				if (!p.Item1.Active || !p.Item2.Active) continue;
				Scene.SendToGameObject(p.Item1.gameObject, "OnTriggerExit", p.Item2);
				Scene.SendToGameObject(p.Item2.gameObject, "OnTriggerExit", p.Item1);
			}
			s_Touching = now;
		}
	}
}
