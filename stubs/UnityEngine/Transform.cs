// Unity stand-in: position, rotation and scale in a hierarchy of objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parent_;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform()
		{
		}

		internal IEnumerable<Transform> Children()
		{
			return children.ToArray();
		}

		internal void CopyLocal(Transform other)
		{
			localPosition = other.localPosition;
			localRotation = other.localRotation;
			localScale = other.localScale;
		}

		public Transform parent
		{
			get { return parent_; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent)
		{
			// This stub keeps only the world position when reparenting, whereas Unity's SetParent
			// also keeps world rotation and scale.
			Vector3 world = position;
			SetParentInternal(newParent);
			position = world;
		}

		internal void SetParentInternal(Transform newParent)
		{
			if (parent_ != null)
				parent_.children.Remove(this);
			parent_ = newParent;
			if (newParent != null)
				newParent.children.Add(this);
		}

		public Transform root
		{
			get { return parent_ == null ? this : parent_.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		/// <summary>
		/// The child of that name (or path of names); the scene or prefab content that the project
		/// does not hold, a missing child is made as a blank object.
		/// </summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = current.children.Find(t => t.name == part && !t.destroyed);
				if (next == null)
				{
					GameObject made = GameObject.Blank(part);
					made.transform.SetParentInternal(current);
					next = made.transform;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parent_)
			{
				if (t == other)
					return true;
			}
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform child in Children())
				child.SetParent(null);
		}

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
			set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
			set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localRotation * Vector3.Scale(localScale, point) + localPosition;
			return parent_ == null ? local : parent_.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = parent_ == null ? point : parent_.InverseTransformPoint(point);
			Vector3 unrotated = Quaternion.Inverse(localRotation) * (local - localPosition);
			return new Vector3(Divide(unrotated.x, localScale.x), Divide(unrotated.y, localScale.y), Divide(unrotated.z, localScale.z));
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z));
		}
	}
}
