// Stand-in for the Unity engine's core, not the engine: objects, components, the transform
// hierarchy, messages, coroutines and the frame loop, with only what the game's scripts and the
// host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
#pragma warning disable 660, 661
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		public static void Destroy(Object o)
		{
			if (o != null) Engine.destroyQueue.Add(o);
		}

		public static T Instantiate<T>(T original) where T : Object => Spawn(original, null);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Spawn(original, t => { t.position = position; t.rotation = rotation; });
		}

		/// <summary>
		/// Only a GameObject can be copied in this stub, and passing a component fails the cast.
		/// Unity's Instantiate also clones a component and returns the copy.
		/// </summary>
		static T Spawn<T>(T original, Action<Transform> place) where T : Object
		{
			GameObject copy = Engine.Clone((GameObject)(Object)original, null);
			copy.name += "(Clone)";
			place?.Invoke(copy.transform);
			Engine.Awaken(copy);
			return (T)(Object)copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable is sent here. Turning an object on only awakens
		/// components not yet awoken, and turning it off sends nothing.
		/// </summary>
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Engine.Awaken(this);
		}

		public bool CompareTag(string t) => tag == t;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		/// <summary>
		/// A missing receiver is silently ignored in this stub, whereas Unity's default options log
		/// an error when no script on the object has the method.
		/// </summary>
		public void SendMessage(string methodName, object value = null) => Engine.SendMessage(this, methodName, value);

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform) Collect(child.gameObject, found, includeInactive);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			// No OnEnable follows Awake here, unlike Unity. During a scene build, Awake waits
			// until Engine.Build finishes.
			if (activeInHierarchy && !Engine.building) Engine.Awake(c);
			return c;
		}

		public static GameObject FindGameObjectWithTag(string t) => Engine.objects.FirstOrDefault(o => o.tag == t && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public bool enabled = true;
		internal bool awoken, started;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		internal Component Copy() => (Component)MemberwiseClone();
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);

		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentTransform; set => SetParent(value); }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set => localPosition = parent == null ? value : Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position), Vector3.Inverse(parent.lossyScale));
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 forward => rotation * Vector3.forward;
		public int childCount => children.Count;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

		/// <summary>
		/// Finds only a direct child by exact name, whereas Unity's Transform.Find also accepts a
		/// slash-separated path such as a/b.
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	/// <summary>The frame loop: the part of the engine that runs the scripts' messages.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static bool building;
		static double fixedClock;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public object wait;
			public float until;
			public int frame;
			public bool done;
		}

		/// <summary>Every object of the scene, in the order it was made.</summary>
		public static IEnumerable<GameObject> Objects => objects.ToList();

		/// <summary>Runs a scene builder as the engine loads a scene: Awake once all is made.</summary>
		public static void Build(Action build)
		{
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) Awaken(go);
		}

		internal static void Awaken(GameObject go)
		{
			if (building || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToList())
				if (!c.awoken) Awake(c);
			foreach (Transform child in go.transform) Awaken(child.gameObject);
		}

		internal static void Awake(Component c)
		{
			c.awoken = true;
			if (c is AudioSource audio && audio.playOnAwake) audio.Play();
			if (c is MonoBehaviour) Call(c, "Awake");
		}

		internal static GameObject Clone(GameObject source, Transform parent)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
			go.transform.SetParent(parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component copy = c.Copy();
				copy.gameObject = go;
				copy.awoken = copy.started = false;
				go.components.Add(copy);
			}
			foreach (Transform child in source.transform) Clone(child.gameObject, go.transform);
			return go;
		}

		static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
				methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		/// <summary>Calls a script's message; an exception is printed and ends only that message.</summary>
		internal static object Call(Component c, string name, object arg = null)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void SendMessage(GameObject go, string name, object arg = null)
		{
			if (!go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Call(b, name, arg);
		}

		/// <summary>The enabled behaviours on active objects, each checked when it is reached.</summary>
		static IEnumerable<MonoBehaviour> Running()
		{
			return objects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>().ToList())
				.Where(b => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy);
		}

		static void Broadcast(string name)
		{
			foreach (MonoBehaviour b in Running())
				if (b.started) Call(b, name);
		}

		static void StartAll()
		{
			foreach (MonoBehaviour b in Running())
				if (!b.started && b.awoken)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator steps) StartRoutine(b, steps);
				}
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
		{
			var r = new Routine { owner = owner, steps = steps };
			if (Advance(r)) routines.Add(r);
		}

		static bool Advance(Routine r)
		{
			try
			{
				if (!r.steps.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
			r.wait = r.steps.Current;
			r.frame = Time.frameCount;
			if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
			return true;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToList())
			{
				if (r.done) continue;
				if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
				{
					r.done = true;
					continue;
				}
				bool ready = endOfFrame ? r.wait is WaitForEndOfFrame
					: !(r.wait is WaitForEndOfFrame) && r.frame < Time.frameCount
					  && (r.wait is WaitForSeconds ? Time.time >= r.until : !(r.wait is CustomYieldInstruction c) || !c.keepWaiting);
				if (ready && !Advance(r)) r.done = true;
			}
			routines.RemoveAll(r => r.done);
		}

		static void RunInvokes()
		{
			foreach (var call in invokes.ToList())
			{
				if (Time.time < call.time) continue;
				invokes.Remove(call);
				if (call.owner != null) Call(call.owner, call.method);
			}
		}

		/// <summary>One frame of 1/60 s: Start, FixedUpdate and physics at 0.02 s steps, Update,
		/// invokes and coroutines, visibility, end of frame, destruction and scene loads.</summary>
		public static void Step()
		{
			if (SceneManager.pending != null) LoadScene();
			Time.frameCount++;
			Time.unscaledDeltaTime = 1f / 60;
			Time.realtimeSinceStartup += Time.unscaledDeltaTime;
			float dt = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += dt;
			StartAll();
			for (fixedClock += dt; fixedClock >= Time.fixedDeltaTime - 1e-6; fixedClock -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = dt;
			StartAll();
			Broadcast("Update");
			RunInvokes();
			RunRoutines(false);
			Renderer.UpdateVisibility();
			RunRoutines(true);
			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			Input.keysDown.Clear();
			if (SceneManager.pending != null) LoadScene();
		}

		static void DestroyNow(Object o)
		{
			if (o is Component c)
			{
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			var go = (GameObject)o;
			foreach (Transform child in go.transform) DestroyNow(child.gameObject);
			go.transform.parent?.children.Remove(go.transform);
			go.destroyed = true;
			go.components.ForEach(k => k.destroyed = true);
			objects.Remove(go);
		}

		static void LoadScene()
		{
			string scene = SceneManager.pending;
			SceneManager.pending = null;
			foreach (GameObject go in objects.ToList()) DestroyNow(go);
			routines.Clear();
			invokes.Clear();
			Physics.contacts.Clear();
			Application.loadedLevelName = scene;
			Build(SceneManager.builders[scene]);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The host's builder for each scene name; names match without regard to case.</summary>
		public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		internal static string pending;

		/// <summary>The scene is made anew at the end of the frame.</summary>
		public static void LoadScene(string sceneName) => pending = sceneName;
	}
}
