// Stand-in for the game engine's physics (UnityEngine): rigidbodies integrated each fixed step, the
// ground plane y = 0, wheel colliders, box colliders with trigger and collision messages, raycasts
// and overlap spheres. Plain: nothing bounces or is pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool useGravity = true, isKinematic, useConeFriction;
		public Vector3 velocity, angularVelocity, centerOfMass;
		internal Vector3 force, torque;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
		/// <summary>One simple inertia for every axis.</summary>
		internal float inertia { get { return mass; } }

		public void AddForce(Vector3 f) { force += f; }
		public void AddRelativeForce(Vector3 f) { force += transform.TransformDirection(f); }
		public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }
		public void AddRelativeTorque(Vector3 t) { torque += transform.TransformDirection(t); }
		public void AddRelativeTorque(float x, float y, float z) { AddRelativeTorque(new Vector3(x, y, z)); }
		public void AddForceAtPosition(Vector3 f, Vector3 point) {
			force += f;
			torque += Vector3.Cross(point - worldCenterOfMass, f);
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float radius) {
			Vector3 d = worldCenterOfMass - explosionPosition;
			if (d.magnitude > radius) return;
			AddForce(d.normalized * explosionForce * (1 - d.magnitude / radius));
		}
		public Vector3 GetPointVelocity(Vector3 point) { return velocity + Vector3.Cross(angularVelocity, point - worldCenterOfMass); }
		/// <summary>
		/// Sets the transform at once; the engine moves the body during the next physics step
		/// instead.
		/// </summary>
		public void MovePosition(Vector3 p) { position = p; }
		public void MoveRotation(Quaternion q) { rotation = q; }

		/// <summary>Changes the velocities as an impulse at a world point would.</summary>
		internal void ApplyImpulse(Vector3 impulse, Vector3 point) {
			velocity += impulse / mass;
			angularVelocity += Vector3.Cross(point - worldCenterOfMass, impulse) / inertia;
		}
		/// <summary>The impulse per unit of velocity change at a point along a direction.</summary>
		internal float EffectiveMass(Vector3 point, Vector3 dir) {
			Vector3 c = Vector3.Cross(point - worldCenterOfMass, dir);
			return 1f / (1f / mass + c.sqrMagnitude / inertia);
		}
	}

	public class Collider : Component
	{
		public bool isTrigger, enabled = true;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal virtual float LowestPoint() { return float.PositiveInfinity; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal Vector3[] Axes { get { return new[] { transform.right, transform.up, transform.forward }; } }
		internal Vector3 HalfSize {
			get {
				Vector3 a = transform.TransformPoint(center + Vector3.right) - WorldCenter;
				Vector3 b = transform.TransformPoint(center + Vector3.up) - WorldCenter;
				Vector3 c = transform.TransformPoint(center + Vector3.forward) - WorldCenter;
				return new Vector3(Mathf.Abs(size.x) * a.magnitude, Mathf.Abs(size.y) * b.magnitude, Mathf.Abs(size.z) * c.magnitude) * 0.5f;
			}
		}
		internal float Radius(Vector3 axis) {
			Vector3 h = HalfSize;
			Vector3[] ax = Axes;
			return h.x * Mathf.Abs(Vector3.Dot(ax[0], axis)) + h.y * Mathf.Abs(Vector3.Dot(ax[1], axis)) + h.z * Mathf.Abs(Vector3.Dot(ax[2], axis));
		}
		internal override float LowestPoint() { return WorldCenter.y - Radius(Vector3.up); }
		internal Vector3 ClosestPoint(Vector3 p) {
			Vector3 h = HalfSize, c = WorldCenter, r = c;
			Vector3[] ax = Axes;
			for (int i = 0; i < 3; i++) r += ax[i] * Mathf.Clamp(Vector3.Dot(p - c, ax[i]), -h[i], h[i]);
			return r;
		}
	}

	public struct WheelHit
	{
		public Vector3 point, normal;
		public Collider collider;
		public float forwardSlip, sidewaysSlip;
	}

	/// <summary>
	/// Grounded when the ground is within radius plus suspensionDistance below its centre; then it
	/// drives along its forward turned by steerAngle, brakes against its rolling and holds sideways slip.
	/// </summary>
	public class WheelCollider : Collider
	{
		public float radius = 0.5f, suspensionDistance = 0.3f, steerAngle, motorTorque, brakeTorque;
		internal float sidewaysSlip;
		/// <summary>
		/// Grounded depends only on the height above the plane y = 0, with no colliders tested. The
		/// engine's wheel casts against scene colliders, so a wheel resting on a raised box counts
		/// as airborne here.
		/// </summary>
		public bool isGrounded { get { return transform.position.y - radius - suspensionDistance <= 0; } }
		internal override float LowestPoint() { return transform.position.y - radius; }
		public bool GetGroundHit(out WheelHit hit) {
			hit = new WheelHit();
			if (!isGrounded) return false;
			// The contact point is always on y = 0 with an up normal, wherever the wheel stands;
			// the engine reports the point and normal of the surface actually touched.
			hit.point = new Vector3(transform.position.x, 0, transform.position.z);
			hit.normal = Vector3.up;
			// forwardSlip is never set, so it stays 0, while the engine fills in both slip values
			// from the wheel's motion.
			hit.sidewaysSlip = sidewaysSlip;
			RaycastHit r;
			Rigidbody own = attachedRigidbody;
			hit.collider = Physics.RaycastAll(new Ray(transform.position + Vector3.up * 0.01f, Vector3.down), radius + suspensionDistance + 0.1f)
				.Where(h => !h.collider.isTrigger && h.collider.attachedRigidbody != own).Select(h => h.collider).FirstOrDefault();
			return true;
		}
		internal Vector3 Forward {
			get {
				Vector3 f = Quaternion.AngleAxis(steerAngle, transform.up) * transform.forward;
				f.y = 0;
				return f.normalized;
			}
		}
		internal Vector3 Contact(Rigidbody body) {
			Vector3 p = transform.position;
			p.y = body.worldCenterOfMass.y;
			return p;
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<int> ignored = new HashSet<int>();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static void IgnoreLayerCollision(int a, int b, bool ignore) {
			int key = Math.Min(a, b) * 32 + Math.Max(a, b);
			if (ignore) ignored.Add(key); else ignored.Remove(key);
		}
		public static bool GetIgnoreLayerCollision(int a, int b) { return ignored.Contains(Math.Min(a, b) * 32 + Math.Max(a, b)); }

		static List<T> Active<T>() where T : Component {
			return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
		}

		internal static void Simulate(float dt) {
			foreach (Rigidbody body in Active<Rigidbody>()) {
				if (!body.isKinematic) Integrate(body, dt);
				body.force = body.torque = Vector3.zero;
			}
			DetectContacts();
		}

		static void Integrate(Rigidbody b, float dt) {
			b.velocity += (b.force / b.mass + (b.useGravity ? gravity : Vector3.zero)) * dt;
			b.velocity *= Mathf.Clamp01(1 - b.drag * dt);
			b.angularVelocity += b.torque / b.inertia * dt;
			b.angularVelocity *= Mathf.Clamp01(1 - b.angularDrag * dt);
			var colliders = b.GetComponentsInChildren<Collider>().Where(c => c.enabled && !c.isTrigger).ToList();
			var wheels = colliders.OfType<WheelCollider>().Where(w => w.isGrounded).ToList();
			foreach (WheelCollider w in wheels) {
				Vector3 p = w.Contact(b), f = w.Forward;
				b.ApplyImpulse(f * (w.motorTorque / w.radius * dt), p);
				float rolling = Vector3.Dot(b.GetPointVelocity(p), f);
				float brake = Mathf.Min(w.brakeTorque / w.radius * dt, Mathf.Abs(rolling) * b.EffectiveMass(p, f));
				b.ApplyImpulse(-f * (brake * Mathf.Sign(rolling)), p);
				w.sidewaysSlip = Vector3.Dot(b.GetPointVelocity(p), Vector3.Cross(Vector3.up, f));
			}
			for (int i = 0; i < 8; i++)
				foreach (WheelCollider w in wheels) {
					Vector3 p = w.Contact(b), side = Vector3.Cross(Vector3.up, w.Forward);
					b.ApplyImpulse(-side * (Vector3.Dot(b.GetPointVelocity(p), side) * b.EffectiveMass(p, side)), p);
				}
			if (b.angularVelocity.magnitude > b.maxAngularVelocity) b.angularVelocity = b.angularVelocity.normalized * b.maxAngularVelocity;
			Vector3 com = b.worldCenterOfMass;
			Quaternion turn = Quaternion.AngleAxis(b.angularVelocity.magnitude * dt * Mathf.Rad2Deg, b.angularVelocity);
			b.transform.rotation = turn * b.transform.rotation;
			b.transform.position = com + turn * (b.transform.position - com) + b.velocity * dt;
			float lowest = colliders.Count == 0 ? float.PositiveInfinity : colliders.Min(c => c.LowestPoint());
			if (lowest < 0) {
				b.transform.position += Vector3.up * -lowest;
				if (b.velocity.y < 0) b.velocity.y = 0;
			}
		}

		static bool Overlap(BoxCollider a, BoxCollider b) {
			Vector3 d = b.WorldCenter - a.WorldCenter;
			var axes = new List<Vector3>(a.Axes.Concat(b.Axes));
			foreach (Vector3 x in a.Axes) foreach (Vector3 y in b.Axes) axes.Add(Vector3.Cross(x, y));
			foreach (Vector3 axis in axes) {
				if (axis.sqrMagnitude < 1e-8f) continue;
				Vector3 n = axis.normalized;
				if (Mathf.Abs(Vector3.Dot(d, n)) > a.Radius(n) + b.Radius(n)) return false;
			}
			return true;
		}

		static void DetectContacts() {
			var boxes = Active<BoxCollider>().Where(c => c.enabled).ToList();
			var bodies = boxes.ToDictionary(c => c, c => c.attachedRigidbody);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++) {
					BoxCollider a = boxes[i], b = boxes[j];
					if ((bodies[a] == null && bodies[b] == null) || bodies[a] == bodies[b]) continue;
					if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
					if (Overlap(a, b)) now.Add((a, b));
				}
			foreach (var pair in now)
				Report(pair, contacts.Contains(pair) ? "Stay" : "Enter");
			foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
				if (pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy) Report(pair, "Exit");
			contacts = now;
		}

		static void Report((Collider, Collider) pair, string phase) {
			bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
			Send(pair.Item1, pair.Item2, trigger, phase);
			Send(pair.Item2, pair.Item1, trigger, phase);
		}
		static void Send(Collider self, Collider other, bool trigger, string phase) {
			object arg = trigger ? (object)other : new Collision { collider = other };
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
			foreach (GameObject g in targets)
				if (g.activeInHierarchy) g.SendMessage(message, arg);
		}

		/// <summary>
		/// Only BoxColliders are tested, triggers included, and a ray that starts inside a box hits
		/// it at distance 0. The engine tests every collider type and does not report a collider
		/// that contains the ray's origin.
		/// </summary>
		internal static List<RaycastHit> RaycastAll(Ray ray, float maxDistance) {
			var hits = new List<RaycastHit>();
			foreach (BoxCollider box in Active<BoxCollider>().Where(c => c.enabled)) {
				Vector3 h = box.HalfSize, o = ray.origin - box.WorldCenter;
				Vector3[] ax = box.Axes;
				float tmin = 0, tmax = maxDistance;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					float e = Vector3.Dot(ax[i], o), f = Vector3.Dot(ax[i], ray.direction);
					if (Mathf.Abs(f) < 1e-7f) { miss = e < -h[i] || e > h[i]; continue; }
					float t1 = (-h[i] - e) / f, t2 = (h[i] - e) / f;
					tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
					tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
					miss = tmin > tmax;
				}
				if (!miss) hits.Add(new RaycastHit { collider = box, distance = tmin, point = ray.GetPoint(tmin) });
			}
			return hits.OrderBy(x => x.distance).ToList();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
			hit = RaycastAll(ray, maxDistance).FirstOrDefault();
			return hit.collider != null;
		}
		/// <summary>
		/// Only BoxColliders can be returned; the engine's OverlapSphere finds every collider type
		/// in the mask.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			return Active<BoxCollider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
				&& (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
		}
	}
}
