// Stand-in for the game engine's object model and player loop (UnityEngine): objects, components,
// transforms, the life cycle, coroutines, Invoke, SendMessage, scenes, Time, Application, Input,
// Screen, Debug, PlayerPrefs and the attributes the scripts carry. No renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;
		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b) {
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.kept = true;
		}
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) {
			var found = Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToList();
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, kept, prefab;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}
		public GameObject() : this("New Game Object") { }

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value) {
			if (value == active) return;
			var before = Engine.Subtree(this).Select(g => g.activeInHierarchy).ToList();
			active = value;
			Engine.ActivationChanged(Engine.Subtree(this).ToList(), before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type, true); }
		public T GetComponent<T>() { return transform.GetComponent<T>(); }
		public Component GetComponent(Type type) { return transform.GetComponent(type); }
		public T[] GetComponents<T>() { return transform.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
		public void SendMessage(string method, object arg = null) { Engine.SendMessage(this, method, arg); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>
		/// A name containing '/' is compared whole here, while Unity's GameObject.Find treats it as
		/// a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws for a tag missing
		/// from its tag list.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.components.OfType<T>().FirstOrDefault(c => !((Object)(object)c).destroyed); }
		public Component GetComponent(Type type) { return go.components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T[] GetComponents<T>() { return go.components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() {
			return Engine.Subtree(go).Where(g => g == go || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
		public T GetComponentInParent<T>() where T : Component {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}
		public void SendMessage(string method, object arg = null) { Engine.SendMessage(go, method, arg); }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Camera camera { get { return go.camera; } }
		public AudioSource audio { get { return go.audio; } }
		public Renderer renderer { get { return go.renderer; } }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true, awoken, started;
		public bool enabled {
			get { return _enabled; }
			set {
				if (value == _enabled) return;
				_enabled = value;
				if (awoken && go.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.coroutines.RemoveAll(c => c.owner == this); }
		public void Invoke(string method, float time) { Engine.invokes.Add(new Engine.Pending { owner = this, method = method, time = Time.time + time }); }
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return _parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position; Quaternion rot = rotation;
			var before = Engine.Subtree(go).Select(g => g.activeInHierarchy).ToList();
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			Engine.ActivationChanged(Engine.Subtree(go).ToList(), before);
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		/// <summary>
		/// This is private in this stub, while Unity exposes lossyScale as a public read-only
		/// property.
		/// </summary>
		Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up {
			get { return rotation * Vector3.up; }
			set {
				Vector3 axis = Vector3.Cross(Vector3.up, value);
				float angle = Vector3.Angle(Vector3.up, value);
				rotation = axis.sqrMagnitude < 1e-9f ? (angle > 90 ? Quaternion.AngleAxis(180, Vector3.right) : Quaternion.identity) : Quaternion.AngleAxis(angle, axis);
			}
		}
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}
		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			rotation = relativeTo == Space.World ? Quaternion.AngleAxis(angle, axis) * rotation : rotation * Quaternion.AngleAxis(angle, axis);
		}
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float until;
		internal int frame;
		internal bool endOfFrame;
	}
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// The player loop and the host's handle on it: scenes by build index, frames, the object list.
	/// </summary>
	public static class Engine
	{
		/// <summary>
		/// Every frame advances Time by exactly this long times timeScale, unlike Unity, where
		/// deltaTime follows the real time each frame took.
		/// </summary>
		public const float frameTime = 1f / 60f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Pending> invokes = new List<Pending>();
		static List<Object> toDestroy = new List<Object>();
		static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static int sceneToLoad = -1;
		static bool loading;
		static float fixedTimer;
		public static bool quit;

		internal class Pending { public MonoBehaviour owner; public string method; public float time; }

		public static void RegisterScene(int index, Action builder) { scenes[index] = builder; }
		/// <summary>Marks a built object as a prefab: kept out of the scene until instantiated.</summary>
		public static GameObject MakePrefab(GameObject go) { go.prefab = true; return go; }
		public static IEnumerable<GameObject> SceneObjects() {
			return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.prefab).ToList();
		}
		internal static IEnumerable<GameObject> Subtree(GameObject go) {
			yield return go;
			foreach (Transform c in go.transform.children.ToList())
				foreach (GameObject g in Subtree(c.gameObject)) yield return g;
		}

		public static void LoadScene(int index) {
			foreach (GameObject g in SceneObjects().Where(g => g.transform.parent == null && !g.kept)) Destroy(g, true);
			int first = objects.Count;
			loading = true;
			scenes[index]();
			loading = false;
			var built = objects.Skip(first).ToList();
			ActivationChanged(built, built.Select(g => false).ToList());
		}
		internal static void RequestScene(int index) { sceneToLoad = index; }

		internal static Component AddComponent(GameObject go, Type type, bool wake) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.type) == null) AddComponent(go, r.type, wake);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (wake && !loading && go.activeInHierarchy) Wake(c);
			return c;
		}

		static void Wake(Component c) {
			Behaviour b = c as Behaviour;
			if (b == null || c.destroyed || !c.go.activeInHierarchy) return;
			if (!b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b._enabled && !c.destroyed && c.go.activeInHierarchy) Call(b, "OnEnable");
		}

		/// <summary>Sends Awake/OnEnable or OnDisable to the objects whose activeInHierarchy changed.</summary>
		internal static void ActivationChanged(List<GameObject> objs, List<bool> before) {
			if (loading) return;
			for (int i = 0; i < objs.Count; i++) {
				GameObject g = objs[i];
				if (g.destroyed || before[i] == g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToList()) {
					if (g.activeInHierarchy) Wake(c);
					else if (c is Behaviour && ((Behaviour)c).awoken && ((Behaviour)c)._enabled) Call((Behaviour)c, "OnDisable");
				}
				if (!g.activeInHierarchy) coroutines.RemoveAll(co => co.owner.go == g);
			}
		}

		public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			int first = objects.Count;
			GameObject copy = Cloner.CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			var built = objects.Skip(first).ToList();
			ActivationChanged(built, built.Select(g => false).ToList());
			return original is GameObject ? copy : map[original];
		}

		internal static void Destroy(Object obj, bool now) {
			if (obj == null) return;
			if (!now) { toDestroy.Add(obj); return; }
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = obj as Component;
				if (c == null) { obj.destroyed = true; return; }
				if (c is Behaviour && ((Behaviour)c).isActiveAndEnabled && ((Behaviour)c).awoken) Call((Behaviour)c, "OnDisable");
				if (c is Behaviour && ((Behaviour)c).awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
				return;
			}
			var all = Subtree(go).ToList();
			foreach (GameObject g in all) {
				if (g.activeInHierarchy)
					foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
						if (b.awoken && b._enabled) Call(b, "OnDisable");
			}
			foreach (Behaviour b in all.SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.awoken).ToList()) Call(b, "OnDestroy");
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			foreach (GameObject g in all) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			coroutines.RemoveAll(c => c.owner.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
			objects.RemoveAll(g => g.destroyed);
		}

		static Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		static MethodInfo Find(Type type, string name, int args) {
			var key = (type, name, args);
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= args).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			return methodCache[key] = m;
		}
		/// <summary>Calls the named method of the component if it has one, with the argument if it takes one.</summary>
		public static bool Call(Component c, string method, object arg = null, bool hasArg = false) {
			MethodInfo m = Find(c.GetType(), method, hasArg ? 1 : 0);
			if (m == null) return false;
			try {
				m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			} catch (TargetInvocationException e) {
				// As in the engine, a script's exception is logged and the other scripts go on.
				Debug.Log("error: " + e.InnerException.GetType().Name + " in " + c.GetType().Name + "." + method + ": " + e.InnerException.Message);
			}
			return true;
		}
		public static bool HasMethod(Component c, string method) { return Find(c.GetType(), method, 1) != null; }
		internal static void SendMessage(GameObject go, string method, object arg) {
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				if (!b.destroyed) Call(b, method, arg, arg != null || Find(b.GetType(), method, 0) == null);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { owner = owner, routine = routine };
			if (!owner.go.activeInHierarchy) {
				Debug.LogWarning("Coroutine couldn't be started because " + owner.name + " is inactive");
				return co;
			}
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co) {
			if (!co.routine.MoveNext()) { coroutines.Remove(co); return; }
			object y = co.routine.Current;
			co.endOfFrame = y is WaitForEndOfFrame;
			co.until = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0;
			co.frame = Time.frameCount + 1;
		}

		static List<Behaviour> Live() {
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>())
				.Where(b => b.awoken && b._enabled).ToList();
		}
		static void Each(string method) {
			foreach (Behaviour b in Live())
				if (!b.destroyed && b.isActiveAndEnabled && b.started) Call(b, method);
		}
		static void Starts() {
			foreach (Behaviour b in Live())
				if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Step() {
			Application.isPlaying = true;
			Time.frameCount++;
			Time.unscaledDeltaTime = frameTime;
			Time.unscaledTime += frameTime;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Starts();
			fixedTimer += Time.deltaTime;
			while (Time.fixedDeltaTime > 0 && fixedTimer >= Time.fixedDeltaTime) {
				fixedTimer -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameTime * Time.timeScale;
			Starts();
			Each("Update");
			foreach (Coroutine co in coroutines.ToList())
				if (coroutines.Contains(co) && !co.endOfFrame && co.frame <= Time.frameCount && Time.time >= co.until) Advance(co);
			foreach (Pending p in invokes.Where(i => i.time <= Time.time).ToList()) {
				invokes.Remove(p);
				if (!p.owner.destroyed) Call(p.owner, p.method);
			}
			Each("LateUpdate");
			foreach (Coroutine co in coroutines.ToList())
				if (coroutines.Contains(co) && co.endOfFrame) Advance(co);
			foreach (Object o in toDestroy.ToList()) Destroy(o, true);
			toDestroy.Clear();
			Input.EndFrame();
			if (sceneToLoad >= 0) {
				int s = sceneToLoad;
				sceneToLoad = -1;
				LoadScene(s);
			}
		}
	}

	/// <summary>Copies a hierarchy the way the engine's Instantiate does: serialized fields, references remapped.</summary>
	static class Cloner
	{
		internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = Build(src, map, pairs, null);
			foreach (var p in pairs) {
				for (Type t = p.Key.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.Name == "_enabled") && !f.IsNotSerialized && !f.IsInitOnly;
						if (!serialized || f.Name == "children") continue;
						object v;
						if (Copy(f.GetValue(p.Key), map, out v)) f.SetValue(p.Value, v);
					}
			}
			return copy;
		}
		static GameObject Build(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, Transform parent) {
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.Where(c => !(c is Transform))) {
				Component n = Engine.AddComponent(go, c.GetType(), false);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children) Build(child.gameObject, map, pairs, go.transform);
			return go;
		}
		static bool Copy(object v, Dictionary<Object, Object> map, out object result) {
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			Object o = v as Object;
			if (o != null) {
				Object m;
				if (map.TryGetValue(o, out m)) result = m;
				return true;
			}
			Type t = v.GetType();
			if (t.IsArray) {
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; Copy(a.GetValue(i), map, out e); n.SetValue(e, i); }
				result = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object x in l) { object e; Copy(x, map, out e); n.Add(e); }
				result = n;
				return true;
			}
			// Only the public fields of a Serializable class are copied here, while Unity also
			// copies its private fields marked SerializeField.
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly) {
				object n = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
					object e; Copy(f.GetValue(v), map, out e); f.SetValue(n, e);
				}
				result = n;
				return true;
			}
			return false;
		}
	}

	public static class Time
	{
		public static float time, deltaTime, unscaledTime, unscaledDeltaTime;
		public static float timeScale = 1f, fixedDeltaTime = 0.02f;
		public static int frameCount;
	}

	public static class Application
	{
		public static bool isPlaying;
		/// <summary>
		/// The scene is swapped at the end of the current Step in this stub, for both calls.
		/// </summary>
		public static void LoadLevel(int index) { Engine.RequestScene(index); }
		/// <summary>
		/// This returns nothing here, unlike Unity, which returns an AsyncOperation for tracking
		/// the load.
		/// </summary>
		public static void LoadLevelAsync(int index) { Engine.RequestScene(index); }
		/// <summary>
		/// This only raises the flag for the host to read, and no OnApplicationQuit is sent, unlike
		/// Unity, which sends OnApplicationQuit to scripts before the application closes.
		/// </summary>
		public static void Quit() { Engine.quit = true; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }
	public static class Screen
	{
		/// <summary>
		/// These are fixed values here that the host may overwrite, while Unity reports the real
		/// size of the display.
		/// </summary>
		public static int width = 1280, height = 720, sleepTimeout;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}
	public enum KeyCode { Escape }

	/// <summary>Device input, set by the host for the frames it lasts.</summary>
	public static class Input
	{
		static List<Touch> fingers = new List<Touch>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 acceleration;
		public static Touch[] touches { get { return fingers.ToArray(); } }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// An axis that was never set gives 0 here, unlike Unity, which throws for an axis not
		/// defined in its input settings. A set value is returned as is, with none of the smoothing
		/// Unity applies to keyboard axes.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }

		public static void PressKey(KeyCode key) { keys.Add(key); }
		/// <summary>
		/// After its first frame, a touch that is set again is marked Moved even when its position
		/// is unchanged, while Unity reports Stationary for a finger that has not moved.
		/// </summary>
		public static void SetTouch(int finger, Vector2 position) {
			int i = fingers.FindIndex(t => t.fingerId == finger);
			if (i < 0) fingers.Add(new Touch { fingerId = finger, position = position, phase = TouchPhase.Began });
			else fingers[i] = new Touch { fingerId = finger, position = position, phase = fingers[i].phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved };
		}
		public static void LiftTouch(int finger) {
			int i = fingers.FindIndex(t => t.fingerId == finger);
			if (i >= 0) fingers[i] = new Touch { fingerId = finger, position = fingers[i].position, phase = TouchPhase.Ended };
		}
		internal static void EndFrame() {
			keys.Clear();
			fingers.RemoveAll(t => t.phase == TouchPhase.Ended);
			for (int i = 0; i < fingers.Count; i++) {
				Touch t = fingers[i];
				t.phase = TouchPhase.Stationary;
				fingers[i] = t;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
	}

	/// <summary>Saved values, kept in PlayerPrefs.txt in the working directory.</summary>
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.txt";
		static Dictionary<string, string> values;
		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}
		/// <summary>
		/// Each Set rewrites the whole file at once, while Unity keeps changes in memory and writes
		/// them to the platform's own store on Save or on quit.
		/// </summary>
		static void Set(string key, string value) {
			Values[key] = value;
			File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
		}
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
		public static bool HasKey(string key) { return Get(key) != null; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		/// <summary>
		/// Newlines become spaces here because the file holds one key per line, while Unity stores
		/// the string as given.
		/// </summary>
		public static void SetString(string key, string value) { Set(key, value.Replace("\n", " ")); }
		public static int GetInt(string key, int defaultValue = 0) { int v; return int.TryParse(Get(key), out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
	}

	/// <summary>
	/// The body is empty, so nothing is unloaded, unlike Unity, which frees unreferenced assets and
	/// returns an AsyncOperation.
	/// </summary>
	public static class Resources { public static void UnloadUnusedAssets() { } }

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }
}
