// Stand-in for the Unity engine: rays against the box colliders of active objects, in world space.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class BoxCollider : Component
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// Distance along the ray to the box, or -1; a box that holds the ray's start is not hit.
		internal float Intersect(Vector3 origin, Vector3 direction)
		{
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			// The transform's scale is ignored here, unlike Unity, where a box collider grows and
			// shrinks with its object's scale.
			Vector3 o = inverse * (origin - transform.position) - center;
			Vector3 d = inverse * direction;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			bool inside = true;
			for (int axis = 0; axis < 3; axis++)
			{
				float half = size[axis] / 2;
				if (Math.Abs(o[axis]) > half) inside = false;
				if (d[axis] == 0)
				{
					if (Math.Abs(o[axis]) > half) return -1;
					continue;
				}
				float t1 = (-half - o[axis]) / d[axis], t2 = (half - o[axis]) / d[axis];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return (inside || near > far || near < 0) ? -1 : near;
		}
	}

	public struct RaycastHit
	{
		public BoxCollider collider;
		public float distance;

		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, maxDistance);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		// All hits, nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Vector3 unit = direction * (1 / direction.magnitude);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				float distance = box.Intersect(origin, unit);
				if (0 <= distance && distance <= maxDistance) hits.Add(new RaycastHit { collider = box, distance = distance });
			}
			// Unity returns RaycastAll hits in no set order, while this stub sorts them by
			// distance.
			return hits.OrderBy(hit => hit.distance).ToArray();
		}
	}
}
