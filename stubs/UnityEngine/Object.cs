// Plain stand-in for the Unity engine (not Unity itself): objects, components and game objects,
// with just the members that the SDK calls and that a host needs to drive them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideAndDontSave = 61,
	}

	public class Object
	{
		internal bool m_Destroyed;

		public HideFlags hideFlags { get; set; }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Component component in Host.Components)
			{
				if (component is T)
					return (T)(Object)component;
			}
			return null;
		}

		/// <summary>
		/// The stand-in has no scenes to load, so every object already survives.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			GameObject gameObject = obj as GameObject;
			if (gameObject != null)
			{
				foreach (Component component in gameObject.m_Components.ToArray())
					Destroy(component);
			}
			Component destroyed = obj as Component;
			obj.m_Destroyed = true;
			if (Host.Components.Remove(destroyed))
			{
				destroyed.gameObject.m_Components.Remove(destroyed);
				Host.SendMessage(destroyed, "OnDestroy");
			}
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aIsNull = (object)a == null || a.m_Destroyed;
			bool bIsNull = (object)b == null || b.m_Destroyed;
			if (aIsNull || bIsNull)
				return aIsNull && bIsNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return this == other as Object;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();

		public string name;

		public GameObject(string name)
		{
			this.name = name;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			m_Components.Add(component);
			Host.Components.Add(component);
			return component;
		}
	}

	public class Component : Object
	{
		internal bool m_Started;

		public GameObject gameObject { get; internal set; }
	}

	public class MonoBehaviour : Component
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	/// <summary>
	/// Holds no pixels: the SDK only keeps a reference to one.
	/// </summary>
	public class Texture2D : Object
	{
	}
}
