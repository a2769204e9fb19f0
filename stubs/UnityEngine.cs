// Stand-in for the Unity engine (UnityEngine): not Unity's code. A console scene of GameObjects and
// a fixed 60-frames-a-second loop (Engine, which the start drives) that sends the messages Unity
// sends, with only the members that src/ and the start call, each written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;
		// As in Unity: false when null or destroyed.
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;

		// Clones the whole hierarchy; references inside it are pointed at the clone.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object>();
			GameObject copy = copy_tree((GameObject)original, map);
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object to)) f.SetValue(c, to);
			copy.transform.parent_ = null;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject copy_tree(GameObject g, Dictionary<Object, Object> map) {
			var copy = (GameObject)g.MemberwiseClone();
			map[g] = copy;
			copy.components = g.components.Select(c => {
				var cc = (Component)c.MemberwiseClone();
				cc.gameObject = copy;
				// Clones are awoken only at the next Engine.step, unlike Unity, where Instantiate
				// runs Awake on an active clone before it returns.
				if (cc is MonoBehaviour m) m.awoken = m.started = false;
				map[c] = cc;
				return cc;
			}).ToList();
			copy.transform = (Transform)map[g.transform];
			copy.transform.children = new List<Transform>();
			Engine.objects.Add(copy);
			foreach (Transform child in g.transform.children) {
				Transform t = copy_tree(child.gameObject, map).transform;
				t.parent_ = copy.transform;
				copy.transform.children.Add(t);
			}
			return copy;
		}

		public static void Destroy(Object obj, float t = 0) => Engine.doomed.Add((obj, Engine.now + t));

		public static Object[] FindObjectsOfType(Type type) =>
			Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		// Public array fields start empty, not null, as Unity's serializer leaves them.
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			foreach (FieldInfo f in typeof(T).GetFields())
				if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			components.Add(c);
			return c;
		}

		public bool activeInHierarchy => active && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Component GetComponentInChildren(Type type) {
			if (!activeInHierarchy) return null;
			return GetComponent(type) ?? transform.children.Select(c => c.gameObject.GetComponentInChildren(type)).FirstOrDefault(c => c != null);
		}

		/// <summary>
		/// An undefined tag gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Coroutine { }

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.start_routine(this, routine);
		public void InvokeRepeating(string method, float time, float repeat_rate) => Engine.invokes.Add(new Engine.repeat_call { owner = this, method = method, next = Engine.now + time, rate = repeat_rate });
		public static void print(object message) => Console.WriteLine(message);
	}

	public class Transform : Component, IEnumerable {
		internal Transform parent_;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get => parent_;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parent_?.children.Remove(this);
				parent_ = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public Vector3 position {
			get => parent_ ? parent_.position + parent_.rotation * localPosition : localPosition;
			set => localPosition = parent_ ? Quaternion.Inverse(parent_.rotation) * (value - parent_.position) : value;
		}
		public Quaternion rotation {
			get => parent_ ? parent_.rotation * localRotation : localRotation;
			set => localRotation = parent_ ? Quaternion.Inverse(parent_.rotation) * value : value;
		}
		public Vector3 localEulerAngles {
			get => localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
		}
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public Transform root => parent_ ? parent_.root : this;
		public int childCount => children.Count;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public void Translate(Vector3 translation) => position += rotation * translation;
		public void LookAt(Vector3 world_position) => rotation = Quaternion.LookRotation(world_position - position);
	}

	// The frame loop: what Unity does between loading a scene and quitting.
	public static class Engine {
		internal class repeat_call { public MonoBehaviour owner; public string method; public double next; public float rate; }
		internal class co_routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public double until; }
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, double time)> doomed = new List<(Object, double)>();
		internal static List<repeat_call> invokes = new List<repeat_call>();
		static List<co_routine> routines = new List<co_routine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static double now;
		static int frame;

		// An empty scene at time 0, as at the start of a run.
		public static void reset() {
			objects.Clear(); doomed.Clear(); invokes.Clear(); routines.Clear();
			now = 0; frame = 0;
			Input.reset();
			Random.rng = new System.Random(1);
		}

		public static void run(float seconds) {
			for (int n = (int)Math.Round(seconds * 60); n > 0; n--) step();
		}

		public static void step() {
			List<MonoBehaviour> all = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in all)
				if (b && !b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; send(b, "Main"); }
			foreach (MonoBehaviour b in all)
				if (b && !b.started && b.enabled && b.gameObject.activeInHierarchy) {
					b.started = true;
					if (send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
				}
			Physics.step();
			foreach (MonoBehaviour b in all) if (running(b)) send(b, "Update");
			foreach (repeat_call i in invokes.ToList()) {
				if (!i.owner) invokes.Remove(i);
				else if (i.owner.gameObject.activeInHierarchy && now >= i.next - 1e-6) { i.next += i.rate; send(i.owner, i.method); }
			}
			foreach (co_routine r in routines.ToList()) {
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
				else if (frame > r.frame && now >= r.until - 1e-6 && !advance(r)) routines.Remove(r);
			}
			foreach (MonoBehaviour b in all) if (running(b)) send(b, "LateUpdate");
			foreach (var d in doomed.ToList()) if (now >= d.time - 1e-6) { doomed.Remove(d); kill(d.obj); }
			Input.next_frame();
			frame++;
			now += Time.deltaTime;
		}

		static bool running(MonoBehaviour b) => b && b.started && b.enabled && b.gameObject.activeInHierarchy;

		static void kill(Object o) {
			o.destroyed = true;
			if (o is not GameObject g) return;
			foreach (Transform child in g.transform) kill(child.gameObject);
			foreach (Component c in g.components) c.destroyed = true;
			g.transform.parent_?.children.Remove(g.transform);
			objects.Remove(g);
		}

		// Runs the routine to its first yield now, as Unity does, and on later frames after Update.
		internal static Coroutine start_routine(MonoBehaviour owner, IEnumerator body) {
			var r = new co_routine { owner = owner, body = body };
			if (advance(r)) routines.Add(r);
			return new Coroutine();
		}

		static bool advance(co_routine r) {
			if (r.body.Current is WWW www) www.wait();
			try {
				if (!r.body.MoveNext()) return false;
			}
			catch (Exception e) {
				Console.Error.WriteLine(e);
				return false;
			}
			r.frame = frame;
			r.until = r.body.Current is WaitForSeconds w ? now + w.seconds : now;
			return true;
		}

		// Calls the named method of the behaviour, if it has one; an exception is logged and the
		// frame goes on, as in Unity.
		internal static object send(MonoBehaviour b, string name, params object[] args) {
			if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
				methods[(b.GetType(), name)] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				return m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e) {
				Console.Error.WriteLine(e);
				return null;
			}
		}

		internal static void send_all(GameObject g, string name, params object[] args) {
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) send(b, name, args);
		}
	}
}
