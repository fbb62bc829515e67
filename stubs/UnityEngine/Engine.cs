// Stand-in for the Unity host, written for this project: the scene list, one frame of 1/60 s,
// the input of the frame, prefabs, copies, destroys and messages. The host (example/, tests)
// drives it; Unity's own API is in the other files of this folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Routine
		{
			public IEnumerator body;
			public int frame;
			public float until;
		}

		static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly Dictionary<string, int> buttonsDown = new Dictionary<string, int>();
		internal static readonly HashSet<int> mouseButtons = new HashSet<int>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<Collider> colliders = new List<Collider>();
		internal static bool collidersDirty;
		internal static int pendingLevel = -1;
		internal static int loadedLevel = -1;
		/// <summary>
		/// Seeded with 0, so Random.Range gives the same numbers on every run and after each Reset,
		/// unlike Unity's random, which starts from a different seed each time.
		/// </summary>
		internal static System.Random random = new System.Random(0);

		internal static int frameCount { get; private set; }

		// Every line logged by the game and the stand-ins, in order (cleared by Reset).
		public static readonly List<string> log = new List<string>();

		// The scene list in build order: a scene is the code that creates its objects.
		public static void AddLevel(string name, Action build)
		{
			levels.Add(new KeyValuePair<string, Action>(name, build));
		}

		internal static int LevelIndex(string name)
		{
			return levels.FindIndex(l => l.Key == name);
		}

		internal static string LevelName(int index)
		{
			return index >= 0 && index < levels.Count ? levels[index].Key : "";
		}

		internal static int LevelCount { get { return levels.Count; } }

		public static void SetAxis(string name, float value) { axes[name] = value; }

		// A button pressed now is down in the next frame only.
		public static void SetButton(string name, bool held)
		{
			if (held && !buttonsDown.ContainsKey(name)) buttonsDown[name] = frameCount + 1;
			if (!held) buttonsDown.Remove(name);
		}

		public static void SetMouseButton(int button, bool held)
		{
			if (held) mouseButtons.Add(button); else mouseButtons.Remove(button);
		}

		// A prefab (asset), marked once built, leaves the scene with its children: it is never
		// started, updated, found, simulated or unloaded.
		public static void SetPrefab(GameObject go)
		{
			foreach (Transform t in Tree(go.transform)) objects.Remove(t.gameObject);
			collidersDirty = true;
		}

		// A clean start: no scene, no saved prefs, no input, timeScale 1.
		public static void Reset()
		{
			Unload();
			PlayerPrefs.prefs.Clear();
			axes.Clear();
			buttonsDown.Clear();
			mouseButtons.Clear();
			pendingLevel = -1;
			loadedLevel = -1;
			Time.timeScale = 1f;
			random = new System.Random(0);
			log.Clear();
		}

		static void Unload()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			destroys.Clear();
			Physics.Clear();
		}

		public static void Frame()
		{
			frameCount++;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;

			if (pendingLevel >= 0)
			{
				Unload();
				loadedLevel = pendingLevel;
				pendingLevel = -1;
				levels[loadedLevel].Value();
			}

			// Start, also for behaviours created during this pass.
			bool started = true;
			while (started)
			{
				started = false;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (mb.started || !mb.enabled || mb.destroyed) continue;
					mb.started = true;
					Call(mb, "Start", null);
					started = true;
				}
			}

			foreach (MonoBehaviour mb in Behaviours())
				if (Runs(mb)) Call(mb, "Update", null);

			foreach (MonoBehaviour mb in Behaviours())
			{
				foreach (Routine r in mb.routines.ToArray())
				{
					if (mb.destroyed || !mb.gameObject.activeInHierarchy) break;
					if (frameCount > r.frame && Time.time >= r.until && mb.routines.Contains(r)) Step(mb, r);
				}
			}

			foreach (MonoBehaviour mb in Behaviours())
				if (Runs(mb)) Call(mb, "LateUpdate", null);

			// Physics advances once per frame, after LateUpdate, unlike Unity, which steps physics
			// in its fixed-timestep loop before Update.
			Physics.Step();
			Camera.Visibility();

			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
			{
				if (d.Value > Time.time) continue;
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
		}

		// Enabled, started and still on an active object (an earlier call may have switched it off).
		static bool Runs(MonoBehaviour mb)
		{
			return mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			}
			return list;
		}

		internal static void Step(MonoBehaviour mb, Routine r)
		{
			bool more;
			try
			{
				more = r.body.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				more = false;
			}
			if (!more)
			{
				mb.routines.Remove(r);
				return;
			}
			r.frame = frameCount;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.until = wait != null ? Time.time + wait.seconds : 0f;
		}

		internal static List<Component> FindComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found;
		}

		// The transform and all its descendants, parents first.
		internal static List<Transform> Tree(Transform root)
		{
			List<Transform> list = new List<Transform> { root };
			for (int i = 0; i < list.Count; i++) list.AddRange(list[i].children);
			return list;
		}

		internal static List<Collider> Colliders()
		{
			if (collidersDirty)
			{
				colliders.Clear();
				foreach (GameObject go in objects)
					foreach (Component c in go.components)
						if (c is Collider) colliders.Add((Collider)c);
				collidersDirty = false;
			}
			return colliders.FindAll(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform t in Tree(go.transform))
				{
					foreach (Component c in t.gameObject.components) DestroyComponent(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parent_ != null) go.transform.parent_.children.Remove(go.transform);
			}
			else if (!(obj is Transform))
			{
				DestroyComponent((Component)obj);
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			collidersDirty = true;
		}

		static void DestroyComponent(Component c)
		{
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) mb.routines.Clear();
		}

		// Calls the method of that name, of any access, on each behaviour of the object.
		internal static bool Send(GameObject go, string name, object value)
		{
			// When no behaviour has the method, Send returns false and logs nothing, whereas
			// Unity's SendMessage by default logs an error for a message with no receiver.
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				received |= Call(mb, name, value);
			}
			return received;
		}

		// An exception in a script is logged and the frame goes on, as in Unity.
		internal static bool Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}

		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			}
			methods[key] = found;
			return found;
		}

		// Copies the hierarchy with its components: references inside the copied hierarchy point
		// to the copies, arrays and [Serializable] classes are copied, other references shared.
		// Behaviours keep their public and [SerializeField] fields, as Unity serializes them.
		internal static GameObject Copy(GameObject original, Vector3 position)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject root = Clone(original, map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = position;
			collidersDirty = true;
			return root;
		}

		static GameObject Clone(GameObject original, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(original.name);
			go.tag = original.tag;
			go.layer = original.layer;
			go.SetActive(original.activeSelf);
			map[original] = go;
			map[original.transform] = go.transform;
			foreach (Component c in original.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in original.transform.children)
			{
				GameObject childCopy = Clone(child.gameObject, map);
				childCopy.transform.parent_ = go.transform;
				go.transform.children.Add(childCopy.transform);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly != typeof(Engine).Assembly) return value;
			object instance = Activator.CreateInstance(type, true);
			CopyFields(value, instance, map);
			return instance;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Fixed at 1/60 s, so every frame has the same length whatever real time passes; in Unity
		/// this is the real time the last frame took.
		/// </summary>
		public static float unscaledDeltaTime { get { return 1f / 60f; } }
	}

	public static class Input
	{
		public static float GetAxis(string axisName)
		{
			float value;
			return Engine.axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetButtonDown(string buttonName)
		{
			int frame;
			return Engine.buttonsDown.TryGetValue(buttonName, out frame) && frame == Engine.frameCount;
		}

		public static bool GetMouseButton(int button) { return Engine.mouseButtons.Contains(button); }
	}

	public static class Application
	{
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.LevelName(Engine.loadedLevel); } }

		// The level is loaded at the start of the next frame.
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Engine.LevelCount)
				Debug.LogError("Level " + index + " couldn't be loaded");
			else
				Engine.pendingLevel = index;
		}

		public static void LoadLevel(string name)
		{
			int index = Engine.LevelIndex(name);
			if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded");
			else Engine.pendingLevel = index;
		}

		/// <summary>
		/// Only logs the URL, where Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	// Kept in memory for the program's run.
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }

		public static int GetInt(string key)
		{
			object value;
			return prefs.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		public static string GetString(string key)
		{
			object value;
			return prefs.TryGetValue(key, out value) && value is string ? (string)value : "";
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write("" + message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }

		static void Write(string line)
		{
			Engine.log.Add(line);
			Console.WriteLine(line);
		}
	}

	public static class Random
	{
		// The maximum is excluded.
		public static int Range(int min, int max) { return max <= min ? min : Engine.random.Next(min, max); }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is a fixed 800 by 480, unlike Unity, which reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}
}
