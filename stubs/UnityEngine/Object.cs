// Unity stand-in: the base of everything the engine holds. As in Unity, a destroyed object
// compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string name_;
		internal bool destroyed;

		public virtual string name
		{
			get { return name_; }
			set { name_ = value; }
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : (other == null && !this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public int GetInstanceID()
		{
			// A default hash code may repeat, unlike Unity's unique instance IDs.
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = source.Clone(null, new Dictionary<Object, Object>());
			return original is GameObject ? (Object)copy : copy.GetComponent(original.GetType());
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform transform = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			transform.position = position;
			transform.rotation = rotation;
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static void Destroy(Object obj)
		{
			if (!obj)
				return;
			// Destruction happens at once here, unlike Unity, which waits until the end of the
			// frame.
			if (obj is GameObject)
				((GameObject)obj).DestroyNow();
			else if (obj is Component)
				((Component)obj).DestroyNow();
			else
				obj.destroyed = true;
		}

		public static void Destroy(Object obj, float delay)
		{
			if (delay <= 0f)
				Destroy(obj);
			else
				Engine.Schedule(Time.time + delay, () => Destroy(obj));
		}

		public static void DestroyImmediate(Object obj)
		{
			Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Component component in Engine.LiveComponents())
			{
				if (type.IsInstanceOfType(component) && component.gameObject.activeInHierarchy)
					return component;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), found => (T)found);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			// Only components are searched, so asking for GameObject finds nothing here, unlike
			// Unity.
			foreach (Component component in Engine.LiveComponents())
			{
				if (type.IsInstanceOfType(component) && component.gameObject.activeInHierarchy)
					found.Add(component);
			}
			return found.ToArray();
		}
	}
}
