// Stand-in for UnityEngine's scene objects (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, coroutines): a plain registry of named objects and their components.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		// A destroyed GameObject leaves the registry; a destroyed component leaves its GameObject.
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				go.destroyed = true;
				GameObject.live.Remove(go);
			}
			else if (obj is Component c && c.gameObject != null)
			{
				c.gameObject.components.Remove(c);
			}
		}

		// Components of type T (or GameObjects, if T is GameObject) on live GameObjects, in creation order.
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in GameObject.live)
			{
				if (go is T self) found.Add(self);
				foreach (Component c in go.components)
					if (c is T t) found.Add(t);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;

		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = Attach(new Transform());
			live.Add(this);
		}

		// The most recently created live object of that name, or null.
		public static GameObject Find(string name)
		{
			for (int i = live.Count - 1; i >= 0; i--)
				if (live[i].name == name) return live[i];
			return null;
		}

		public T AddComponent<T>() where T : Component => Attach((T)Activator.CreateInstance(typeof(T), true));

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return default;
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in components)
				if (c is T t) found.Add(t);
			return found.ToArray();
		}

		T Attach<T>(T c) where T : Component
		{
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject?.transform;

		public T GetComponent<T>() => gameObject != null ? gameObject.GetComponent<T>() : default;
	}

	public class Transform : Component
	{
		public Vector3 position { get; set; }
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		readonly List<IEnumerator> coroutines = new List<IEnumerator>();

		// As in Unity, the coroutine runs at once up to its first yield; the rest waits for StepCoroutines.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) coroutines.Add(routine);
			return new Coroutine();
		}

		// Host-facing: called after LateUpdate (where a WaitForEndOfFrame resumes); advances each
		// kept coroutine one step and drops the finished ones.
		public void StepCoroutines()
		{
			foreach (IEnumerator routine in coroutines.ToArray())
				if (!routine.MoveNext()) coroutines.Remove(routine);
		}
	}

	public sealed class Coroutine
	{
		internal Coroutine() { }
	}

	public sealed class WaitForEndOfFrame
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
