// Stand-in for the Unity engine's objects, components and the host's frame loop: objects come alive
// (Awake, OnEnable), Start before the first Update, Update, coroutines, rigidbodies and triggers,
// one frame per Host.Frame(). Plain and small: no renderer, no real physics. Not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string _name;
		public virtual string name { get => _name; set => _name = value; }

		/// <summary>
		/// Only a GameObject can be copied in this stub: a component throws InvalidCastException,
		/// where Unity copies its object and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) => Host.Copy((GameObject)original);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Host.Copy((GameObject)original, false);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Host.Refresh(copy);
			return copy;
		}
		// The scene's objects die at once here, not at the frame's end.
		public static void Destroy(Object obj) => DestroyImmediate(obj);
		/// <summary>
		/// Destroying a component throws InvalidCastException here, unlike Unity, which removes
		/// only that component.
		/// </summary>
		public static void DestroyImmediate(Object obj) => Host.Kill((GameObject)obj);
	}

	public sealed class GameObject : Object {
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws for a tag not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		internal bool destroyed, asset;
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name = "GameObject") {
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}
		public bool activeInHierarchy => activeSelf && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// The new component gets no Awake or OnEnable until its object is next refreshed, unlike
		/// Unity, which sends them at once on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public void SetActive(bool value) {
			activeSelf = value;
			Host.Refresh(this);
		}
		/// <summary>
		/// A message that no component answers is dropped silently here, while Unity's SendMessage
		/// logs an error by default; this stub also takes several arguments, where Unity takes one.
		/// </summary>
		public void SendMessage(string methodName, params object[] args) {
			foreach (Component c in components.ToArray())
				Host.Send(c, methodName, args);
		}
		/// <summary>
		/// Names are matched whole here; Unity also accepts a path such as "Parent/Child".
		/// </summary>
		public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// An undefined tag gives an empty array here; Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Renderer renderer => gameObject.renderer;
		public Collider collider => gameObject.collider;
		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
	}

	public class Behaviour : Component {
		bool _enabled = true;
		internal bool awoken, on, started;
		public bool enabled {
			get => _enabled;
			set { _enabled = value; Host.Refresh(gameObject); }
		}
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>
		/// Returns nothing, where Unity returns a Coroutine that StopCoroutine can use.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Host.Step(new Host.Routine { owner = this, it = routine });
	}

	public class Transform : Component {
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		// Setting the parent keeps the world position and rotation; a parent's scale is not applied
		// to its children's positions.
		public Transform parent {
			get => _parent;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public Vector3 position {
			get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
			set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
		}
		public Quaternion rotation {
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up {
			get => rotation * Vector3.up;
			set => rotation = Quaternion.FromToRotation(Vector3.up, value);
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
	}

	/// <summary>
	/// The host's side: the live objects and the frame loop that the engine runs.
	/// </summary>
	public static class Host {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator it;
			public int frame;
			public float time;
		}

		public static readonly List<GameObject> objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly HashSet<string> printed = new HashSet<string>();
		static bool running;
		static int frame;

		/// <summary>
		/// Ends the scene that is up, as loading another one does: every object is destroyed.
		/// </summary>
		public static void Reset() {
			foreach (GameObject g in objects.ToArray())
				Kill(g);
			objects.Clear();
			routines.Clear();
			touching.Clear();
			Input.keysDown.Clear();
			Time.time = 0f;
			Time.timeScale = 1f;
			Application.requestedLevel = null;
			running = false;
		}

		/// <summary>
		/// Takes an object and its children out of the scene, as a prefab: it never updates and
		/// is never hit.
		/// </summary>
		public static GameObject Prefab(GameObject g) {
			foreach (GameObject o in Tree(g)) {
				o.asset = true;
				objects.Remove(o);
			}
			return g;
		}

		public static void Frame() {
			running = true;
			frame++;
			Time.deltaTime = Time.frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			GameObject[] live = objects.Where(g => g.activeInHierarchy).ToArray();
			// Refresh walks each tree, so the roots are enough.
			foreach (GameObject g in live.Where(g => g.transform.parent == null))
				Refresh(g);
			foreach (Behaviour b in Behaviours(live).Where(b => !b.started).ToArray())
				if (b.on) {
					b.started = true;
					Send(b, "Start");
				}
			foreach (Rigidbody r in live.SelectMany(g => g.components.OfType<Rigidbody>()))
				r.transform.position += r.velocity * Time.deltaTime;
			Triggers();
			foreach (Behaviour b in Behaviours(live).Where(b => b.started).ToArray())
				if (b.on)
					Send(b, "Update");
			Routine[] now = routines.ToArray();
			routines.Clear();
			foreach (Routine r in now) {
				if (!r.owner.gameObject.activeInHierarchy)
					continue;
				if (frame < r.frame || Time.time < r.time)
					routines.Add(r);
				else
					Step(r);
			}
			Input.keysDown.Clear();
		}

		static IEnumerable<Behaviour> Behaviours(IEnumerable<GameObject> gs) => gs.SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.on);

		internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(t => Tree(t.gameObject)));

		internal static IEnumerable<Collider> Colliders() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);

		/// <summary>
		/// Sends Awake, OnEnable and OnDisable to the behaviours of an object and its children as
		/// they come alive, turn on or turn off.
		/// </summary>
		internal static void Refresh(GameObject g) {
			if (!running)
				return;
			foreach (GameObject o in Tree(g))
				foreach (Behaviour b in o.components.OfType<Behaviour>().ToArray()) {
					bool active = o.activeInHierarchy;
					if (active && !b.awoken) {
						b.awoken = true;
						Send(b, "Awake");
					}
					if (b.on != (active && b.enabled)) {
						b.on = !b.on;
						Send(b, b.on ? "OnEnable" : "OnDisable");
					}
				}
		}

		internal static void Kill(GameObject g) {
			foreach (GameObject o in Tree(g).Reverse().ToArray()) {
				if (o.destroyed)
					continue;
				foreach (Behaviour b in o.components.OfType<Behaviour>()) {
					if (b.on)
						Send(b, "OnDisable");
					if (b.awoken)
						Send(b, "OnDestroy");
					b.on = false;
				}
				o.destroyed = true;
				objects.Remove(o);
			}
			g.transform.parent?.children.Remove(g.transform);
		}

		/// <summary>
		/// Copies an object with its children and components; references inside the original point
		/// at their copies, materials are copied, and the copy comes alive at once.
		/// </summary>
		internal static GameObject Copy(GameObject original, bool wake = true) {
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject root = null;
			foreach (GameObject o in Tree(original)) {
				GameObject c = new GameObject(o.name) { tag = o.tag, layer = o.layer, activeSelf = o.activeSelf };
				root ??= c;
				map[o] = c;
				map[o.transform] = c.transform;
				if (o != original)
					c.transform.parent = (Transform)map[o.transform.parent];
				c.transform.localPosition = o.transform.localPosition;
				c.transform.localRotation = o.transform.localRotation;
				c.transform.localScale = o.transform.localScale;
				foreach (Component oc in o.components.Where(x => !(x is Transform))) {
					Component cc = (Component)Activator.CreateInstance(oc.GetType());
					cc.gameObject = c;
					c.components.Add(cc);
					map[oc] = cc;
				}
			}
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is Component oc && !(oc is Transform))
					for (Type t = oc.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
							object v = f.GetValue(oc);
							if (v is Material m)
								v = m.Copy();
							else if (v is Material[] ms)
								v = ms.Select(x => x.Copy()).ToArray();
							else if (v != null && map.TryGetValue(v, out object mapped))
								v = mapped;
							f.SetValue(pair.Value, v);
						}
			foreach (Behaviour b in Tree(root).SelectMany(g => g.components.OfType<Behaviour>()))
				b.awoken = b.on = b.started = false;
			if (wake)
				Refresh(root);
			return root;
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Calls a script's message by name, whatever its access, as the engine does; an exception
		/// is printed (each kind once) and the frame goes on.
		/// </summary>
		internal static void Send(Component c, string name, params object[] args) {
			if (!methods.TryGetValue((c.GetType(), name), out MethodInfo m))
				methods[(c.GetType(), name)] = m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null || m.GetParameters().Length != args.Length)
				return;
			try {
				// A Start or other message that returns IEnumerator is not run as a coroutine
				// here; Unity starts it as one.
				m.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Print(e.InnerException);
			} catch (ArgumentException e) {
				Print(e);
			}
		}

		static void Print(Exception e) {
			if (printed.Add(e.GetType() + e.Message + e.TargetSite))
				Console.Error.WriteLine(e);
		}

		internal static void Step(Routine r) {
			try {
				if (!r.it.MoveNext())
					return;
			} catch (Exception e) {
				Print(e);
				return;
			}
			r.frame = frame + 1;
			r.time = r.it.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
			routines.Add(r);
		}

		static void Triggers() {
			Collider[] cs = Colliders().ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
					if ((cs[i].isTrigger || cs[j].isTrigger) && cs[i].gameObject != cs[j].gameObject && Overlap(cs[i].bounds, cs[j].bounds))
						now.Add((cs[i], cs[j]));
			foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p)))
				Touch(a, b, "OnTriggerEnter");
			foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p) && !p.Item1.gameObject.destroyed && !p.Item2.gameObject.destroyed))
				Touch(a, b, "OnTriggerExit");
			touching = now;
		}

		static void Touch(Collider a, Collider b, string message) {
			a.gameObject.SendMessage(message, b);
			b.gameObject.SendMessage(message, a);
		}

		static bool Overlap(Bounds a, Bounds b) {
			for (int i = 0; i < 3; i++)
				if (a.min[i] >= b.max[i] - 1e-3f || b.min[i] >= a.max[i] - 1e-3f)
					return false;
			return true;
		}
	}
}
