// Unity stand-in: what Unity's player does around the scripts. It keeps the live objects, calls
// the scripts' messages, runs coroutines and Invoke on its own clock, and loads levels through
// the loader that the host sets. The host, and the tests, run its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator root;
			public string methodName;
			public Coroutine handle;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public Func<bool> ready;
			public bool endOfFrame;
			public bool done;
		}

		private class Pending
		{
			public MonoBehaviour owner;
			public string methodName;
			public float at;
			public float repeat;
			public Action action;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static int loading;
		private static readonly List<Component> unawakened = new List<Component>();
		private static readonly HashSet<MonoBehaviour> awakened = new HashSet<MonoBehaviour>();
		private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly List<Pending> pending = new List<Pending>();
		private static readonly List<string> levels = new List<string>();
		private static string levelToLoad;
		private static AsyncOperation levelLoad;

		/// <summary>
		/// Builds the root objects of a level; the host sets it.
		/// </summary>
		public static Action<string> LevelLoader;

		/// <summary>
		/// The scripts a prefab holds, for the prefabs whose scripts must be there when they are
		/// instantiated; the host sets it. Prefabs are named "Script.field" for a script's prefab
		/// field and by their path for Resources.Load.
		/// </summary>
		public static Func<string, Type[]> PrefabContents;
		private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		/// <summary>
		/// The exceptions that scripts threw; as in Unity they are logged and the frame goes on.
		/// </summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static string LoadedLevelName { get; private set; }

		internal static IEnumerable<Component> LiveComponents()
		{
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component component in go.components.ToArray())
				{
					if (!component.destroyed)
						yield return component;
				}
			}
		}

		/// <summary>
		/// Builds objects as one piece of a scene: their scene references are filled and they
		/// wake only once all of them exist.
		/// </summary>
		public static void Load(Action build)
		{
			loading++;
			try
			{
				build();
			}
			finally
			{
				loading--;
			}
			AwakenPending(c => true);
		}

		internal static void Added(Component component)
		{
			if (!(component is MonoBehaviour))
				return;
			unawakened.Add(component);
			if (loading == 0)
				AwakenPending(c => c == component);
		}

		internal static void Awaken(GameObject root)
		{
			AwakenPending(c => c.transform.IsChildOf(root.transform));
		}

		private static void AwakenPending(Predicate<Component> which)
		{
			List<Component> batch = unawakened.FindAll(c => which(c) && !c.destroyed && c.gameObject.activeInHierarchy);
			foreach (Component component in batch)
				FillSceneReferences((MonoBehaviour)component);
			foreach (Component component in batch)
				Wake((MonoBehaviour)component);
		}

		private static void Wake(MonoBehaviour behaviour)
		{
			if (!unawakened.Remove(behaviour) || behaviour.destroyed)
				return;
			awakened.Add(behaviour);
			Invoke(behaviour, "Awake", null);
			if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed)
				Invoke(behaviour, "OnEnable", null);
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component component in go.AllComponents(true))
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour == null || behaviour.gameObject.activeInHierarchy != active)
					continue;
				if (active && unawakened.Contains(behaviour))
				{
					FillSceneReferences(behaviour);
					Wake(behaviour);
				}
				else if (awakened.Contains(behaviour) && behaviour.enabled)
					Invoke(behaviour, active ? "OnEnable" : "OnDisable", null);
				if (!active)
					StopCoroutines(behaviour, r => true);
			}
		}

		internal static void EnabledChanged(MonoBehaviour behaviour, bool enabled)
		{
			if (awakened.Contains(behaviour))
				Invoke(behaviour, enabled ? "OnEnable" : "OnDisable", null);
		}

		internal static void Removed(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null)
				return;
			unawakened.Remove(behaviour);
			if (awakened.Remove(behaviour))
			{
				if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
					Invoke(behaviour, "OnDisable", null);
				Invoke(behaviour, "OnDestroy", null);
			}
			started.Remove(behaviour);
			StopCoroutines(behaviour, r => true);
			CancelInvokes(behaviour, null);
		}

		internal static bool IsSerialized(FieldInfo field)
		{
			return !field.IsStatic && !field.IsInitOnly && !field.IsNotSerialized
				&& (field.IsPublic || field.IsDefined(typeof(SerializeFieldAttribute), true));
		}

		private static bool IsStandIn(Type type)
		{
			string assembly = type.Assembly.GetName().Name;
			return assembly == "UnityEngine" || assembly == "Plugins";
		}

		/// <summary>
		/// A script's scene references that nobody set stand for scene content: a live script of
		/// that type where there is one, otherwise a blank object.
		/// </summary>
		private static void FillSceneReferences(MonoBehaviour behaviour)
		{
			if (IsStandIn(behaviour.GetType()))
				return;
			List<object> filled = new List<object>();
			for (Type type = behaviour.GetType(); type != null && !IsStandIn(type); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(field) || !(field.GetValue(behaviour) as Object == null))
						continue;
					Type fieldType = field.FieldType;
					object value = null;
					if (fieldType == typeof(GameObject) || fieldType == typeof(Object))
						value = Prefab(behaviour.GetType().Name + "." + field.Name) ?? BlankChild(behaviour, field.Name);
					else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
					{
						if (!typeof(Transform).IsAssignableFrom(fieldType))
							value = behaviour.gameObject.components.Find(c => fieldType.IsInstanceOfType(c) && !c.destroyed);
						if (value == null && !IsStandIn(fieldType))
							value = Object.FindObjectOfType(fieldType);
						// Two references of one type stand for two objects.
						if (filled.Contains(value))
							value = null;
						if (value == null)
							value = BlankChild(behaviour, field.Name).GetComponent(fieldType);
					}
					if (value != null)
					{
						field.SetValue(behaviour, value);
						filled.Add(value);
					}
				}
			}
		}

		/// <summary>
		/// The prefab of that name with the scripts the host says it holds; null when the host
		/// names none.
		/// </summary>
		internal static GameObject Prefab(string name)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(name, out prefab) && prefab)
				return prefab;
			Type[] contents = PrefabContents == null ? null : PrefabContents(name);
			if (contents == null)
				return null;
			prefab = GameObject.Blank(name.Substring(name.LastIndexOf('.') + 1));
			prefab.SetActive(false);
			prefab.keptOnLoad = true;
			prefab.asset = true;
			foreach (Type type in contents)
				prefab.GetComponent(type);
			prefabs[name] = prefab;
			return prefab;
		}

		private static GameObject BlankChild(Component owner, string name)
		{
			GameObject blank = GameObject.Blank(name);
			blank.transform.SetParentInternal(owner.transform);
			return blank;
		}

		/// <summary>
		/// Calls a script's method by name, as Unity's messages do: with the value when the
		/// method takes one. Returns false when the script has no such method.
		/// </summary>
		internal static bool Call(object target, string methodName, object value)
		{
			MethodInfo method = FindMethod(target.GetType(), methodName);
			if (method == null)
				return false;
			Invoke(target, method, value);
			return true;
		}

		internal static object Invoke(object target, string methodName, object value)
		{
			MethodInfo method = FindMethod(target.GetType(), methodName);
			return method == null ? null : Invoke(target, method, value);
		}

		private static object Invoke(object target, MethodInfo method, object value)
		{
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = parameters.Length == 0 ? null : new object[] { Convert(value, parameters[0].ParameterType) };
			try
			{
				object result = method.Invoke(target, args);
				if (result is IEnumerator && method.ReturnType == typeof(IEnumerator) && target is MonoBehaviour && IsMessage(method.Name))
					StartCoroutine((MonoBehaviour)target, (IEnumerator)result, method.Name);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Log(e.InnerException);
				return null;
			}
		}

		/// <summary>
		/// A value typed as text, as the host sends it, becomes the parameter's type.
		/// </summary>
		private static object Convert(object value, Type type)
		{
			if (!(value is string) || type.IsAssignableFrom(typeof(string)))
				return value;
			if (type.IsEnum)
				return Enum.Parse(type, (string)value);
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static bool IsMessage(string name)
		{
			return name == "Start" || name == "Awake" || name == "OnEnable";
		}

		private static MethodInfo FindMethod(Type type, string name)
		{
			for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name == name && method.GetParameters().Length <= 1)
						return method;
				}
			}
			return null;
		}

		private static void Log(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Routine r = new Routine { owner = owner, root = routine, methodName = methodName, handle = new Coroutine() };
			r.stack.Push(routine);
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Routine> which)
		{
			foreach (Routine r in routines.FindAll(r => r.owner == owner && which(r)))
				Finish(r);
		}

		private static void Finish(Routine r)
		{
			r.done = true;
			r.handle.done = true;
			routines.Remove(r);
		}

		private static void Step(Routine r)
		{
			r.ready = null;
			r.endOfFrame = false;
			while (!r.done)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Log(e);
					Finish(r);
					return;
				}
				if (!more)
				{
					r.stack.Pop();
					if (r.stack.Count == 0)
						Finish(r);
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					r.stack.Push((IEnumerator)current);
					continue;
				}
				int frame = Time.frameCount;
				if (current is WaitForSeconds)
				{
					float until = Time.time + ((WaitForSeconds)current).seconds;
					r.ready = () => Time.time >= until;
				}
				else if (current is WaitForEndOfFrame)
					r.endOfFrame = true;
				else if (current is Coroutine)
				{
					Coroutine other = (Coroutine)current;
					r.ready = () => other.done;
				}
				else if (current is WWW)
				{
					WWW www = (WWW)current;
					r.ready = () => www.isDone;
				}
				else if (current is AsyncOperation)
				{
					AsyncOperation operation = (AsyncOperation)current;
					r.ready = () => operation.isDone;
				}
				else
					r.ready = () => Time.frameCount > frame;
				return;
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeat)
		{
			pending.Add(new Pending { owner = owner, methodName = methodName, at = Time.time + delay, repeat = repeat });
		}

		internal static void Schedule(float at, Action action)
		{
			pending.Add(new Pending { at = at, action = action, repeat = -1f });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			pending.RemoveAll(p => p.owner == owner && (methodName == null || p.methodName == methodName));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			return pending.Exists(p => p.owner == owner && p.methodName == methodName);
		}

		private static bool Running(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && awakened.Contains(behaviour) && behaviour.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Loads a level as Application.LoadLevel does: every object not kept with
		/// DontDestroyOnLoad goes, the host's loader builds the level, and the kept scripts hear
		/// OnLevelWasLoaded.
		/// </summary>
		internal static void LoadLevel(string name)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null && !go.transform.root.gameObject.keptOnLoad)
					go.DestroyNow();
			}
			if (!levels.Contains(name))
				levels.Add(name);
			LoadedLevelName = name;
			if (LevelLoader != null)
				Load(() => LevelLoader(name));
			foreach (Component component in LiveComponents())
			{
				if (component is MonoBehaviour && awakened.Contains((MonoBehaviour)component))
					Call(component, "OnLevelWasLoaded", levels.IndexOf(name));
			}
		}

		internal static AsyncOperation LoadLevelAsync(string name)
		{
			levelToLoad = name;
			levelLoad = new AsyncOperation();
			return levelLoad;
		}

		public static int LoadedLevel
		{
			get { return levels.IndexOf(LoadedLevelName); }
		}

		/// <summary>
		/// One frame of deltaTime seconds on the stand-in's clock.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);

			if (levelToLoad != null)
			{
				string name = levelToLoad;
				AsyncOperation operation = levelLoad;
				levelToLoad = null;
				LoadLevel(name);
				operation.isDone = true;
			}

			foreach (Pending p in pending.FindAll(p => p.at <= Time.time))
			{
				if (!pending.Contains(p))
					continue;
				if (p.repeat > 0f)
					p.at += p.repeat;
				else
					pending.Remove(p);
				if (p.action != null)
					p.action();
				else if (!p.owner.destroyed && p.owner.gameObject.activeInHierarchy)
					Invoke(p.owner, p.methodName, null);
			}

			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (Component component in LiveComponents())
			{
				if (component is MonoBehaviour)
					behaviours.Add((MonoBehaviour)component);
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (Running(behaviour) && started.Add(behaviour))
					Invoke(behaviour, "Start", null);
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (Running(behaviour) && started.Contains(behaviour))
					Invoke(behaviour, "Update", null);
			}
			foreach (Routine r in routines.ToArray())
			{
				if (!r.done && r.ready != null && r.ready())
					Step(r);
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (Running(behaviour) && started.Contains(behaviour))
					Invoke(behaviour, "LateUpdate", null);
			}
			foreach (Routine r in routines.ToArray())
			{
				if (!r.done && r.endOfFrame)
					Step(r);
			}
		}

		/// <summary>
		/// Runs frames of step seconds until the clock has gone on by the given time.
		/// </summary>
		public static void Run(float seconds, float step = 0.1f)
		{
			float until = Time.time + seconds;
			while (Time.time < until - 0.0001f)
				Frame(step);
		}

		/// <summary>
		/// Destroys every object, kept ones too, and forgets all scheduled work: a new start.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null)
					go.DestroyNow();
			}
			objects.Clear();
			unawakened.Clear();
			awakened.Clear();
			started.Clear();
			routines.Clear();
			pending.Clear();
			levelToLoad = null;
			Exceptions.Clear();
		}
	}
}
