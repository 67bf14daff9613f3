// Stands in for the Unity engine: the host that runs frames, scenes, messages and coroutines.
// Engine is the host API for the start and the tests; it is not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

// [Serializable] and [NonSerialized] are read as Unity's serializer reads them.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	public static class Engine
	{
		class Scene
		{
			public string name;
			public Action build;
		}

		// Every live object of the loaded scene and every kept one, in creation order (not prefabs).
		internal static List<GameObject> objects = new List<GameObject>();
		static List<GameObject> prefabs = new List<GameObject>();
		static List<Scene> scenes = new List<Scene>();
		static List<Object> pendingDestroys = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static string pendingLoad;
		static List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		static bool building, anySceneLoaded, endOfFrame;
		static int frameCount;
		internal static float unscaledTime;
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// What OnGUI drew in the last finished frame.
		public static List<GUI.Drawn> drawn = new List<GUI.Drawn>();

		// Forgets every object, scene, prefab, resource, preference, input, the time and the GUI's records.
		public static void reset()
		{
			// The old objects go as at a scene unload (OnDisable, OnDestroy); prefabs get no messages.
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentT == null) destroyNow(go);
			foreach (GameObject go in objects.Concat(prefabs))
				markDestroyed(go);
			objects.Clear();
			prefabs.Clear();
			scenes.Clear();
			pendingDestroys.Clear();
			coroutines.Clear();
			pendingLoad = null;
			pendingOps.Clear();
			building = anySceneLoaded = endOfFrame = false;
			frameCount = 0;
			unscaledTime = 0;
			Application.level = -1;
			Application.levelName = "";
			Resources.reset();
			PlayerPrefs.values.Clear();
			Input.reset();
			Time.reset();
			GUI.reset();
			Physics.reset();
			drawn = new List<GUI.Drawn>();
		}

		// The scene's index is its place in registration order.
		public static void registerScene(string name, Action build)
		{
			scenes.Add(new Scene { name = name, build = build });
		}

		public static void loadScene(string name) { load(name); }

		public static void run(float seconds)
		{
			int frames = (int)Math.Round(seconds / 0.02f);
			for (int i = 0; i < frames; i++) frame();
		}

		// Takes go with its children out of the scene: it gets no messages and no Find finds it.
		public static void makePrefab(GameObject go)
		{
			if (go.transform.parentT != null) go.transform.parent = null;
			foreach (GameObject g in subtree(go)) {
				g.prefab = true;
				objects.Remove(g);
			}
			prefabs.Add(go);
		}

		public static List<GameObject> sceneObjects() { return objects.Where(go => go.activeInHierarchy).ToList(); }

		public static void setMouse(float x, float y) { Input.setMouse(x, y); }
		public static void setButton(int button, bool down) { Input.setButton(button, down); }
		public static void setKey(KeyCode key, bool down) { Input.setKey(key, down); }

		// One frame: Start, a physics step, Update, coroutines, OnGUI, then the end of the frame
		// (WaitForEndOfFrame coroutines, pending destroys, a pending scene load).
		public static void frame()
		{
			frameCount++;
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			unscaledTime += 0.02f;
			Input.beginFrame();
			GUI.beginFrame();

			foreach (MonoBehaviour b in behaviours())
				if (!b.started && b.awoken && b.m_Enabled && live(b)) {
					b.started = true;
					send(b, "Start");
				}
			Physics.step();
			foreach (MonoBehaviour b in behaviours())
				if (b.started && b.m_Enabled && live(b)) send(b, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && !(c.wait is WaitForEndOfFrame) && (c.wait is Coroutine child ? child.done : frameCount >= c.readyFrame))
					step(c);
			// Front-most first: the lower the depth a behaviour set last frame, the more in front.
			foreach (MonoBehaviour b in behaviours().Where(b => method(b.GetType(), "OnGUI", 0) != null).OrderBy(b => b.guiDepth).ToList())
				if (b.started && b.m_Enabled && live(b)) {
					GUI.begin(b);
					send(b, "OnGUI");
					b.guiDepth = GUI.depth;
				}
			GUI.current = null;

			endOfFrame = true;
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.wait is WaitForEndOfFrame && frameCount >= c.readyFrame)
					step(c);
			endOfFrame = false;
			destroyPending();
			if (pendingLoad != null) {
				string name = pendingLoad;
				List<AsyncOperation> ops = pendingOps.ToList();
				pendingLoad = null;
				pendingOps.Clear();
				load(name);
				foreach (AsyncOperation op in ops) op.done = true;
			}
			drawn = GUI.frameDraws;
			GUI.endFrame();
			Input.endFrame();
		}

		internal static void requestLoad(string name, AsyncOperation op)
		{
			pendingLoad = name;
			if (op != null) pendingOps.Add(op);
		}

		// Destroys every object that is not kept, builds the scene, wakes it, then tells every
		// behaviour of the load (not on the first load, as Unity does not for the first scene).
		static void load(string name)
		{
			int index = scenes.FindIndex(s => s.name == name);
			if (index < 0) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentT == null && !go.kept) destroyNow(go);
			Application.level = index;
			Application.levelName = name;
			building = true;
			try {
				scenes[index].build();
			} finally {
				building = false;
			}
			foreach (MonoBehaviour b in behaviours())
				wake(b);
			if (anySceneLoaded)
				foreach (MonoBehaviour b in behaviours())
					if (b.awoken && live(b)) send(b, "OnLevelWasLoaded", index);
			anySceneLoaded = true;
		}

		static bool live(MonoBehaviour b) { return !b.destroyed && b.go.activeInHierarchy; }

		// The behaviours on active objects, in order.
		static List<MonoBehaviour> behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour b) list.Add(b);
			return list;
		}

		static List<GameObject> subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform child in list[i].transform.children) list.Add(child.go);
			return list;
		}

		// ---- messages ----

		// The most derived method of that name on the class and its bases, private ones too.
		static MethodInfo method(Type type, string name, int args)
		{
			if (!methods.TryGetValue((type, name, args), out MethodInfo found)) {
				for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly && found == null; t = t.BaseType) {
					MethodInfo[] all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name).ToArray();
					found = all.FirstOrDefault(m => m.GetParameters().Length == args) ?? all.FirstOrDefault(m => m.GetParameters().Length == 0);
				}
				methods[(type, name, args)] = found;
			}
			return found;
		}

		// Calls the message if the object has it; an exception is logged and the frame goes on, as in Unity.
		internal static void send(Object target, string name, params object[] args)
		{
			MethodInfo m = method(target.GetType(), name, args.Length);
			if (m == null) return;
			try {
				// A message that returns IEnumerator runs as a coroutine, as in Unity.
				if (m.Invoke(target, m.GetParameters().Length == 0 ? null : args) is IEnumerator routine && target is MonoBehaviour b)
					startCoroutine(b, routine);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
		}

		static void wake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed || building || b.go.prefab || !b.go.activeInHierarchy) return;
			b.awoken = true;
			send(b, "Awake");
			if (b.m_Enabled && live(b)) send(b, "OnEnable");
		}

		internal static Component addComponent(GameObject go, Type type, bool awake)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (awake && c is MonoBehaviour b) wake(b);
			return c;
		}

		internal static void setEnabled(Behaviour behaviour, bool value)
		{
			if (behaviour.m_Enabled == value) return;
			behaviour.m_Enabled = value;
			if (behaviour is MonoBehaviour b && b.awoken && live(b)) send(b, value ? "OnEnable" : "OnDisable");
		}

		// Objects that become active wake (Awake the first time); objects that become inactive are
		// disabled and their coroutines end.
		internal static void setActive(GameObject go, bool value)
		{
			if (go.active == value) return;
			List<GameObject> all = subtree(go);
			HashSet<GameObject> before = new HashSet<GameObject>(all.Where(g => g.activeInHierarchy), ReferenceEqualityComparer.Instance as IEqualityComparer<GameObject>);
			go.active = value;
			foreach (GameObject g in all) {
				if (before.Contains(g) == g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed) {
						if (!value) {
							if (b.awoken && b.m_Enabled) send(b, "OnDisable");
						} else if (!b.awoken)
							wake(b);
						else if (b.m_Enabled && live(b))
							send(b, "OnEnable");
					}
			}
			if (!value) coroutines.RemoveAll(c => !c.owner.go.activeInHierarchy);
		}

		// ---- finding, keeping, destroying ----

		internal static List<Object> find(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c)) found.Add(c);
			return found;
		}

		internal static void keep(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			if (go.transform.parentT == null) go.kept = true;
			else Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
		}

		internal static void destroy(Object obj)
		{
			if (obj == null || pendingDestroys.Contains(obj)) return;
			pendingDestroys.Add(obj);
		}

		static void destroyPending()
		{
			while (pendingDestroys.Count > 0) {
				Object o = pendingDestroys[0];
				pendingDestroys.RemoveAt(0);
				destroyNow(o);
			}
		}

		static void destroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go) {
				List<GameObject> all = subtree(go);
				List<bool> wasActive = all.Select(g => g.activeInHierarchy).ToList();
				for (int i = 0; i < all.Count; i++)
					foreach (Component c in all[i].components.ToArray())
						if (c is MonoBehaviour b && b.awoken && !b.destroyed) {
							if (b.m_Enabled && wasActive[i]) send(b, "OnDisable");
							send(b, "OnDestroy");
						}
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				foreach (GameObject g in all) {
					markDestroyed(g);
					objects.Remove(g);
				}
			} else if (o is Component c && !(o is Transform)) {
				if (c is MonoBehaviour b && b.awoken) {
					if (b.m_Enabled && live(b)) send(b, "OnDisable");
					send(b, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			} else if (o is ScriptableObject) {
				send(o, "OnDisable");
				send(o, "OnDestroy");
				o.destroyed = true;
			} else if (!(o is Transform))
				o.destroyed = true;
			coroutines.RemoveAll(r => r.owner.destroyed);
		}

		static void markDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			step(c);
			return c;
		}

		// Runs the coroutine to its next yield; null (or anything else) waits a frame, a nested
		// IEnumerator or Coroutine waits for that one to end.
		static void step(Coroutine c)
		{
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				more = false;
			}
			if (!more) {
				c.done = true;
				coroutines.Remove(c);
				foreach (Coroutine waiting in coroutines.Where(w => w.wait == c).ToList()) step(waiting);
				return;
			}
			object yielded = c.routine.Current;
			if (yielded is IEnumerator nested) yielded = startCoroutine(c.owner, nested);
			c.wait = yielded;
			c.readyFrame = yielded is WaitForEndOfFrame && !endOfFrame ? frameCount : frameCount + 1;
		}

		// ---- Instantiate, as Unity's serializer copies ----

		internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = cloneObject(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPos = position ?? source.transform.position;
			copy.transform.localRot = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					copyFields(pair.Key, pair.Value, typeof(Component), map, 0);
			foreach (GameObject g in subtree(copy))
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b) wake(b);
			return map[original];
		}

		static GameObject cloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.active = source.active;
			copy.transform.localPos = source.transform.localPos;
			copy.transform.localRot = source.transform.localRot;
			if (parent != null) {
				copy.transform.parentT = parent;
				parent.children.Add(copy.transform);
			}
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = addComponent(copy, c.GetType(), false);
			foreach (Transform child in source.transform.children)
				cloneObject(child.go, copy.transform, map);
			return copy;
		}

		// Serialized fields: public or [SerializeField], not [NonSerialized], static, readonly or const.
		static void copyFields(object from, object to, Type stop, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && t != stop; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && serializable(f.FieldType))
						f.SetValue(to, copyValue(f.GetValue(from), f.FieldType, map, depth));
		}

		static bool isList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray || isList(t)) {
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !isList(e) && serializable(e);
			}
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			// The game's own [Serializable] classes and structs.
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericType
				&& t.Assembly != typeof(object).Assembly;
		}

		// Collections become new ones (a null one empty), references into the copied hierarchy point
		// at the copies, the game's serializable classes are copied field by field.
		static object copyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type))
				return value != null && map.TryGetValue((Object)value, out Object mapped) ? mapped : value;
			if (type.IsArray) {
				Type e = type.GetElementType();
				Array from = (Array)value ?? Array.CreateInstance(e, 0);
				Array to = Array.CreateInstance(e, from.Length);
				for (int i = 0; i < from.Length; i++) to.SetValue(copyValue(from.GetValue(i), e, map, depth), i);
				return to;
			}
			if (isList(type)) {
				Type e = type.GetGenericArguments()[0];
				IList to = (IList)Activator.CreateInstance(type);
				if (value != null)
					foreach (object item in (IList)value) to.Add(copyValue(item, e, map, depth));
				return to;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Assembly == typeof(Object).Assembly && type.IsValueType)
				return value;
			// Unity's serializer has no null for these classes, and goes no deeper than 7 levels.
			if (depth >= 7) return type.IsValueType ? Activator.CreateInstance(type) : null;
			object copy = Activator.CreateInstance(type, true);
			copyFields(value ?? copy, copy, typeof(object), map, depth + 1);
			return copy;
		}
	}
}
