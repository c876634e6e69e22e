// A stand-in for the game engine: Instantiate (copies a hierarchy as the engine's serializer does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	// Engine components are copied member by member; the project's behaviours are made anew (their
	// field initialisers run) and get the serialized fields (public or [SerializeField]) copied.
	// References into the source hierarchy (and a Button's wired calls) are remapped to the clone.
	static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			if (source == null)
			{
				// Objects that are not GameObjects or components are copied member by member, so
				// their array, list and class fields stay shared with the original, whereas the
				// engine copies them through its serializer.
				Object copy = (Object)CopyObject(original);
				copy.destroyed = false;
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneObject(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is MonoBehaviour)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
				else if (pair.Value is UI.Button)
				{
					((UI.Button)pair.Value).onClick = ((UI.Button)pair.Key).onClick.Copy(map);
				}
			}
			root.SetName(source.name + "(Clone)");
			if (parent != null)
			{
				root.tr.SetParent(parent, false);
			}
			if (placed)
			{
				root.tr.position = position;
			}
			Host.RegisterTree(root);
			return map[original];
		}

		static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, true);
			go.tag = source.tag;
			go.active = source.activeSelf;
			map[source] = go;
			foreach (Component c in source.components)
			{
				if (c.destroyed)
				{
					continue;
				}
				Component copy;
				if (c is MonoBehaviour)
				{
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					((Behaviour)copy).enabled = ((Behaviour)c).enabled;
				}
				else
				{
					// Engine components get the same shallow copy, so any array or list field is
					// one instance shared by the source and the clone.
					copy = (Component)CopyObject(c);
					copy.OnCloned();
				}
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
				if (c is Transform)
				{
					Transform t = (Transform)copy;
					t.children = new List<Transform>();
					t.parentTransform = parent;
					if (parent != null)
					{
						parent.children.Add(t);
					}
					go.tr = t;
				}
			}
			foreach (Transform child in source.tr.children)
			{
				if (!child.gameObject.destroyed)
				{
					CloneObject(child.gameObject, go.tr, map);
				}
			}
			return go;
		}

		static object CopyObject(object o)
		{
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		}

		// The serialized fields of a project behaviour, down to MonoBehaviour.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serialized(f.FieldType, false))
					{
						continue;
					}
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
			}
		}

		// What the engine's serializer keeps: primitives, enums, strings, engine objects, engine
		// structs, [Serializable] project types, and one-dimensional arrays and Lists of those.
		static bool Serialized(Type t, bool element)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return !element && t.GetArrayRank() == 1 && Serialized(t.GetElementType(), true);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return !element && Serialized(t.GetGenericArguments()[0], true);
			}
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || !t.IsSerializable)
			{
				return false;
			}
			return t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
			{
				return null;
			}
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (v is string || t.IsValueType)
			{
				return v;
			}
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++)
				{
					a.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				}
				return a;
			}
			if (!Serialized(t, false))
			{
				return v;
			}
			IList list = v as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map, depth));
				}
				return copy;
			}
			if (depth >= 7)
			{
				return null;
			}
			// Unlike the engine, a nested serializable object is made without running its
			// constructor or field initialisers, and every field is carried over from the source,
			// private and [NonSerialized] ones included.
			object fresh = FormatterServices.GetUninitializedObject(t);
			foreach (FieldInfo f in AllFields(t))
			{
				f.SetValue(fresh, f.IsNotSerialized ? f.GetValue(v) : CopyValue(f.GetValue(v), map, depth + 1));
			}
			return fresh;
		}

		static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					yield return f;
				}
			}
		}
	}
}
