// Unity stand-in: a game object with its components and children. Objects that stand for scene
// or prefab content nobody wrote ("blank" objects) make what is asked of them: GetComponent (and
// GetComponentsInChildren, when none is there) adds the component, and Transform.Find adds the
// child.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool blank;
		internal bool keptOnLoad;
		internal bool asset;
		private bool activeSelf_ = true;
		internal readonly List<Component> components = new List<Component>();
		private readonly Transform transform_;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		internal GameObject(string name, bool blank)
		{
			this.name = name;
			this.blank = blank;
			transform_ = new Transform();
			transform_.gameObject = this;
			components.Add(transform_);
			Engine.objects.Add(this);
		}

		/// <summary>
		/// A blank object: it stands for content of a scene or prefab that the project does not hold.
		/// </summary>
		public static GameObject Blank(string name)
		{
			return new GameObject(name, true);
		}

		public Transform transform { get { return transform_; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelf_; } }

		public bool activeInHierarchy
		{
			get { return activeSelf_ && (transform_.parent == null || transform_.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public bool isStatic { get; set; }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SetActive(bool value)
		{
			if (value == activeSelf_)
				return;
			bool wasActive = activeInHierarchy;
			activeSelf_ = value;
			if (wasActive != activeInHierarchy)
				Engine.ActivationChanged(this, activeInHierarchy);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in transform_.Children())
				child.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			Engine.Added(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component) && !component.destroyed)
					return component;
			}
			if (blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				return AddComponent(type);
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component component in components)
			{
				if (component.GetType().Name == type && !component.destroyed)
					return component;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
			{
				if (component is T && !component.destroyed)
					found.Add((T)(object)component);
			}
			return found.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (Component component in AllComponents(false))
			{
				if (type.IsInstanceOfType(component))
					return component;
			}
			return blank ? GetComponent(type) : null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			foreach (Component component in AllComponents(includeInactive))
			{
				if (component is T)
					found.Add((T)(object)component);
			}
			if (found.Count == 0 && blank && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
				found.Add((T)(object)AddComponent(typeof(T)));
			return found.ToArray();
		}

		internal IEnumerable<Component> AllComponents(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			foreach (Component component in components.ToArray())
			{
				if (!component.destroyed)
					yield return component;
			}
			foreach (Transform child in transform_.Children())
			{
				foreach (Component component in child.gameObject.AllComponents(includeInactive))
					yield return component;
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				if (component is MonoBehaviour && !component.destroyed)
					received |= Engine.Call(component, methodName, value);
			}
			// A blank object never logs a missing receiver here, while Unity logs it for any
			// object under RequireReceiver.
			if (!received && options == SendMessageOptions.RequireReceiver && !blank)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			// The options argument is ignored, so a missing receiver is never logged, unlike Unity
			// under RequireReceiver.
			foreach (Component component in AllComponents(false))
			{
				if (component is MonoBehaviour)
					Engine.Call(component, methodName, value);
			}
		}

		/// <summary>
		/// The live object of that name (or path of names), or a blank one made for it when
		/// nothing has made it.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.name == path[path.Length - 1] && go.activeInHierarchy && !go.destroyed && MatchesPath(go, path))
					return go;
			}
			GameObject made = Blank(path[0]);
			for (int i = 1; i < path.Length; i++)
				made = made.transform.FindChild(path[i]).gameObject;
			return made;
		}

		private static bool MatchesPath(GameObject go, string[] path)
		{
			Transform t = go.transform;
			for (int i = path.Length - 1; i >= 0; i--)
			{
				if (t == null || t.name != path[i])
					return false;
				t = t.parent;
			}
			return true;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just finds nothing here, in this and
			// FindGameObjectsWithTag, unlike Unity, which throws.
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.tag == tag && go.activeInHierarchy && !go.destroyed)
					return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy && !go.destroyed).ToArray();
		}

		internal void DestroyNow()
		{
			if (destroyed)
				return;
			foreach (Transform child in transform_.Children())
				child.gameObject.DestroyNow();
			destroyed = true;
			foreach (Component component in components.ToArray())
			{
				if (component is Transform)
					component.destroyed = true;
				else
					component.DestroyNow();
			}
			if (transform_.parent != null)
				transform_.parent.children.Remove(transform_);
			Engine.objects.Remove(this);
		}

		/// <summary>
		/// A copy of this object and its children, as Instantiate makes it: components are new
		/// objects with the serialized fields (public or [SerializeField]) of their originals, and
		/// references into the copied hierarchy point at the copies.
		/// </summary>
		internal GameObject Clone(Transform parent, Dictionary<Object, Object> copies)
		{
			Engine.loading++;
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name, blank);
			copy.tag = tag;
			copy.layer = layer;
			// A copy of an object marked asset is always active here, unlike Unity, which keeps an
			// inactive original's state.
			copy.activeSelf_ = asset || activeSelf_;
			copies[this] = copy;
			copies[transform_] = copy.transform_;
			copy.transform_.CopyLocal(transform_);
			if (parent != null)
				copy.transform_.SetParentInternal(parent);
			foreach (Component component in components.ToArray())
			{
				if (component is Transform || component.destroyed)
					continue;
				Component c = copy.AddComponent(component.GetType());
				copies[component] = c;
			}
			foreach (Transform child in transform_.Children())
				child.gameObject.Clone(copy.transform_, copies);
			Engine.loading--;

			if (parent == null)
			{
				foreach (KeyValuePair<Object, Object> pair in copies)
				{
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields((Component)pair.Key, (Component)pair.Value, copies);
				}
				Engine.Awaken(copy);
			}
			return copy;
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
		{
			for (Type type = from.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Engine.IsSerialized(field))
						continue;
					object value = field.GetValue(from);
					Object reference = value as Object;
					Object mapped;
					if (!ReferenceEquals(reference, null) && copies.TryGetValue(reference, out mapped))
						value = mapped;
					// Values that are not engine objects, such as lists or plain serializable
					// classes, are shared with the original here, unlike Unity, which gives the
					// copy its own.
					field.SetValue(to, value);
				}
			}
		}
	}
}
