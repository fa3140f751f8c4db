// Stand-in for the engine's physics (UnityEngine): box colliders for raycasts and a rigidbody
// that takes torque.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct RaycastHit
	{
		public float distance;
	}

	// An axis-aligned box centred on its transform's position.
	public class BoxCollider : Component
	{
		public Vector3 size = Vector3.one;
	}

	public enum ForceMode
	{
		Force
	}

	public class Rigidbody : Component
	{
		public Vector3 angularVelocity;

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			// Changes angular velocity at once, ignoring mode and inertia; Unity applies the
			// torque in the next physics step, scaled by inertia.
			angularVelocity += torque * Time.fixedDeltaTime;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// The nearest box on a layer of the mask that the ray enters within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { direction.x, direction.y, direction.z };
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if ((layerMask & (1 << box.gameObject.layer)) == 0)
					continue;
				Vector3 position = box.transform.position;
				float[] c = { position.x, position.y, position.z };
				float[] s = { box.size.x, box.size.y, box.size.z };
				// A ray starting inside a box hits it at distance 0; Unity misses such colliders.
				float near = 0, far = maxDistance;
				for (int axis = 0; axis < 3 && near <= far; ++axis)
				{
					float min = c[axis] - s[axis] / 2, max = c[axis] + s[axis] / 2;
					if (Math.Abs(d[axis]) < 1e-9f)
					{
						if (o[axis] < min || o[axis] > max)
							near = float.MaxValue;
						continue;
					}
					float t1 = (min - o[axis]) / d[axis], t2 = (max - o[axis]) / d[axis];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < hitInfo.distance)
					hitInfo.distance = near;
			}
			return hitInfo.distance != float.MaxValue;
		}
	}
}
