// Stand-in for the Unity engine's physics: colliders as axis-aligned boxes (rotation is not
// applied), raycasts against them, a character controller that stands on what is below it, and
// rigidbodies that move by their velocity. Not the engine's code, and no physics engine.
using System;

namespace UnityEngine {
	public enum ForceMode { Force, Impulse }

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider == null ? null : collider.transform;
	}

	public static class Physics {
		/// <summary>
		/// The nearest enabled, non-trigger collider on the mask that the ray enters within the
		/// distance; a ray that starts inside a box does not hit it.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) {
			hit = new RaycastHit();
			direction = direction.normalized;
			bool found = false;
			foreach (Collider c in Host.Colliders()) {
				if (c.isTrigger || (layerMask & 1 << c.gameObject.layer) == 0)
					continue;
				Bounds b = c.bounds;
				float near = -1e-4f, far = distance;
				int axis = -1;
				for (int i = 0; i < 3 && near <= far; i++) {
					if (MathF.Abs(direction[i]) < 1e-7f) {
						if (origin[i] < b.min[i] || origin[i] > b.max[i])
							far = -1f;
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / direction[i], t2 = (b.max[i] - origin[i]) / direction[i];
					if (t1 > t2)
						(t1, t2) = (t2, t1);
					if (t1 > near) {
						near = t1;
						axis = i;
					}
					far = MathF.Min(far, t2);
				}
				if (axis < 0 || near > far)
					continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = -MathF.Sign(direction[axis]);
				hit = new RaycastHit { point = origin + direction * near, normal = normal, distance = MathF.Max(near, 0f), collider = c };
				distance = near;
				found = true;
			}
			return found;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) => Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		protected Bounds Box(Vector3 center, Vector3 size) {
			Vector3 scale = transform.lossyScale;
			return new Bounds(transform.position + Vector3.Scale(center, scale), Vector3.Scale(size, scale));
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => Box(center, size);
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		public override Bounds bounds => sharedMesh == null ? base.bounds : Box(sharedMesh.bounds.center, sharedMesh.bounds.size);
	}

	public class CharacterController : Collider {
		public float height = 2f, radius = 0.5f;
		public bool isGrounded;
		public override Bounds bounds => Box(Vector3.zero, new Vector3(2f * radius, height, 2f * radius));

		/// <summary>
		/// Moves by the motion, then stands on the collider below when it reaches it.
		/// </summary>
		public void Move(Vector3 motion) {
			transform.position += motion;
			RaycastHit hit;
			isGrounded = Physics.Raycast(transform.position, -Vector3.up, out hit, height / 2f + 0.01f, -1);
			if (isGrounded)
				transform.position += Vector3.up * (hit.point.y + height / 2f - transform.position.y);
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1f;
		public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass * (mode == ForceMode.Impulse ? 1f : Time.deltaTime);
	}
}
