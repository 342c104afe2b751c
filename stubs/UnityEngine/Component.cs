// Unity stand-in: a part of a game object.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		private GameObject gameObject_;

		public GameObject gameObject
		{
			get { return gameObject_; }
			internal set { gameObject_ = value; }
		}

		/// <summary>
		/// As in Unity, a component has the name of its game object.
		/// </summary>
		public override string name
		{
			get { return gameObject_ != null ? gameObject_.name : base.name; }
			set
			{
				if (gameObject_ != null)
					gameObject_.name = value;
				else
					base.name = value;
			}
		}

		public Transform transform { get { return gameObject_.transform; } }

		public string tag
		{
			get { return gameObject_.tag; }
			set { gameObject_.tag = value; }
		}

		public Renderer renderer { get { return gameObject_.renderer; } }
		public Collider collider { get { return gameObject_.collider; } }
		public Camera camera { get { return gameObject_.camera; } }
		public ParticleSystem particleSystem { get { return gameObject_.particleSystem; } }

		public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
		public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject_.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObject_.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject_.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }

		public bool CompareTag(string tag) { return gameObject_.CompareTag(tag); }

		public void SendMessage(string methodName) { gameObject_.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject_.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject_.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject_.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject_.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { gameObject_.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject_.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { gameObject_.BroadcastMessage(methodName, value, options); }

		internal virtual void DestroyNow()
		{
			if (destroyed)
				return;
			// Destroying a Transform destroys its whole game object here, unlike Unity, which
			// refuses and logs an error.
			if (this is Transform)
			{
				gameObject_.DestroyNow();
				return;
			}
			Engine.Removed(this);
			destroyed = true;
			gameObject_.components.Remove(this);
		}
	}
}
