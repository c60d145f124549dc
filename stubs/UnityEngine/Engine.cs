// Stand-in for Unity's engine (the real one can't be had here): the player loop that Unity runs
// for the scripts (scenes, lifecycle messages, coroutines, plain box physics, cloning), and the few
// calls through which a host program registers scenes, feeds input and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>Where scene loads, logs, sounds, clips and errors are reported.</summary>
		public static TextWriter output = Console.Out;
		/// <summary>Errors and exceptions reported so far.</summary>
		public static int errors;
		public static bool quit;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool makingAsset;
		static bool building;
		static List<Behaviour> awakeQueue = new List<Behaviour>();
		static List<Object> destroyQueue = new List<Object>();
		static Dictionary<string, KeyValuePair<int, Action>> scenes = new Dictionary<string, KeyValuePair<int, Action>>();
		static string pendingLevel;
		static AsyncOperation pendingAsync;
		static List<Routine> routines = new List<Routine>();
		static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public float until;
			public int frame;
		}

		internal static void report(string line) { output.WriteLine(line); }

		/// <summary>Forgets every object, scene, input, time and preference, as a new run of the player.</summary>
		public static void reset()
		{
			objects.Clear(); awakeQueue.Clear(); destroyQueue.Clear(); routines.Clear(); scenes.Clear(); contacts.Clear();
			pendingLevel = null; pendingAsync = null; quit = false; errors = 0; building = false;
			Time.reset(); Input.reset(); GUI.reset(); PlayerPrefs.reset(); Resources.reset();
			Application.loadedLevelName = ""; Application.systemLanguage = SystemLanguage.Unknown;
			Screen.width = 1280; Screen.height = 720;
		}

		/// <summary>The player stops: what the game saved in PlayerPrefs reaches the file, as Unity does on quitting.</summary>
		public static void stop() { PlayerPrefs.Save(); }

		public static void scene(string name, int index, Action build) { scenes[name] = new KeyValuePair<int, Action>(index, build); }

		/// <summary>Loads the scene with build index 0.</summary>
		public static void start()
		{
			foreach (var s in scenes)
				if (s.Value.Key == 0)
					load(s.Key);
		}

		/// <summary>An object made through this is an asset (a prefab): it is in no scene and gets no messages.</summary>
		public static GameObject prefab(string name)
		{
			makingAsset = true;
			GameObject go = new GameObject(name);
			makingAsset = false;
			return go;
		}

		/// <summary>The first object of that name, active or not.</summary>
		public static GameObject find(string name) { return objects.Find(go => go.name == name && !go.destroyed); }

		public static void frames(int count)
		{
			for (int i = 0; i < count && !quit; i++)
				frame();
		}

		static void frame()
		{
			Input.beginFrame();
			Time.advance();
			foreach (Behaviour b in behaviours())
				if (b.awoken && !b.started && b.enabled && live(b))
				{
					b.started = true;
					send(b, "Start", null);
				}
			// FixedUpdate and the physics step run once per frame with the frame's deltaTime,
			// unlike Unity, which runs them as many times as the fixed timestep fits into the
			// elapsed time.
			if (Time.timeScale > 0)
			{
				each("FixedUpdate");
				physics();
			}
			each("Update");
			resumeRoutines();
			each("LateUpdate");
			GUI.begin();
			each("OnGUI");
			GUI.end();
			endOfFrame();
			Input.endFrame();
		}

		/// <summary>What Unity's picking sends to the enabled scripts of the object under the pointer.</summary>
		public static void mouse(GameObject go)
		{
			// All four messages go out in one call, whereas in Unity they arrive over separate
			// frames as the pointer enters, stays, is pressed and is released.
			foreach (string m in new[] { "OnMouseEnter", "OnMouseOver", "OnMouseDown", "OnMouseUpAsButton" })
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).enabled)
						send(c, m, null);
		}

		static bool live(Behaviour b) { return !b.destroyed && b.gameObject.activeInHierarchy; }

		static List<Behaviour> behaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is Behaviour)
							list.Add((Behaviour)c);
			return list;
		}

		static void each(string method)
		{
			foreach (Behaviour b in behaviours())
				if (b.started && b.enabled && live(b))
					send(b, method, null);
		}

		static void endOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				destroyNow(o);
			}
			if (pendingLevel != null)
			{
				string name = pendingLevel;
				pendingLevel = null;
				load(name);
				if (pendingAsync != null)
					pendingAsync.progress = 1;
				pendingAsync = null;
				foreach (Behaviour b in behaviours())
					if (b.awoken && live(b))
						send(b, "OnLevelWasLoaded", scenes[name].Key);
			}
			// Prefs reach the file at the end of every frame here, whereas Unity writes them only
			// on Save or on quitting.
			PlayerPrefs.Save();
		}

		internal static AsyncOperation loadLater(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation();
			}
			pendingLevel = name;
			pendingAsync = new AsyncOperation();
			return pendingAsync;
		}

		static void load(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.kept)
					destroyNow(go);
			Application.loadedLevelName = name;
			building = true;
			scenes[name].Value();
			building = false;
			foreach (Behaviour b in awakeQueue.ToArray())
				awake(b);
			awakeQueue.Clear();
			report("scene " + name);
		}

		// ---- lifecycle ----

		internal static void awakeLater(Component c)
		{
			if (c is Behaviour)
				awake((Behaviour)c);
		}

		internal static void awakeTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				awakeLater(c);
			foreach (Transform child in go.transform)
				awakeTree(child.gameObject);
		}

		static void awake(Behaviour b)
		{
			if (b.awoken || b.destroyed || b.gameObject.isAsset || !b.gameObject.activeInHierarchy)
				return;
			if (building)
			{
				if (!awakeQueue.Contains(b))
					awakeQueue.Add(b);
				return;
			}
			b.awoken = true;
			send(b, "Awake", null);
			if (b.enabled && live(b))
				send(b, "OnEnable", null);
		}

		internal static void activationChanged(GameObject go, bool was)
		{
			if (!go.isAsset && go.activeInHierarchy != was)
				activate(go, !was);
		}

		static void activate(GameObject go, bool on)
		{
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null)
					continue;
				if (on && !b.awoken)
					awake(b);
				else if (b.awoken && b.enabled)
					send(b, on ? "OnEnable" : "OnDisable", null);
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf)
					activate(child.gameObject, on);
		}

		internal static void makeAsset(GameObject go)
		{
			go.isAsset = true;
			objects.Remove(go);
			foreach (Transform child in go.transform)
				makeAsset(child.gameObject);
		}

		internal static void destroyLater(Object o)
		{
			if (Object.alive(o) && !destroyQueue.Contains(o))
				destroyQueue.Add(o);
		}

		static void destroyNow(Object o)
		{
			if (!Object.alive(o))
				return;
			GameObject go = o as GameObject;
			Component component = o as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform)
					destroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					destroyNow(c);
				objects.Remove(go);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
			}
			else if (component != null)
			{
				Behaviour b = component as Behaviour;
				if (b != null && b.awoken && b.enabled && live(b))
					send(b, "OnDisable", null);
				component.gameObject.components.Remove(component);
			}
			o.destroyed = true;
		}

		// ---- messages ----

		static MethodInfo method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls the method by name on the component, private ones too; false when it has none.</summary>
		internal static bool send(Component c, string name, object value)
		{
			MethodInfo m = c is MonoBehaviour ? method(c.GetType(), name) : null;
			if (m == null)
				return false;
			invoke(c, m, value);
			return true;
		}

		internal static bool send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
				received |= send(c, name, value);
			return received;
		}

		internal static object call(Component c, string name, object value)
		{
			MethodInfo m = method(c.GetType(), name);
			return m == null ? null : invoke(c, m, value);
		}

		static object invoke(Component c, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new[] { value == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : value };
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				exception(e.InnerException, c.GetType().Name + "." + m.Name);
			}
			catch (ArgumentException e)
			{
				exception(e, c.GetType().Name + "." + m.Name);
			}
			return null;
		}

		/// <summary>As Unity, an exception inside a script is logged and the frame goes on.</summary>
		internal static void exception(Exception e, string where)
		{
			errors++;
			string[] stack = (e.StackTrace ?? "").Split('\n');
			report("exception " + e.GetType().Name + ": " + e.Message + " (" + where + ")" + (stack.Length > 0 ? " " + stack[0].Trim() : ""));
		}

		// ---- coroutines ----

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (body != null && step(r))
				routines.Add(r);
			return new Coroutine();
		}

		static bool step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext())
					return false;
			}
			catch (Exception e)
			{
				exception(e, r.owner.GetType().Name + " coroutine");
				return false;
			}
			r.wait = r.body.Current;
			r.frame = Time.frameCount;
			WaitForSeconds w = r.wait as WaitForSeconds;
			r.until = w == null ? 0 : Time.time + w.seconds;
			return true;
		}

		static void resumeRoutines()
		{
			foreach (Routine r in routines.ToArray())
			{
				if (!Object.alive(r.owner) || !r.owner.gameObject.activeInHierarchy)
				{
					routines.Remove(r);
					continue;
				}
				AsyncOperation a = r.wait as AsyncOperation;
				// Any yield other than WaitForSeconds or an AsyncOperation, a nested Coroutine
				// included, waits just one frame, unlike Unity, which waits for the nested
				// coroutine to finish.
				bool ready = r.frame < Time.frameCount && (r.wait is WaitForSeconds ? Time.time >= r.until : a == null || a.isDone);
				if (ready && !step(r))
					routines.Remove(r);
			}
		}

		// ---- physics: axis-aligned boxes, moved by velocity each fixed step ----

		static bool moves(Collider c) { return c is CharacterController || c.rigidbody != null; }

		static void physics()
		{
			foreach (GameObject go in objects.ToArray())
			{
				Rigidbody rb = go.rigidbody;
				if (rb != null && go.activeInHierarchy)
					go.transform.position += rb.velocity * Time.deltaTime;
			}
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is Collider && ((Collider)c).enabled && go.activeInHierarchy && !go.destroyed)
						all.Add((Collider)c);
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			foreach (Collider a in all)
				if (moves(a))
					foreach (Collider b in all)
					{
						if (a.gameObject == b.gameObject || (moves(b) && b.id < a.id) || !overlap(a.bounds, b.bounds))
							continue;
						now[((long)a.id << 32) | (uint)b.id] = new[] { a, b };
					}
			foreach (var pair in now)
				touch(pair.Value[0], pair.Value[1], contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
			foreach (var pair in contacts)
				if (!now.ContainsKey(pair.Key))
					touch(pair.Value[0], pair.Value[1], "Exit");
			contacts = now;
		}

		static bool overlap(Bounds a, Bounds b)
		{
			Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
			return a0.x < b1.x && a1.x > b0.x && a0.y < b1.y && a1.y > b0.y && a0.z < b1.z && a1.z > b0.z;
		}

		static void touch(Collider a, Collider b, string phase)
		{
			if (!Object.alive(a) || !Object.alive(b) || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
				return;
			if (a.isTrigger || b.isTrigger)
			{
				a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
				return;
			}
			// A CharacterController counts as moving here and gets OnCollision messages, whereas
			// in Unity it reports such contacts through OnControllerColliderHit instead.
			if (phase == "Enter")
			{
				bounce(a, b);
				bounce(b, a);
			}
			a.gameObject.SendMessage("OnCollision" + phase, new Collision(b), SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage("OnCollision" + phase, new Collision(a), SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Reflects the body's velocity on the axis of least overlap and moves it out.</summary>
		static void bounce(Collider self, Collider other)
		{
			Rigidbody rb = self.rigidbody;
			if (rb == null)
				return;
			Bounds s = self.bounds, o = other.bounds;
			int axis = 0;
			float least = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float depth = Math.Min(s.max[i], o.max[i]) - Math.Max(s.min[i], o.min[i]);
				if (depth < least)
				{
					least = depth;
					axis = i;
				}
			}
			float side = Math.Sign(o.center[axis] - s.center[axis]);
			Vector3 v = rb.velocity, p = self.transform.position;
			// The full speed is reflected, as with a bounciness of one, whereas Unity's default
			// physic material gives no bounce.
			if (v[axis] * side > 0)
				v[axis] = -v[axis];
			p[axis] -= side * least;
			rb.velocity = v;
			self.transform.position = p;
		}

		// ---- Instantiate: copies what Unity serializes, references inside the copy point into it ----

		internal static GameObject clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = copyTree(original, null, map);
			root.name = original.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component)
					copyFields(pair.Key, pair.Value, map);
			return root;
		}

		static GameObject copyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelfFlag = source.activeSelfFlag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
			{
				copy.transform.parent = parent;
			}
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					Component n = (Component)Activator.CreateInstance(c.GetType());
					n.gameObject = copy;
					copy.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in source.transform)
				copyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static bool engineType(Type t) { return t.Assembly == typeof(Engine).Assembly; }

		/// <summary>Fields Unity serializes: on its own types all but [NonSerialized]; on scripts the public ones of serializable types.</summary>
		static IEnumerable<FieldInfo> serialized(Type type)
		{
			for (Type t = type; t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (engineType(t) || (f.IsPublic && serializable(f.FieldType))))
						yield return f;
		}

		static bool serializable(Type t)
		{
			return t.IsArray ? t.GetArrayRank() == 1 && serializable(t.GetElementType()) : t.IsPrimitive || t == typeof(string) || t.Assembly != typeof(object).Assembly;
		}

		static void copyFields(Object source, Object copy, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in serialized(source.GetType()))
			{
				object v = f.GetValue(source);
				Array a = v as Array;
				if (a != null)
				{
					a = (Array)a.Clone();
					for (int i = 0; i < a.Length; i++)
						a.SetValue(remap(a.GetValue(i), map), i);
					v = a;
				}
				f.SetValue(copy, remap(v, map));
			}
		}

		static object remap(object v, Dictionary<Object, Object> map)
		{
			Object found;
			return v is Object && map.TryGetValue((Object)v, out found) ? found : v;
		}

		/// <summary>What Unity's serializer gives a new script: empty strings and arrays, styles named after their field.</summary>
		internal static void fillSerialized(Component c)
		{
			if (engineType(c.GetType()))
				return;
			foreach (FieldInfo f in serialized(c.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(c) != null || typeof(Object).IsAssignableFrom(t))
					continue;
				if (t == typeof(string))
					f.SetValue(c, "");
				else if (t.IsArray)
					f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t == typeof(GUIStyle))
					f.SetValue(c, new GUIStyle { name = f.Name });
				else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false))
					f.SetValue(c, Activator.CreateInstance(t));
			}
		}
	}
}
