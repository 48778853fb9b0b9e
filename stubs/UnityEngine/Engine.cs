// Stand-in for the engine's player loop: scene loading, lifecycle calls, frames, destruction and cloning.
// The host program registers scene and prefab builders here and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pendingLevel;
		static float fixedTime;

		public static bool Loading { get; private set; }
		public static bool BuildingPrefab { get; private set; }
		public static bool QuitRequested { get; internal set; }
		/// <summary>Where the stand-ins print what they do; the host prints to the console.</summary>
		public static Action<string> Output = Console.WriteLine;
		public static string LoadedScene { get; private set; } = "";
		public static int LoadedIndex { get; private set; }

		public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed).ToArray();
		public static void Print(string line) => Output?.Invoke(line);

		internal static void Register(GameObject go) => objects.Add(go);

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}
		public static void RegisterPrefab(string path, Func<GameObject> build) => prefabBuilders[path] = build;
		internal static string SceneName(int index) => index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null;

		internal static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out var p)) return p;
			if (!prefabBuilders.TryGetValue(path, out var build)) return null;
			BuildingPrefab = true;
			try { p = build(); } finally { BuildingPrefab = false; }
			return prefabs[path] = p;
		}

		/// <summary>Clears the scene's objects, keeping those kept across scene loads, as a new scene of the same run.</summary>
		public static void Reset()
		{
			foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.keep).ToArray()) DestroyNow(go);
			destroyQueue.Clear(); pendingLevel = null; QuitRequested = false; Input.EndFrame();
		}

		/// <summary>Builds a scene at once, as the player does at start.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene not found: " + name); return; }
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.keep && !g.destroyed).ToArray()) DestroyNow(go);
			LoadedScene = name;
			LoadedIndex = sceneOrder.IndexOf(name);
			Print("[scene] " + name);
			int first = objects.Count;
			Loading = true;
			try { build(); } finally { Loading = false; }
			foreach (var go in objects.Skip(first).ToArray()) if (go.activeInHierarchy) foreach (var c in go.components.ToArray()) Awaken(c);
		}

		internal static void RequestLevel(string name) => pendingLevel = name;

		internal static void Awaken(Component c)
		{
			if (!(c is Behaviour b) || b.awoken || c.destroyed) return;
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void OnActivated(GameObject go)
		{
			foreach (var c in go.components.ToArray()) {
				if (c is Behaviour b && !b.awoken) Awaken(b);
				else if (c is Behaviour e && e.enabled) Call(e, "OnEnable");
			}
			foreach (var t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) OnActivated(t.gameObject);
		}

		internal static void OnDeactivated(GameObject go)
		{
			foreach (var c in go.components.ToArray()) {
				if (c is Behaviour b && b.awoken && b.enabled) Call(b, "OnDisable");
				if (c is MonoBehaviour m) foreach (var co in m.coroutines) co.done = true;
			}
			foreach (var t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) OnDeactivated(t.gameObject);
		}

		public static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a message method by name, private ones too; an IEnumerator result runs as a coroutine.</summary>
		public static void Call(Behaviour b, string name, object arg = null)
		{
			var m = FindMethod(b.GetType(), name);
			if (m == null) return;
			object result;
			// An exception thrown by a message method is rethrown with its own stack trace and
			// leaves Step or Run, unlike Unity, which logs it and goes on with the other scripts
			// and frames.
			try { result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is IEnumerator en && b is MonoBehaviour mb) mb.StartCoroutine(en);
		}

		/// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus) to every active behaviour.</summary>
		public static void Broadcast(string name, object arg)
		{
			foreach (var b in Behaviours()) if (b.isActiveAndEnabled) Call(b, name, arg);
		}

		static List<Behaviour> Behaviours() =>
			objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();

		static bool Runs(Behaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
		static void Run(Behaviour b, string name)
		{
			if (Runs(b) && b.started) Call(b, name);
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Step()
		{
			Time.Advance();
			foreach (var b in Behaviours()) if (Runs(b) && !b.started) { b.started = true; Call(b, "Start"); }
			while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f) {
				fixedTime += Time.fixedDeltaTime;
				Time.inFixed = true;
				foreach (var b in Behaviours()) Run(b, "FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
				Time.inFixed = false;
			}
			foreach (var b in Behaviours()) Run(b, "Update");
			foreach (var m in Behaviours().OfType<MonoBehaviour>()) {
				foreach (var inv in m.invokes.Where(i => i.Key <= Time.time).ToArray()) {
					m.invokes.Remove(inv);
					if (!m.destroyed) Call(m, inv.Value);
				}
				foreach (var c in m.coroutines.ToArray()) c.Step();
				m.coroutines.RemoveAll(c => c.done);
			}
			foreach (var b in Behaviours()) Run(b, "LateUpdate");
			EndOfFrame();
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * 60);
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		static void EndOfFrame()
		{
			while (destroyQueue.Count > 0) {
				var list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			if (pendingLevel != null) {
				var level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go) {
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
				go.destroyed = true;
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
			} else if (o is Component c) {
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is Behaviour b && b.awoken) {
				if (active && b.enabled) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			if (c is MonoBehaviour m) foreach (var co in m.coroutines) co.done = true;
			c.destroyed = true;
		}

		// ---- Instantiate: copies a whole tree, references inside it pointing at the copies.
		internal static Object Clone(Object original, Transform parent)
		{
			var srcRoot = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var created = new List<GameObject>();
			Loading = true;
			GameObject root;
			try { root = CopyTree(srcRoot, map, created); }
			finally { Loading = false; }
			root.name = srcRoot.name + "(Clone)";
			foreach (var pair in map.ToArray()) if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
			root.transform.localPosition = srcRoot.transform.position;
			root.transform.localRotation = srcRoot.transform.rotation;
			if (parent != null) root.transform.SetParent(parent, false);
			foreach (var go in created) if (go.activeInHierarchy) foreach (var c in go.components.ToArray()) Awaken(c);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> created)
		{
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.tag = src.tag; go.layer = src.layer; go.activeSelfFlag = src.activeSelfFlag;
			created.Add(go);
			map[src] = go;
			map[src.transform] = go.transform;
			CopyAll(src.transform, go.transform, map);
			foreach (var c in src.components) {
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children) {
				var cc = CopyTree(child.gameObject, map, created);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static readonly HashSet<string> internalFields = new HashSet<string> {
			"instanceId", "destroyed", "<gameObject>k__BackingField", "children", "parentT", "coroutines", "invokes", "awoken", "started" };

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly;

		static void CopyAll(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(src.GetType()))
				if (!internalFields.Contains(f.Name) && !f.IsInitOnly) f.SetValue(dst, CloneValue(f.GetValue(src), map));
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(src.GetType())) {
				if (internalFields.Contains(f.Name) || f.IsInitOnly || f.IsNotSerialized) continue;
				bool serialized = IsEngineType(f.DeclaringType) || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
				if (!serialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				if (!IsEngineType(f.DeclaringType) && !Serializable(f.FieldType)) continue;
				f.SetValue(dst, CloneValue(f.GetValue(src), map));
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t) || OwnSerializable(t);
		}

		static bool OwnSerializable(Type t) => t.IsSerializable && t.Assembly != typeof(object).Assembly;

		static object CloneValue(object v, Dictionary<Object, Object> map)
		{
			switch (v) {
			case null: return null;
			case Object o: return map.TryGetValue(o, out var m) ? m : o;
			case string _: return v;
			case Delegate _: return null;
			case Array a: {
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map), i);
				return copy;
			}
			}
			var t = v.GetType();
			if (t.IsValueType) return v;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(t);
				if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
					foreach (var e in (IList)v) list.Add(CloneValue(e, map));
				return list;
			}
			if (IsEngineType(t) || OwnSerializable(t)) {
				var copy = Activator.CreateInstance(t, true);
				CopyAll(v, copy, map);
				return copy;
			}
			return v;
		}
	}
}
