// Stand-in for the Unity engine (UnityEngine), which can't be had here: GameObject (components, activation, tags, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		/// <summary>Every live GameObject (not a template, not destroyed) in creation order, inactive ones too.</summary>
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal static readonly List<GameObject> templates = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true, template, sleeping, keep;
		readonly Transform _transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public string tag { get; set; }
		public int layer { get; set; }
		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get { return activeFlag && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Sends OnEnable/OnDisable down the hierarchy (Awake on first activation).</summary>
		public void SetActive(bool value)
		{
			if (value != activeFlag) Engine.ChangeTree(this, delegate { activeFlag = value; });
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the [RequireComponent] types first when missing; the new component wakes at once on a live active object.</summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Cloner.New(componentType);
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) Engine.Wake(mb);
			return c;
		}

		/// <summary>The first component of that type; a destroyed object has none.</summary>
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			Collect(list, false, false);
			return list.ToArray();
		}

		/// <summary>Self first, then active descendants, depth first.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> list = new List<T>();
			Collect(list, true, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool children, bool includeInactive) where T : Component
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed) list.Add((T)c);
			if (!children) return;
			foreach (Transform child in _transform.children)
				if (includeInactive || child.gameObject.activeFlag) child.gameObject.Collect(list, true, includeInactive);
		}

		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, options); }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>The first live active object of that name.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in live)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return LiveActive().FindAll(delegate(GameObject go) { return go.tag == tag; }).ToArray();
		}

		/// <summary>A fresh list of the live objects that are active in the hierarchy.</summary>
		internal static List<GameObject> LiveActive()
		{
			return live.FindAll(delegate(GameObject go) { return go.activeInHierarchy; });
		}
	}
}
