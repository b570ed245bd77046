// Stand-in for the Unity engine (UnityEngine), which can't be had here: Object (Unity null, Destroy, Instantiate, Find), ScriptableObject, attributes, SendMessageOptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of everything the engine owns; a destroyed object compares equal to null.</summary>
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Takes effect at the end of the frame, or once `t` seconds of game time have passed.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		/// <summary>Keeps the object's root GameObject (with its children) across scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			// A child object here marks its root GameObject as kept, so the whole hierarchy
			// survives. Unity applies DontDestroyOnLoad only to root GameObjects or components on
			// them, and warns otherwise.
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, null, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject go = comp != null ? comp.gameObject : original as GameObject;
			if (go == null)
			{
				// An original that is not a GameObject or component, such as a ScriptableObject,
				// is copied shallowly here, so its arrays, lists and nested class instances stay
				// shared with the original. Unity copies such an object's serialized fields into
				// new instances.
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = Cloner.CloneTree(go, map);
			clone.name = go.name + "(Clone)";
			if (position.HasValue || go.transform.parent != null)
			{
				clone.transform.position = position.HasValue ? position.Value : go.transform.position;
				clone.transform.rotation = position.HasValue ? rotation : go.transform.rotation;
			}
			foreach (GameObject g in clone.transform.Tree()) Engine.Activate(g);
			return (Object)map[original];
		}

		/// <summary>Live objects of that type (GameObjects, or components of active GameObjects), in an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.LiveActive())
			{
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	/// <summary>A data asset; made with CreateInstance or loaded by Resources.</summary>
	public class ScriptableObject : Object
	{
		/// <summary>
		/// The instance is only constructed here, with no Awake or OnEnable call; Unity calls both
		/// when CreateInstance makes a ScriptableObject.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Cloner.New(type); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is discarded here, while Unity keeps it and exposes it through the
		/// componentMenu property.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}

	/// <summary>Instantiate's copying, following Unity's serialization rules for game classes.</summary>
	static class Cloner
	{
		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
		}

		/// <summary>Builds the copy of a hierarchy (objects, then fields), filling map original -> copy.</summary>
		internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			List<GameObject> sources = src.transform.Tree();
			foreach (GameObject s in sources)
			{
				GameObject g = new GameObject(s.name);
				g.tag = s.tag;
				g.layer = s.layer;
				g.activeFlag = s.activeFlag;
				Transform st = s.transform, gt = g.transform;
				gt.localPositionRaw = st.localPositionRaw;
				gt.localRotationRaw = st.localRotationRaw;
				gt.localScaleRaw = st.localScaleRaw;
				if (s != src) gt.SetParentRaw((Transform)map[st.parent]);
				map[s] = g;
				map[st] = gt;
				foreach (Component c in s.components)
				{
					if (c is Transform) continue;
					Component copy = (Component)New(c.GetType());
					copy.go = g;
					g.components.Add(copy);
					map[c] = copy;
				}
			}
			foreach (GameObject s in sources)
				foreach (Component c in s.components)
				{
					if (c is Transform) continue;
					Component copy = (Component)map[c];
					foreach (FieldInfo f in Fields(c.GetType())) f.SetValue(copy, Copy(f.GetValue(c), map));
					Behaviour b = c as Behaviour;
					if (b != null) ((Behaviour)copy).enabledFlag = b.enabledFlag;
				}
			return (GameObject)map[src];
		}

		static bool IsStub(Type t) { return t.Assembly == stubs; }

		static bool IsCore(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static bool IsDeepClass(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (IsStub(t)) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		/// <summary>Whether Unity would serialize a value of this type (game classes copy only these).</summary>
		static bool Serializable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
			return IsDeepClass(t);
		}

		/// <summary>Stub classes: every instance field; game classes: public or [SerializeField], not [NonSerialized].</summary>
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; !IsCore(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					if (IsStub(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))) list.Add(f);
				}
			result = list.ToArray();
			fieldCache[type] = result;
			return result;
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
				return na;
			}
			if (IsList(t))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) nl.Add(Copy(item, map));
				return nl;
			}
			if (!IsDeepClass(t)) return v;
			object n = New(t);
			foreach (FieldInfo f in Fields(t)) f.SetValue(n, Copy(f.GetValue(v), map));
			return n;
		}
	}
}
