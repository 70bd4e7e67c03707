// Stand-in for the Unity engine: objects, components and scripts, with the life cycle that Host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Time.time here is the frame count times Host.FrameTime, not a measured clock as in Unity.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string itsName;
		internal bool isDestroyed;

		public virtual string name { get => itsName; set => itsName = value; }

		internal virtual bool IsAlive => !isDestroyed;

		// A destroyed object tests false, as in the engine.
		public static implicit operator bool(Object o) => !(o is null) && o.IsAlive;

		/// <summary>
		/// Only a GameObject passes the cast here, while Unity can also clone a component with its
		/// object.
		/// </summary>
		public static Object Instantiate(Object original) =>
			Host.Instantiate((GameObject)original, ((GameObject)original).transform.position, ((GameObject)original).transform.rotation);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
			Host.Instantiate((GameObject)original, position, rotation);

		public static void Destroy(Object obj) => Destroy(obj, 0);

		/// <summary>
		/// A component fails the cast here, whereas Unity's Destroy removes just that component.
		/// </summary>
		public static void Destroy(Object obj, float t) => Host.Destroy((GameObject)obj, t);

		public static T[] FindObjectsOfType<T>() where T : Component =>
			Host.Live().SelectMany(go => go.GetComponents<T>()).ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> itsComponents = new List<Component>();
		internal bool isActiveSelf = true;

		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			itsComponents.Add(transform);
			Host.itsObjects.Add(this);
		}

		public bool activeSelf => isActiveSelf;
		public bool activeInHierarchy => isActiveSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		// Activating runs Awake on the scripts that have not had it, here and below.
		public void SetActive(bool value)
		{
			isActiveSelf = value;
			Host.Awaken(this);
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType);
			component.gameObject = this;
			itsComponents.Add(component);
			Host.Awaken(this);
			return component;
		}

		public T GetComponent<T>() where T : Component => GetComponents<T>().FirstOrDefault();
		internal IEnumerable<T> GetComponents<T>() where T : Component => itsComponents.OfType<T>();

		public T[] GetComponentsInChildren<T>() where T : Component =>
			Host.Tree(this).Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();

		/// <summary>
		/// The options are ignored, so RequireReceiver never reports a missing receiver as Unity
		/// does.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour>().ToArray())
				Host.Call(script, methodName, value);
		}

		public static GameObject Find(string name) => Host.Live().FirstOrDefault(go => go.name == name);
		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Host.Live().FirstOrDefault(go => go.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		internal override bool IsAlive => !isDestroyed && gameObject.IsAlive;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();

		public void SendMessage(string methodName, object value, SendMessageOptions options) =>
			gameObject.SendMessage(methodName, value, options);

		// The copy that Instantiate puts on a new object; what it owns of its own is copied too.
		internal virtual Component CopyTo(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool isAwake, isStarted;

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

		public static void print(object message) => Console.WriteLine(message);

		internal override Component CopyTo(GameObject owner)
		{
			MonoBehaviour copy = (MonoBehaviour)base.CopyTo(owner);
			copy.isAwake = false;
			copy.isStarted = false;
			return copy;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float itsSeconds;

		public WaitForSeconds(float seconds) { itsSeconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour itsOwner;
		internal IEnumerator itsRoutine;
		internal int itsFrame;
		internal float itsTime;
	}

	public static class Time
	{
		public static float deltaTime => Host.FrameTime;
		public static float time => Host.itsFrame * Host.FrameTime;
	}
}
