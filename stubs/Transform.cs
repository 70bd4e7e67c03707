// Stand-in for the Unity engine: a transform keeps its place and turn in its parent's frame, so children follow.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// There is no scale here, whereas in Unity a parent's scale also moves its children.
	/// </summary>
	public enum Space { World, Self }

	public class Transform : Component
	{
		Vector3 itsLocalPosition;
		Quaternion itsLocalRotation = Quaternion.identity;
		Transform itsParent;
		internal readonly List<Transform> itsChildren = new List<Transform>();

		public Vector3 position
		{
			get => itsParent is null ? itsLocalPosition : itsParent.position + itsParent.rotation * itsLocalPosition;
			set => itsLocalPosition = itsParent is null ? value : Quaternion.Inverse(itsParent.rotation) * (value - itsParent.position);
		}

		public Quaternion rotation
		{
			get => itsParent is null ? itsLocalRotation : itsParent.rotation * itsLocalRotation;
			set => itsLocalRotation = itsParent is null ? value : Quaternion.Inverse(itsParent.rotation) * value;
		}

		// A new parent keeps the world place and turn.
		public Transform parent
		{
			get => itsParent;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				SetParentLocal(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParentLocal(Transform value)
		{
			itsParent?.itsChildren.Remove(this);
			itsParent = value;
			itsParent?.itsChildren.Add(this);
		}

		internal Vector3 localPosition { get => itsLocalPosition; set => itsLocalPosition = value; }
		internal Quaternion localRotation { get => itsLocalRotation; set => itsLocalRotation = value; }

		public Vector3 right => rotation * Vector3.right;
		public int childCount => itsChildren.Count;

		/// <summary>
		/// Only a direct child's name matches, while Unity also follows a path split by slashes.
		/// </summary>
		public Transform Find(string name) => itsChildren.Find(child => child.name == name);

		public void Translate(Vector3 translation, Space relativeTo) =>
			position = position + (relativeTo == Space.World ? translation : rotation * translation);
	}
}
