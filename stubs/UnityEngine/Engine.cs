// Stand-in for the Unity engine's player loop and scenes. EngineHost is the host side that the start
// (example/) and the tests drive: it builds scenes through registered builders, sends the messages
// (Awake, Start, Update, OnTriggerStay, Invoke) by name as the engine does, and runs frames of 1/60 s
// of scaled time: Start, Update, due Invokes, animators, physics, then a pending scene load.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		class Invocation { public MonoBehaviour target; public string method; public float due; }

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static List<GameObject> objects = new List<GameObject>();
		static List<Invocation> invokes = new List<Invocation>();
		static bool loading;
		static string pendingScene;
		internal static string activeScene = "";
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysPending = new HashSet<KeyCode>();

		public const float FrameSeconds = 1f / 60f;

		/// <summary>The objects of the loaded scene (and those made since), in the order made.</summary>
		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(g => !g.isAsset); } }

		public static void RegisterScene(string name, Action build) { builders[name] = build; }

		/// <summary>An asset for Resources.Load; a GameObject given here leaves the scene (a prefab).</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			Resources.assets[path] = asset;
			GameObject go = asset as GameObject;
			if (go != null) MarkAsset(go.transform);
		}

		static void MarkAsset(Transform t)
		{
			t.gameObject.isAsset = true;
			objects.Remove(t.gameObject);
			foreach (Transform c in t.children) MarkAsset(c);
		}

		/// <summary>Unloads the scene and builds the named one now, then sends Awake.</summary>
		public static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (GameObject g in objects) g.isAsset = true;
			objects = new List<GameObject>();
			invokes = new List<Invocation>();
			activeScene = name;
			Time.timeSinceLevelLoad = 0f;
			loading = true;
			try { builders[name](); } finally { loading = false; }
			foreach (GameObject g in objects.ToList()) if (g.transform.parent == null && g.activeInHierarchy) Awaken(g.transform);
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		/// <summary>Escape and the like: down during the next frame only.</summary>
		public static void PressKey(KeyCode key) { keysPending.Add(key); }

		/// <summary>Forgets every object, invoke, asset and time (a fresh engine, for tests).</summary>
		public static void Reset()
		{
			objects = new List<GameObject>();
			invokes = new List<Invocation>();
			Resources.assets.Clear();
			Resources.placeholders.Clear();
			pendingScene = null;
			activeScene = "";
			Time.time = Time.timeSinceLevelLoad = Time.realtimeSinceStartup = Time.deltaTime = 0f;
			Time.timeScale = 1f;
			keysDown.Clear();
			keysPending.Clear();
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds / FrameSeconds);
			for (int i = 0; i < frames; i++) Step();
		}

		public static void Step()
		{
			Time.deltaTime = FrameSeconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.realtimeSinceStartup += FrameSeconds;
			keysDown.Clear();
			keysDown.UnionWith(keysPending);
			keysPending.Clear();

			foreach (Behaviour b in LiveBehaviours()) {
				if (b.started || !Live(b)) continue;
				b.started = true;
				Send(b, "Start");
			}
			foreach (Behaviour b in LiveBehaviours()) if (b.started && Live(b)) Send(b, "Update");

			List<Invocation> due;
			while ((due = invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).Take(1).ToList()).Count > 0) {
				invokes.Remove(due[0]);
				if (!due[0].target.gameObject.isAsset) Send(due[0].target, due[0].method);
			}

			foreach (Animator a in LiveComponents<Animator>()) a.Advance(Time.deltaTime);
			Physics.Step(Time.deltaTime, LiveComponents<Rigidbody>(), LiveComponents<Collider>().Where(c => c.enabled).ToList());

			if (pendingScene != null) LoadScene(pendingScene);
		}

		static List<Behaviour> LiveBehaviours() { return LiveComponents<Behaviour>().Where(b => b is MonoBehaviour).ToList(); }

		static List<T> LiveComponents<T>()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();
		}

		static bool Live(Behaviour b) { return b.enabled && !b.gameObject.isAsset && b.gameObject.activeInHierarchy; }

		internal static void Created(GameObject go) { objects.Add(go); }

		/// <summary>After an object became active (or was made or given a component at run time):
		/// Awake for the behaviours not yet awoken; a newly active animator starts its first clip.</summary>
		internal static void Activated(GameObject go, bool restartAnimators = false)
		{
			if (loading || go.isAsset) return;
			if (restartAnimators) foreach (Animator a in go.transform.GetComponentsInTree<Animator>()) a.Restart();
			Awaken(go.transform);
		}

		static void Awaken(Transform t)
		{
			if (!t.gameObject.activeInHierarchy) return;
			foreach (Behaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) {
				if (b.awoken) continue;
				b.awoken = true;
				Send(b, "Awake");
			}
			foreach (Transform c in t.children.ToList()) Awaken(c);
		}

		/// <summary>Calls the named method on the most derived class that declares it (private too),
		/// if it takes the given arguments.</summary>
		public static void Send(Component target, string method, params object[] args)
		{
			MethodInfo m;
			var key = (target.GetType(), method, args.Length);
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = target.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m == null) return;
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		/// <summary>Sends the message to every enabled behaviour on the object.</summary>
		internal static void SendToObject(GameObject go, string method, params object[] args)
		{
			foreach (Behaviour b in go.components.OfType<MonoBehaviour>().ToList())
				if (b.enabled && go.activeInHierarchy) Send(b, method, args);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new Invocation { target = target, method = method, due = Time.time + time });
		}

		internal static bool HasInvoke(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == target && (method == null || i.method == method));
		}

		internal static IEnumerable<T> GetComponentsInTree<T>(this Transform t)
		{
			return t.gameObject.components.OfType<T>().Concat(t.children.SelectMany(c => c.GetComponentsInTree<T>()));
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
		public static float timeSinceLevelLoad { get; internal set; }
		/// <summary>Unscaled seconds of frames run.</summary>
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keysDown.Contains(key); }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, OSXPlayer }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>Set by Quit; the host ends the program when it sees it.</summary>
		public static bool quitRequested;
		public static void Quit() { quitRequested = true; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

		/// <summary>The registered asset, else one blank placeholder per path: a Texture under
		/// texture/, a Material under material/.</summary>
		public static Object Load(string path)
		{
			Object a;
			if (assets.TryGetValue(path, out a)) return a;
			Type t = path.StartsWith("texture/") ? typeof(Texture) : path.StartsWith("material/") ? typeof(Material) : typeof(Object);
			return Placeholder(path, t);
		}

		public static T Load<T>(string path) where T : Object
		{
			Object a;
			if (assets.TryGetValue(path, out a) && a is T) return (T)a;
			return (T)Placeholder(path, typeof(T));
		}

		static Object Placeholder(string path, Type t)
		{
			Object p;
			if (!placeholders.TryGetValue((path, t), out p)) {
				p = (Object)Activator.CreateInstance(t);
				p.name = path;
				placeholders[(path, t)] = p;
			}
			return p;
		}

		public static void UnloadUnusedAssets() { }
	}

	public class Texture : Object { }
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class Material : Object { public Texture mainTexture; }

	public class Renderer : Component
	{
		public Material sharedMaterial = new Material();
		bool ownMaterial;
		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material {
			get {
				if (!ownMaterial) { sharedMaterial = (Material)Object.Clone(sharedMaterial); ownMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class Cloth : Component
	{
		public void ClearTransformMotion() { }
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public float volume = 1f;
		public float pitch = 1f;
		public AudioClip clip;
		public float time;
		public bool isPlaying { get; private set; }
		/// <summary>The last clip played with PlayOneShot (what the host can hear).</summary>
		public AudioClip lastOneShot { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { lastOneShot = c; }
	}

	/// <summary>No Android activity runs here: static fields read as null and calls do nothing.</summary>
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args) { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		public T GetStatic<T>(string fieldName) { return default(T); }
	}

	/// <summary>Preferences kept in a file whose path the host sets; Save writes it.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;
		static readonly System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;

		/// <summary>Host side: uses this file, reading what it holds.</summary>
		public static void SetFile(string path)
		{
			file = path;
			values.Clear();
			if (System.IO.File.Exists(path))
				foreach (string line in System.IO.File.ReadAllLines(path)) {
					int tab = line.IndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
		}

		public static void Save()
		{
			if (file != null) System.IO.File.WriteAllLines(file, values.Select(kv => kv.Key + "\t" + kv.Value));
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void SetInt(string key, int v) { values[key] = v.ToString(inv); }
		public static void SetFloat(string key, float v) { values[key] = v.ToString("R", inv); }
		public static void SetString(string key, string v) { values[key] = v.Replace("\n", " "); }
		public static int GetInt(string key, int def = 0) { int v; return values.ContainsKey(key) && int.TryParse(values[key], System.Globalization.NumberStyles.Integer, inv, out v) ? v : def; }
		public static float GetFloat(string key, float def = 0f) { float v; return values.ContainsKey(key) && float.TryParse(values[key], System.Globalization.NumberStyles.Float, inv, out v) ? v : def; }
		public static string GetString(string key, string def = "") { return values.ContainsKey(key) ? values[key] : def; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Loads at the end of the current frame.</summary>
		public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene }; }
	}
}
