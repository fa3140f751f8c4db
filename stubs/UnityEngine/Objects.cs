// Stand-in for the engine's object model (UnityEngine): it keeps the live GameObjects and calls
// the message methods (Awake, OnEnable, OnDestroy) by name, as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject;
			// Any original other than a GameObject throws here; Unity also clones a Component with
			// its GameObject and throws this only for null.
			if (source == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			return source.Clone();
		}

		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			// Destruction happens at once and a Component argument is ignored; Unity defers
			// destruction to the end of the frame and removes a destroyed Component.
			if (go != null && GameObject.live.Remove(go))
			{
				foreach (Component component in go.components.ToArray())
					component.SendMessage("OnDestroy");
			}
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
		{
			return GameObject.live.Where(g => includeInactive || g.activeSelf).SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		private bool _active = true;

		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			live.Add(this);
			AddComponent(typeof(Transform));
		}

		public bool activeSelf { get { return _active; } }
		public Transform transform { get { return GetComponent<Transform>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			bool wasActive = _active;
			_active = value;
			// Deactivating sends no OnDisable, and a component added while inactive never gets
			// Awake; Unity sends OnDisable and runs the pending Awake on first activation.
			if (value && !wasActive)
			{
				foreach (Component component in components.ToArray())
					component.SendMessage("OnEnable");
			}
		}

		internal GameObject Clone()
		{
			GameObject copy = new GameObject(name + "(Clone)");
			copy.components.Clear();
			copy.layer = layer;
			copy._active = _active;
			foreach (Component component in components)
				copy.Attach(component.Copy());
			return copy;
		}

		private Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Any(c => required.type.IsInstanceOfType(c)))
					AddComponent(required.type);
			}
			return Attach((Component)Activator.CreateInstance(type));
		}

		private Component Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (_active)
			{
				component.SendMessage("Awake");
				component.SendMessage("OnEnable");
			}
			return component;
		}
	}

	public class Component : Object
	{
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal Component Copy()
		{
			// A shallow copy: its fields still point at the source's objects, whereas Unity's
			// Instantiate copies serialized fields and redirects references inside the cloned
			// object to the copies.
			Component copy = (Component)MemberwiseClone();
			copy.started = false;
			return copy;
		}

		// Finds a message method by name, private ones and those of base classes included.
		internal void SendMessage(string methodName)
		{
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null)
				{
					method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}
}
