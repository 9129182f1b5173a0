// Stand-in for Unity (the host engine, not rebuilt): objects, components, their messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public string name { get; set; }

		// Unity's rule: a destroyed object compares equal to null.
		public static bool operator ==(Object x, Object y) => x is null || x.destroyed ? y is null || y.destroyed : ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);
		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Takes only a GameObject and no delay; Unity's Destroy takes any Object.
		/// </summary>
		public static void Destroy(GameObject obj) => Host.Doom(obj);

		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject can be copied here; Unity's Instantiate copies any Object.
			var copy = (original as GameObject).Copy(null);
			if (copy.activeSelf)
			{
				copy.Propagate(true);
			}
			return copy as T;
		}

		// No scene is ever unloaded here, so every object already outlives a load.
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object =>
			Host.Live.OfType<T>().FirstOrDefault();
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		private bool active = true;
		public string tag = "Untagged";

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			Host.objects.Add(this);
			transform = new Transform { gameObject = this };
			components.Add(transform);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Any(required.m_Type0.IsInstanceOfType))
				{
					AddComponent(required.m_Type0);
				}
			}
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			component.Added();
			if (activeInHierarchy)
			{
				component.Enable();
			}
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public void SetActive(bool value)
		{
			var was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
			{
				Propagate(!was);
			}
		}

		// Awake/OnEnable or OnDisable for this object and its active children.
		internal void Propagate(bool on)
		{
			foreach (var component in components.ToArray())
			{
				if (on) component.Enable(); else component.Disable();
			}
			foreach (var child in transform.children.ToArray())
			{
				if (child.gameObject.active) child.gameObject.Propagate(on);
			}
		}

		internal GameObject Copy(Transform parent)
		{
			var copy = new GameObject(name) { tag = tag, active = active };
			copy.components = components.Select(c => c.Clone(copy)).ToList();
			copy.transform = (Transform)copy.components[0];
			copy.transform.children = new List<Transform>();
			copy.transform.parent = parent;
			parent?.children.Add(copy.transform);
			foreach (var child in transform.children)
			{
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		internal bool awoken, started, enabledNow;
		private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal virtual void Added() { }

		internal void Enable()
		{
			if (!awoken)
			{
				awoken = true;
				Send("Awake");
			}
			enabledNow = true;
			Send("OnEnable");
		}

		internal void Disable()
		{
			if (!enabledNow) return;
			enabledNow = false;
			Host.StopRoutines(this);
			Send("OnDisable");
		}

		internal Component Clone(GameObject owner)
		{
			// A shallow copy: references keep pointing at the originals, whereas Unity points
			// references inside the copied hierarchy to the copies.
			var copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			copy.awoken = copy.started = copy.enabledNow = false;
			return copy;
		}

		// Messages are found by reflection, private ones included, as Unity does.
		internal object Send(string message)
		{
			var key = (GetType(), message);
			if (!messages.TryGetValue(key, out var method))
			{
				messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			}
			try
			{
				return method?.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: setting it sends no OnEnable or OnDisable, and Update keeps coming,
		/// unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);

		public Coroutine StartCoroutine(string methodName, object value = null) =>
			StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Invoke(this, value == null ? null : new[] { value }));

		public void StopAllCoroutines() => Host.StopRoutines(this);
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		/// <summary>
		/// A plain world position: moving a parent moves no children, unlike Unity.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get; internal set; }

		public void SetParent(Transform newParent)
		{
			var was = gameObject.activeInHierarchy;
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
			if (was != gameObject.activeInHierarchy)
			{
				gameObject.Propagate(!was);
			}
		}

		/// <summary>
		/// Adds the angles and ignores relativeTo; Unity composes rotations in the given space.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) =>
			eulerAngles += new Vector3(xAngle, yAngle, zAngle);
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
	}

	public sealed class Coroutine
	{
		internal Component owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal float until;
	}

	public sealed class WaitForEndOfFrame { }

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class WaitUntil
	{
		internal readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
	}
}
