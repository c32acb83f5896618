// Stand-in for the Unity engine (UnityEngine): only the members the game's scripts call, doing the
// real work in plain .NET. The class Host at the end is not Unity API: it plays the engine's own part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		/// <summary>
		/// As in Unity, a destroyed object compares equal to null.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Copies the GameObject with its children and components; fields that point inside the
		/// original point at the copy's parts.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			// Every field of each copied component is copied, private and unmarked ones too, since
			// MemberwiseClone takes them all. Unity's Instantiate copies only serialized fields.
			var map = new Dictionary<Object, Object>();
			GameObject copy = ((original as Component)?.gameObject ?? original as GameObject).Copy(map);
			copy.name += "(Clone)";
			foreach (Component c in map.Values.OfType<Component>().ToList())
			{
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = f.GetValue(c);
						// A UnityEvent field gets a new empty event in the branch below, so even
						// listeners set on the original are dropped. Unity's copy keeps the
						// persistent ones.
						if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
						else if (value is Events.UnityEvent) f.SetValue(c, new Events.UnityEvent());
					}
				}
			}
			copy.Changed(false);
			return (T)map[original];
		}

		public static void Destroy(Object obj)
		{
			// Destruction happens here at once, with no OnDestroy call, and the cast throws for a
			// component. Unity's Destroy waits until the end of the frame, calls OnDestroy and
			// also takes components.
			var go = (GameObject)obj;
			if (go.activeInHierarchy) go.Walk(false);
			go.transform.parent?.children.Remove(go.transform);
			go.Drop();
		}

		/// <summary>
		/// Nothing to keep: scenes here are recorded, not loaded, so no load destroys anything.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return GameObject.world.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> world = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			// Every object here carries a RectTransform, where Unity gives a plain Transform
			// unless a UI part needs a RectTransform.
			components.Add(new RectTransform { gameObject = this });
			world.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			Changed(was);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			// A button carries an Image, as the editor's button does.
			if (c is UI.Button && GetComponent<UI.Image>() == null) AddComponent<UI.Image>();
			if (activeInHierarchy) (c as MonoBehaviour)?.Wake();
			return c;
		}

		internal void Changed(bool was)
		{
			if (was != activeInHierarchy) Walk(!was);
		}

		/// <summary>
		/// Wakes (Awake, OnEnable) or puts to sleep (OnDisable) this object and its active children.
		/// </summary>
		internal void Walk(bool on)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
			{
				if (on) b.Wake();
				else b.Sleep();
			}
			foreach (Transform child in transform.children.ToList())
			{
				if (child.gameObject.active) child.gameObject.Walk(on);
			}
		}

		internal GameObject Copy(Dictionary<Object, Object> map)
		{
			var go = new GameObject(name) { active = active };
			map[this] = go;
			map[transform] = go.transform;
			go.transform.localScale = transform.localScale;
			go.transform.localPosition = transform.localPosition;
			((RectTransform)go.transform).anchoredPosition = ((RectTransform)transform).anchoredPosition;
			foreach (Component c in components.Skip(1))
			{
				Component k = c.Clone();
				go.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in transform.children)
			{
				Transform t = child.gameObject.Copy(map).transform;
				t.parent = go.transform;
				go.transform.children.Add(t);
			}
			return go;
		}

		internal void Drop()
		{
			destroyed = true;
			world.Remove(this);
			components.ForEach(c => c.destroyed = true);
			transform.children.ToList().ForEach(c => c.gameObject.Drop());
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal virtual Component Clone() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		bool awoken, started;

		internal override Component Clone()
		{
			var c = (MonoBehaviour)base.Clone();
			c.awoken = c.started = false;
			return c;
		}

		internal void Wake()
		{
			if (!awoken)
			{
				awoken = true;
				Call("Awake");
			}
			Call("OnEnable");
		}

		internal void Sleep()
		{
			Call("OnDisable");
			Host.coroutines.ForEach(c => c.stopped |= c.owner == this);
		}

		internal void Tick()
		{
			if (!started)
			{
				started = true;
				Call("Start");
			}
			Call("Update");
		}

		internal object Call(string method)
		{
			var key = (GetType(), method);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[key] = m;
			}
			try
			{
				return m?.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				// An exception thrown by a message goes on to the caller and ends that frame's
				// loop. Unity logs it and runs the other behaviours.
				ExceptionDispatchInfo.Throw(e.InnerException);
				throw;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Host.Start(this, routine, null);

		public Coroutine StartCoroutine(string methodName) => Host.Start(this, (IEnumerator)Call(methodName), methodName);

		public void StopCoroutine(string methodName)
		{
			Host.coroutines.ForEach(c => c.stopped |= c.owner == this && c.name == methodName);
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localScale = Vector3.one;
		public Vector3 localPosition;

		public Transform parent { get; internal set; }
		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		/// <summary>
		/// No position is adjusted on reparenting. Unity's SetParent keeps the world position by
		/// default.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			bool was = gameObject.activeInHierarchy;
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
			gameObject.Changed(was);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one => new Vector3(1, 1, 1);

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1, 1);
		public static Color red => new Color(1, 0, 0, 1);
	}

	public static class Time
	{
		internal static double now, realNow;
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal Func<bool> waiting;
		internal bool stopped;
	}

	public class YieldInstruction
	{
		internal Func<bool> waiting;
	}

	/// <summary>
	/// Waits in scaled time: a time scale of 0 holds it.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		public WaitForSeconds(float seconds)
		{
			double end = Time.now + seconds - 1e-6;
			waiting = () => Time.now < end;
		}
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		public WaitForSecondsRealtime(float seconds)
		{
			double end = Time.realNow + seconds - 1e-6;
			waiting = () => Time.realNow < end;
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	/// <summary>
	/// The setters of version, internetReachability and persistentDataPath are the host's, not
	/// Unity API.
	/// </summary>
	public static class Application
	{
		/// <summary>
		/// This starts at 0 here, where Unity's default is -1. Host.Frame treats any value of 0 or
		/// less as 60 frames a second.
		/// </summary>
		public static int targetFrameRate;
		public static string version { get; set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

		/// <summary>
		/// Sends OnApplicationQuit to every behaviour, then ends the player: Host.Run runs no more frames.
		/// </summary>
		public static void Quit()
		{
			GameObject.world.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList().ForEach(b => b.Call("OnApplicationQuit"));
			Host.quit = true;
		}
	}

	/// <summary>
	/// Reads a file under Resources/ beside the running program, of any extension; null when missing.
	/// </summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			var dir = new DirectoryInfo(Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path)));
			FileInfo file = dir.Exists ? dir.GetFiles(Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = Path.GetFileName(path);
			if (asset is TextAsset text) text.text = File.ReadAllText(file.FullName);
			return asset;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
	}

	/// <summary>
	/// The stand-in speaker: Play writes "♪ clip" to standard output.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			// isPlaying stays true after the clip would end, until Stop or Pause is called. In
			// Unity a non-looping clip sets it to false when done.
			isPlaying = true;
			Console.WriteLine("♪ " + clip?.name);
		}

		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void UnPause() => isPlaying = true;
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	public class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// Host side, not Unity API: runs frames of virtual time, presses keys, clears the world and fills
	/// a component's inspector fields as a scene file would.
	/// </summary>
	public static class Host
	{
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>
		/// True once Application.Quit has ended the player.
		/// </summary>
		public static bool quit { get; internal set; }

		/// <summary>
		/// One frame of 1/targetFrameRate seconds: Start where due, Update, then the coroutines.
		/// </summary>
		public static void Frame()
		{
			float step = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.deltaTime = step * Time.timeScale;
			Time.now += Time.deltaTime;
			Time.realNow += step;
			foreach (MonoBehaviour b in GameObject.world.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
			{
				if (b.gameObject.activeInHierarchy && !b.destroyed) b.Tick();
			}
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!c.stopped && !(c.waiting?.Invoke() ?? false)) Step(c);
			}
			coroutines.RemoveAll(c => c.stopped);
			Input.down.Clear();
		}

		public static void Run(float seconds)
		{
			for (double end = Time.realNow + seconds - 1e-6; !quit && Time.realNow < end;) Frame();
		}

		/// <summary>
		/// The key is down during the next frame.
		/// </summary>
		public static void Press(KeyCode key) => Input.down.Add(key);

		public static void Clear()
		{
			GameObject.world.Where(g => g.transform.parent == null).ToList().ForEach(Object.Destroy);
			coroutines.Clear();
			Time.now = Time.realNow = 0;
			Time.timeScale = 1;
			Input.down.Clear();
			quit = false;
		}

		public static GameObject Find(string name) => GameObject.world.FirstOrDefault(g => g.name == name);

		/// <summary>
		/// Gives each empty public UnityEngine.Object field a new child named after it: a GameObject,
		/// or one holding that component, filled the same way; other assets get a new object.
		/// </summary>
		public static void Fill(Component component)
		{
			foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.GetValue(component) as Object != null) continue;
				Object value;
				if (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))
				{
					var child = new GameObject(f.Name);
					child.transform.SetParent(component.transform);
					value = f.FieldType == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(f.FieldType) ? child.transform : child.AddComponent(f.FieldType);
					if (value is Component k && !(value is Transform)) Fill(k);
				}
				else
				{
					value = (Object)Activator.CreateInstance(f.FieldType, true);
					value.name = f.Name;
				}
				f.SetValue(component, value);
			}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			// A yielded value that is not a YieldInstruction, such as a nested coroutine, waits
			// only one frame here. Unity waits for the nested coroutine to end.
			if (c.routine.MoveNext()) c.waiting = (c.routine.Current as YieldInstruction)?.waiting;
			else c.stopped = true;
		}
	}
}
