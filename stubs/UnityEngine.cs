// Stand-in for the Unity engine (UnityEngine): a plain host that runs the game's scripts as Unity
// runs them, with only the members this project uses. Nothing is drawn; Player/ drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

[assembly: InternalsVisibleTo("Player")]

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }
	public enum KeyCode { Escape, PageUp, PageDown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, Dutch, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish }

	public class Object {
		string objectName = "";
		internal bool destroyed;
		public virtual string name { get => objectName; set => objectName = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
		public static void Destroy(Object obj, float t = 0f) { if (!(obj is null)) Engine.destroys.Add((obj, Time.time + t)); }
		public static void DontDestroyOnLoad(Object target) {
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, inScene, keep;
		internal string art;
		public string tag = "Untagged";
		public Transform transform { get; }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool scene) {
			this.name = name;
			inScene = scene;
			transform = new Transform { go = this };
			components.Add(transform);
			if (scene) Engine.objects.Add(this);
		}
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Reactivating only runs Awake for components that have not had it; this stub never calls
		/// OnEnable or OnDisable, unlike Unity, which calls them when an object is activated or
		/// deactivated.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
			if (value && inScene && Engine.building == 0) Engine.AwakeTree(this);
		}
		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (inScene && Engine.building == 0 && activeInHierarchy) Engine.Awake(c);
			return c;
		}
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool found = false;
			foreach (var c in components.OfType<MonoBehaviour>().ToArray()) {
				var m = Engine.Method(c.GetType(), methodName, 1) ?? Engine.Method(c.GetType(), methodName, 0);
				if (m == null) continue;
				found = true;
				try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		// Finds an active object by name, or by a "Parent/Child" path.
		public static GameObject Find(string name) {
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			foreach (var go in Engine.objects.ToArray()) {
				if (go.name != first || !go.activeInHierarchy) continue;
				if (slash < 0) return go;
				var t = go.transform.Find(name.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object {
		internal GameObject go;
		internal bool awoken, started;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() where T : class => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public static void print(object message) => Debug.Log(message);
		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName, 0).Invoke(this, null));
		/// <summary>
		/// Returns nothing in this stub, unlike Unity's StartCoroutine, which returns a Coroutine
		/// handle.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			var c = new Engine.Coroutine { owner = this, routine = routine };
			if (Engine.Step(c)) Engine.coroutines.Add(c);
		}
	}

	public class Transform : Component {
		Transform parentT;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		// Unity keeps the world position, rotation and scale when the parent changes.
		public Transform parent {
			get => parentT;
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentLocal(value);
				position = p;
				rotation = r;
				var ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}
		internal void SetParentLocal(Transform value) {
			parentT?.children.Remove(this);
			parentT = value;
			value?.children.Add(this);
		}
		public Vector3 position {
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 TransformPoint(Vector3 p) {
			var v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			var v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}
		// Looks for a child by name, or by a "Child/Grandchild" path; inactive children count.
		public Transform Find(string path) {
			var t = this;
			foreach (var part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}
		internal IEnumerable<Transform> Children => children;
		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 worldPosition) {
			var d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}
	}

	// The host's side of the engine: scenes, the frame loop, Instantiate and Destroy.
	public static class Engine {
		internal class Coroutine { public MonoBehaviour owner; public IEnumerator routine; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
		internal static int building;
		internal static string pendingScene;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static string SceneName { get; private set; }

		// Clears every object, DontDestroyOnLoad ones too, and the clock, input and screen.
		public static void Reset() {
			foreach (var go in objects.ToArray()) Kill(go);
			objects.Clear();
			coroutines.Clear();
			destroys.Clear();
			pendingScene = null;
			Time.time = 0f;
			Input.Clear();
			Screen.SetResolution(720, 1280, false);
		}

		public static void LoadScene(string name) {
			foreach (var go in objects.Where(o => o.transform.parent == null && !o.keep).ToArray()) Kill(go);
			coroutines.RemoveAll(c => c.owner.destroyed);
			if (!scenes.TryGetValue(name, out var build)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			SceneName = name;
			Build(build);
		}

		// Runs a builder with Awake held back, then wakes everything it made, as a scene load does.
		public static void Build(Action build) {
			int before = objects.Count;
			building++;
			try { build(); } finally { building--; }
			foreach (var go in objects.Skip(before).Where(o => o.transform.parent == null).ToArray()) AwakeTree(go);
		}

		/// <summary>
		/// A frame here runs Start, Update, coroutines, LateUpdate and OnGUI once each, with no
		/// FixedUpdate or OnEnable step, unlike Unity's player loop, which has both and may call
		/// OnGUI several times a frame.
		/// </summary>
		public static void Frame() {
			foreach (var b in Ready()) {
				if (b.started) continue;
				b.started = true;
				Call(b, "Start");
			}
			foreach (var b in Ready()) Call(b, "Update");
			foreach (var c in coroutines.ToArray()) {
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
				(c.routine.Current as WWW)?.Wait();
				if (!Step(c)) coroutines.Remove(c);
			}
			foreach (var b in Ready()) Call(b, "LateUpdate");
			GUI.labels.Clear();
			foreach (var b in Ready()) Call(b, "OnGUI");
			foreach (var d in destroys.Where(d => d.due <= Time.time).ToArray()) {
				destroys.Remove(d);
				if (d.obj is GameObject g) Kill(g);
				else if (d.obj is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
			}
			if (pendingScene != null) {
				var name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
			Time.time += Time.deltaTime;
			Input.Clear();
		}

		static IEnumerable<MonoBehaviour> Ready() {
			foreach (var go in objects.ToArray())
				foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
					if (b.awoken && b.enabled && !b.destroyed && go.activeInHierarchy) yield return b;
		}

		internal static bool Step(Coroutine c) {
			try { return c.routine.MoveNext(); }
			catch (Exception e) { LogException(c.owner, "coroutine", e); return false; }
		}

		static void Call(MonoBehaviour b, string name) {
			var m = Method(b.GetType(), name, 0);
			if (m == null) return;
			try { m.Invoke(b, null); }
			catch (TargetInvocationException e) { LogException(b, name, e.InnerException); }
		}

		static void LogException(MonoBehaviour b, string where, Exception e) {
			var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + b.GetType().Name + "." + where + ", " + at + ")");
		}

		internal static MethodInfo Method(Type type, string name, int parameters) {
			if (methods.TryGetValue((type, name, parameters), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
			return methods[(type, name, parameters)] = m;
		}

		internal static void Awake(Component c) {
			if (c.awoken) return;
			c.awoken = true;
			if (c is MonoBehaviour b) Call(b, "Awake");
		}

		internal static void AwakeTree(GameObject go) {
			if (!go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray()) Awake(c);
			foreach (var child in go.transform.Children.ToArray()) AwakeTree(child.gameObject);
		}

		/// <summary>
		/// Destroyed objects get no OnDestroy or OnDisable call in this stub, unlike Unity, which
		/// sends OnDestroy to each script on a destroyed object.
		/// </summary>
		static void Kill(GameObject go) {
			if (go.destroyed) return;
			foreach (var child in go.transform.Children.ToArray()) Kill(child.gameObject);
			go.transform.SetParentLocal(null);
			go.destroyed = true;
			foreach (var c in go.components) c.destroyed = true;
			objects.Remove(go);
		}

		internal static Object Clone(Object original, Vector3 position, Quaternion rotation) {
			var source = original as GameObject ?? ((Component)original).gameObject;
			var copy = CloneTree(source, null);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			AwakeTree(copy);
			return original is Component c ? copy.components[source.components.IndexOf(c)] : (Object)copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent) {
			var go = new GameObject(source.name) { tag = source.tag, art = source.art, active = source.active };
			go.transform.SetParentLocal(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (var c in source.components.Skip(1)) {
				// A shallow memberwise copy: reference fields such as lists and arrays stay shared
				// with the source component, and references to objects inside the copied tree
				// still point at the source, unlike Unity's Instantiate, which copies serialized
				// arrays and lists and points in-tree references at the clone.
				var copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
				copy.go = go;
				copy.awoken = copy.started = false;
				go.components.Add(copy);
			}
			foreach (var child in source.transform.Children.ToArray()) CloneTree(child.gameObject, go.transform);
			return go;
		}

		internal static IEnumerable<T> Active<T>() where T : class =>
			objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());
	}

	public static class Time {
		/// <summary>
		/// Fixed at 1/30 s in this stub, so each Frame advances Time.time by the same step, unlike
		/// Unity, where deltaTime follows each frame's real length.
		/// </summary>
		public static float deltaTime => 1f / 30f;
		public static float time { get; internal set; }
	}

	public static class Screen {
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		/// <summary>
		/// The fullscreen argument is ignored in this stub; Unity applies it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public struct Touch {
		public Vector2 position;
	}

	// Input holds one frame's state, set by the host before the frame runs and cleared after it.
	public static class Input {
		internal static Vector3 mouse;
		internal static bool down, up;
		internal static Vector2 mouseDelta;
		internal static float scroll;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static Touch[] touches = new Touch[0];
		internal static void Clear() {
			down = up = false;
			mouseDelta = new Vector2(0f, 0f);
			scroll = 0f;
			keys.Clear();
			touches = new Touch[0];
		}
		public static Vector3 mousePosition => mouse;
		/// <summary>
		/// Only the left button (0) ever reports here, unlike Unity, which reports the right and
		/// middle buttons too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		/// <summary>
		/// An axis name not listed gives 0 in this stub, unlike Unity, which throws an
		/// ArgumentException for an axis not set up in the input settings.
		/// </summary>
		public static float GetAxis(string axisName) {
			switch (axisName) {
			case "Mouse X": return mouseDelta.x * 0.1f;
			case "Mouse Y": return mouseDelta.y * 0.1f;
			case "Mouse ScrollWheel": return scroll;
			default: return 0f;
			}
		}
	}

	public static class Application {
		public static void LoadLevel(string name) => Engine.pendingScene = name;
		/// <summary>
		/// Always reports a local network in this stub, unlike Unity, which reports the device's
		/// real connection.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Only prints the URL in this stub; Unity opens it with the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
		public static SystemLanguage systemLanguage {
			get {
				var culture = CultureInfo.CurrentCulture;
				if (culture.Name.StartsWith("zh")) return culture.Name == "zh-TW" || culture.Name == "zh-HK" || culture.Name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				var english = culture.TwoLetterISOLanguageName == "iv" ? "English" : new CultureInfo(culture.TwoLetterISOLanguageName).EnglishName;
				return Enum.TryParse(english, out SystemLanguage language) ? language : SystemLanguage.English;
			}
		}
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	// Kept in PlayerPrefs.txt in the working folder, one "key=value" a line, written on each Set.
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static Dictionary<string, string> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists("PlayerPrefs.txt"))
					foreach (var line in File.ReadAllLines("PlayerPrefs.txt")) {
						int eq = line.IndexOf('=');
						if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
					}
				return values;
			}
		}
		static void Save() => File.WriteAllLines("PlayerPrefs.txt", Values.Select(kv => kv.Key + "=" + kv.Value));
		public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;
		public static float GetFloat(string key) => Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0f;
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); Save(); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	// Prefabs are text files Resources/<path>.prefab beside the program: one line an object, its path
	// under the root ("." for the root; "quoted" when it has spaces), its components, then optionally
	// "pos X Y Z" and "scale X Y Z". A '#' starts a comment.
	public static class Resources {
		static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
		public static Object Load(string path) {
			if (loaded.TryGetValue(path, out var prefab)) return prefab;
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
			if (!File.Exists(file)) return null;
			var root = new GameObject(Path.GetFileName(path), false) { art = path };
			foreach (var raw in File.ReadAllLines(file)) {
				var line = raw.Split('#')[0].Trim();
				if (line.Length == 0) continue;
				string objectPath;
				if (line[0] == '"') {
					int close = line.IndexOf('"', 1);
					objectPath = line.Substring(1, close - 1);
					line = line.Substring(close + 1);
				} else {
					objectPath = line.Split(' ')[0];
					line = line.Substring(objectPath.Length);
				}
				var go = objectPath == "." ? root : Child(root, objectPath, path);
				var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < words.Length; i++) {
					if (words[i] == "pos" || words[i] == "scale") {
						var v = new Vector3(Number(words[i + 1]), Number(words[i + 2]), Number(words[i + 3]));
						if (words[i] == "pos") go.transform.localPosition = v; else go.transform.localScale = v;
						i += 3;
					} else go.AddComponent(ComponentType(words[i]));
				}
			}
			return loaded[path] = root;
		}
		static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
		static GameObject Child(GameObject root, string objectPath, string path) {
			var t = root.transform;
			foreach (var part in objectPath.Split('/')) {
				var next = t.Find(part);
				if (next == null) {
					next = new GameObject(part, false) { art = path + "/" + objectPath }.transform;
					next.SetParentLocal(t);
				}
				t = next;
			}
			return t.gameObject;
		}
		static Type ComponentType(string name) =>
			Type.GetType("UnityEngine." + name) ?? Type.GetType("UnityEngine.UI." + name) ?? Assembly.Load("Assembly-CSharp").GetType(name, true);
	}
}
