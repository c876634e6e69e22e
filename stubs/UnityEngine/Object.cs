// A stand-in for the game engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		// Set when the object is really destroyed: from then on it compares equal to null.
		internal bool destroyed;
		string objectName = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return objectName;
		}

		internal virtual void SetName(string value)
		{
			objectName = value;
		}

		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Equals compares references only in this stub; Unity's Equals follows the same rule as
		/// ==, so a destroyed object equals null there.
		/// </summary>
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Takes effect at the end of the current frame.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				Host.QueueDestroy(obj);
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Component c in Host.LiveComponents())
			{
				if (c is T && c.gameObject.activeInHierarchy)
				{
					return (T)(Object)c;
				}
			}
			return null;
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Instantiate(original, parent, false, Vector3.zero);
		}

		/// <summary>
		/// The rotation is ignored here, so the clone is not rotated; Unity gives the clone the
		/// rotation passed in.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, true, position);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		// A template (prefab): not in the scene, never updated, not found; Instantiate yields live clones.
		internal bool isPrefab;
		// Registered in the scene (found, updated).
		internal bool live;
		// Destroy was called; the object goes at the end of the frame and gets no more callbacks.
		internal bool dying;
		internal bool active = true;
		string tagName = "Untagged";

		public GameObject(string name) : this(name, false)
		{
			Host.RegisterObject(this);
		}

		internal GameObject(string name, bool bare)
		{
			base.SetName(name);
			if (!bare)
			{
				tr = new Transform();
				tr.go = this;
				components.Add(tr);
			}
		}

		// Stand-in only: a template GameObject outside the scene, for the start's scene builder.
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name, false);
			go.isPrefab = true;
			return go;
		}

		public Transform transform { get { return tr; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (tr.parentTransform == null || tr.parentTransform.gameObject.activeInHierarchy); }
		}

		public string tag
		{
			get { return tagName; }
			set { tagName = value ?? "Untagged"; }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy && live)
			{
				Host.AwakeTree(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null)
				{
					AddComponent(rc.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (live)
			{
				Host.ComponentAdded(c);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(list, false);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		// The object's own components first, then the children's in hierarchy order (active ones only).
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			if (activeInHierarchy)
			{
				Collect(list, true);
			}
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool children)
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					list.Add((T)(object)c);
				}
			}
			if (children)
			{
				foreach (Transform child in tr.children)
				{
					if (child.gameObject.active)
					{
						child.gameObject.Collect(list, true);
					}
				}
			}
		}

		/// <summary>
		/// A tag that is not defined simply matches nothing here and gives an empty array, unlike
		/// Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Host.LiveObjects())
			{
				if (go.tagName == tag && go.activeInHierarchy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		internal override string GetName()
		{
			return go.name;
		}

		internal override void SetName(string value)
		{
			go.name = value;
		}

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		// Fixes what a member-by-member copy shares with its source.
		internal virtual void OnCloned()
		{
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub: turning it off or on calls no OnDisable or OnEnable, which
		/// Unity does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal int guiDepth;
		internal Action[] callbacks;
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		internal Vector3 localScl = Vector3.one;

		// World position: the parent's position plus the local offset (no rotation or scale is applied).
		public Vector3 position
		{
			// Unity also applies each parent's rotation and scale to the local offset, so results
			// differ from Unity under a rotated or scaled parent.
			get { return parentTransform == null ? localPos : parentTransform.position + localPos; }
			set { localPos = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = p;
			if (p != null)
			{
				p.children.Add(this);
				if (p.gameObject.isPrefab && !gameObject.isPrefab)
				{
					Host.MakePrefab(gameObject);
				}
			}
			if (worldPositionStays)
			{
				position = world;
			}
		}

		public void Translate(Vector3 translation)
		{
			position = position + translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		/// <summary>
		/// relativeTo is ignored; as this stub keeps no rotation, Self and World give the same
		/// move, which matches Unity only for objects with no rotation.
		/// </summary>
		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Translate(new Vector3(x, y, z));
		}
	}

	public enum Space
	{
		World,
		Self
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}
}
