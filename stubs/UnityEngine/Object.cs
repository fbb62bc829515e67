// Stand-in for Unity 4's UnityEngine, written for this project from its callers: the object model
// (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform). Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		[NonSerialized] internal bool destroyed;
		static int count;
		internal readonly int id = ++count;

		public virtual string name { get { return _name; } set { _name = value; } }

		// A destroyed object compares equal to null and is false as a bool, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object o) { return o is Object && this == (Object)o; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj) Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied here, so passing a component throws an invalid cast.
			// Unity would clone the component's whole GameObject and return the copied component.
			return Engine.Copy((GameObject)original, ((GameObject)original).transform.position);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = Engine.Copy((GameObject)original, position);
			go.transform.rotation = rotation;
			return go;
		}

		// Components of the type on active objects, disabled ones included.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = Engine.FindComponents(type);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			// A deactivated object's coroutines stop.
			if (!value) foreach (MonoBehaviour mb in GetComponentsIn<MonoBehaviour>(true)) mb.routines.Clear();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed) return (T)c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsIn<T>(false).ToArray();
		}

		internal List<T> GetComponentsIn<T>(bool inactive) where T : Component
		{
			List<T> list = new List<T>();
			if (!inactive && !activeInHierarchy) return list;
			foreach (Component c in components)
				if (c is T && !c.destroyed) list.Add((T)c);
			foreach (Transform child in transform.children.ToArray())
				list.AddRange(child.gameObject.GetComponentsIn<T>(inactive));
			return list;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			// No Awake or OnEnable is called here. In Unity, AddComponent runs a new script's
			// Awake before it returns.
			Engine.collidersDirty = true;
			return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value)
		{
			if (!Engine.Send(this, methodName, value))
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object value)
		{
			bool received = false;
			foreach (Transform t in Engine.Tree(transform))
				received |= Engine.Send(t.gameObject, methodName, value);
			if (!received) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// This matches the whole name exactly. Unity also accepts a slash-separated path
			// through the hierarchy.
			foreach (GameObject go in Engine.objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub. Unity throws for an
			// undefined tag.
			return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObject_;

		public GameObject gameObject { get { return gameObject_; } internal set { gameObject_ = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.audio; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void BroadcastMessage(string methodName, object value) { gameObject.BroadcastMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field, so setting it calls nothing. Unity's enabled is a property that
		/// sends OnEnable or OnDisable when it changes.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;
		[NonSerialized] internal List<Engine.Routine> routines = new List<Engine.Routine>();

		// Runs the routine at once up to its first yield.
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Routine r = new Engine.Routine { body = routine };
			routines.Add(r);
			Engine.Step(this, r);
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A child's world position is its parent's plus its localPosition (no rotation or scale).
	public class Transform : Component
	{
		[NonSerialized] internal Transform parent_;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.position + localPosition; }
			set { localPosition = parent_ == null ? value : value - parent_.position; }
		}

		// Setting the parent keeps the world position.
		public Transform parent
		{
			get { return parent_; }
			set
			{
				Vector3 world = position;
				if (parent_ != null) parent_.children.Remove(this);
				parent_ = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
	}
}
