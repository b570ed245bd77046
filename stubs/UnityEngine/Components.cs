// Stand-in for the Unity engine (UnityEngine), which can't be had here: Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A part of a GameObject; most members forward to it.</summary>
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public bool CompareTag(string tag) { return go.tag == tag; }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }

		public AudioSource audio { get { return go.audio; } }
		public Animation animation { get { return go.animation; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Camera camera { get { return go.camera; } }
	}

	/// <summary>A component that can be switched on and off.</summary>
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (value == enabledFlag) return;
				enabledFlag = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null) Engine.EnabledChanged(mb);
			}
		}
	}

	/// <summary>Base of every script; the engine finds its lifecycle methods by reflection.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableCalled;

		/// <summary>Runs the first step at once; the rest in the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }

		public void StopAllCoroutines() { Coroutine.StopAll(this); }

		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>Position, rotation and scale relative to the parent; children move with it.</summary>
	public class Transform : Component
	{
		internal Vector3 localPositionRaw;
		internal Quaternion localRotationRaw = Quaternion.identity;
		internal Vector3 localScaleRaw = Vector3.one;
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		internal Transform() { }

		public Vector3 localPosition { get { return localPositionRaw; } set { localPositionRaw = value; } }
		public Vector3 localScale { get { return localScaleRaw; } set { localScaleRaw = value; } }
		public Vector3 localEulerAngles { get { return localRotationRaw.eulerAngles; } set { localRotationRaw = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return _parent == null ? localPositionRaw : _parent.TransformPoint(localPositionRaw); }
			set { localPositionRaw = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotationRaw : _parent.rotation * localRotationRaw; }
			set { localRotationRaw = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent == null ? localScaleRaw : Vector3.Scale(_parent.lossyScale, localScaleRaw); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index outside 0..childCount-1 throws the list's ArgumentOutOfRangeException in this
		/// stub, while Unity throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Setting it keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (ReferenceEquals(value, _parent)) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				Engine.ChangeTree(go, delegate { SetParentRaw(value); });
				position = pos;
				rotation = rot;
				localScaleRaw = value == null ? scale : Divide(scale, value.lossyScale);
			}
		}

		/// <summary>A child by name (inactive ones too), or a path of names separated by '/'.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(delegate(Transform c) { return c.name == part; });
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		internal void SetParentRaw(Transform p)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
		}

		/// <summary>This object and all below it, parents before children.</summary>
		internal List<GameObject> Tree()
		{
			List<GameObject> list = new List<GameObject>();
			list.Add(go);
			foreach (Transform c in children) list.AddRange(c.Tree());
			return list;
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = localPositionRaw + localRotationRaw * Vector3.Scale(localScaleRaw, p);
			return _parent == null ? r : _parent.TransformPoint(r);
		}

		internal Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 p = (_parent == null ? w : _parent.InverseTransformPoint(w)) - localPositionRaw;
			return Divide(Quaternion.Inverse(localRotationRaw) * p, localScaleRaw);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}
}
