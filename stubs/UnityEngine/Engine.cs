// Stand-in for the Unity engine's runtime: the frame loop, messages (Awake, Start, Update, ...), SendMessage,
// coroutines, Invoke, Instantiate/Destroy, scene loading and the host hooks that Unity itself would be.
// Not Unity: a plain loop that calls the scripts the way the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameStep = 1f / 30f;
		public static bool QuitRequested;
		public static Action<string> Output = Console.WriteLine;

		internal static int s_BuildingAsset;
		static int s_Suspend;
		static List<GameObject> s_Objects = new List<GameObject>();
		static List<GameObject> s_Pending = new List<GameObject>();
		static List<KeyValuePair<Object, float>> s_ToDestroy = new List<KeyValuePair<Object, float>>();
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static List<Action> s_NextFrame = new List<Action>();
		static List<string> s_SceneNames = new List<string>();
		static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static Dictionary<string, MethodInfo[]> s_Methods = new Dictionary<string, MethodInfo[]>();
		static string s_PendingLoad;
		static bool s_PendingAdditive;
		static AsyncOperation s_PendingOperation;
		static HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();
		static GameObject s_NextMouseDown, s_NextMouseUp;
		static bool s_NextTap;
		static float s_FixedAccumulator;
		internal static int s_FrameCount;
		internal static List<string> s_GuiLabels = new List<string>();
		static string s_RepoRoot;

		class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Time; }

		public static IEnumerable<GameObject> SceneObjects { get { return new List<GameObject>(s_Objects); } }
		public static List<string> GuiLabels { get { return new List<string>(s_GuiLabels); } }

		public static string RepoRoot
		{
			get
			{
				if (s_RepoRoot != null) return s_RepoRoot;
				string env = Environment.GetEnvironmentVariable("MONSTERS_REPO");
				if (!string.IsNullOrEmpty(env)) return s_RepoRoot = env;
				foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "stubs")))
							return s_RepoRoot = d.FullName;
				return s_RepoRoot = Directory.GetCurrentDirectory();
			}
			set { s_RepoRoot = value; }
		}

		// Drops every object, prefab, scene and timer, so a test starts from nothing.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear(); s_Pending.Clear(); s_ToDestroy.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
			foreach (GameObject prefab in s_Prefabs.Values)
				foreach (Transform t in prefab.transform.Descendants()) t.gameObject.m_Destroyed = true;
			s_NextFrame.Clear(); s_SceneNames.Clear(); s_Scenes.Clear(); s_PrefabBuilders.Clear(); s_Prefabs.Clear();
			s_PendingLoad = null; s_PendingOperation = null; s_NextKeys.Clear(); s_NextMouseDown = s_NextMouseUp = null;
			s_NextTap = false; s_FixedAccumulator = 0f; s_FrameCount = 0; s_GuiLabels.Clear(); s_Suspend = 0; s_BuildingAsset = 0;
			QuitRequested = false;
			Time.Reset();
			Input.EndFrame();
			PlayerPrefs.Reload();
			Application.Reset();
			Social.Reset();
		}

		public static void RegisterScene(string name, Action build)
		{
			s_SceneNames.Add(name);
			s_Scenes[name] = build;
		}

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			s_PrefabBuilders[path] = build;
			s_Prefabs.Remove(path);
		}

		internal static GameObject LoadPrefab(string path)
		{
			GameObject go;
			if (s_Prefabs.TryGetValue(path, out go)) return go;
			Func<GameObject> build;
			if (!s_PrefabBuilders.TryGetValue(path, out build)) return null;
			s_BuildingAsset++;
			try { go = build(); }
			finally { s_BuildingAsset--; }
			s_Prefabs[path] = go;
			return go;
		}

		public static void LoadFirstScene() { DoLoad(s_SceneNames[0], false); }

		internal static void RequestLoad(string name, bool additive, AsyncOperation op)
		{
			s_PendingLoad = name;
			s_PendingAdditive = additive;
			s_PendingOperation = op;
		}

		internal static string SceneName(int index) { return index >= 0 && index < s_SceneNames.Count ? s_SceneNames[index] : null; }

		static void DoLoad(string name, bool additive)
		{
			Action build;
			if (name == null || !s_Scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in new List<GameObject>(s_Objects))
					if (!go.m_Destroyed && go.transform.parent == null && !go.m_KeepOnLoad) DestroyNow(go);
				Application.loadedLevelName = name;
				Application.loadedLevel = s_SceneNames.IndexOf(name);
				Time.timeSinceLevelLoad = 0f;
			}
			s_Suspend++;
			try { build(); }
			finally { s_Suspend--; }
			ProcessPending();
			if (!additive)
				foreach (GameObject go in new List<GameObject>(s_Objects))
					SendMessage(go, "OnLevelWasLoaded", Application.loadedLevel, true, SendMessageOptions.DontRequireReceiver);
		}

		public static void NextFrame(Action a) { s_NextFrame.Add(a); }
		public static void PressKey(KeyCode key) { s_NextKeys.Add(key); }
		public static void Click(GameObject go) { s_NextMouseDown = go; }
		public static void Tap() { s_NextTap = true; }

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameStep);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		// One frame, in Unity's order: input, FixedUpdate, mouse events, Start, Update, coroutines and Invoke,
		// animation and audio, LateUpdate, OnGUI, then the end-of-frame destroys and level load.
		public static void Frame()
		{
			s_FrameCount++;
			Time.Advance(FrameStep);

			List<Action> actions = s_NextFrame;
			s_NextFrame = new List<Action>();
			foreach (Action a in actions) Guard(a);

			GameObject mouseDown = s_NextMouseDown, mouseUp = s_NextMouseUp;
			s_NextMouseUp = mouseDown;
			s_NextMouseDown = null;
			Input.BeginFrame(s_NextKeys, mouseDown != null || s_NextTap, mouseUp != null, s_NextTap);
			s_NextKeys = new HashSet<KeyCode>();
			s_NextTap = false;

			if (Time.fixedDeltaTime > 0f)
			{
				s_FixedAccumulator += Time.deltaTime;
				// At most 20 FixedUpdate steps run per frame, and any time left over stays in the
				// accumulator; Unity limits catch-up through Time.maximumDeltaTime instead of a
				// fixed step count.
				for (int n = 0; s_FixedAccumulator >= Time.fixedDeltaTime && n < 20; n++)
				{
					s_FixedAccumulator -= Time.fixedDeltaTime;
					Time.s_InFixedUpdate = true;
					try { CallAll("FixedUpdate"); }
					finally { Time.s_InFixedUpdate = false; }
				}
			}

			if (HasCollider(mouseDown)) SendMessage(mouseDown, "OnMouseDown", null, false, SendMessageOptions.DontRequireReceiver);
			if (HasCollider(mouseUp))
			{
				SendMessage(mouseUp, "OnMouseUp", null, false, SendMessageOptions.DontRequireReceiver);
				if (HasCollider(mouseUp)) SendMessage(mouseUp, "OnMouseUpAsButton", null, false, SendMessageOptions.DontRequireReceiver);
			}

			CallAll("Update");
			RunCoroutines();
			RunInvokes();
			foreach (GameObject go in new List<GameObject>(s_Objects))
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && c.m_Awoken) c.EngineUpdate();
			}
			CallAll("LateUpdate");
			s_GuiLabels.Clear();
			CallAll("OnGUI");

			for (int i = 0; i < s_ToDestroy.Count; i++)
			{
				if (s_ToDestroy[i].Value <= Time.time + 1e-5f)
				{
					Object o = s_ToDestroy[i].Key;
					s_ToDestroy.RemoveAt(i--);
					DestroyNow(o);
				}
			}
			if (s_PendingLoad != null)
			{
				string name = s_PendingLoad;
				AsyncOperation op = s_PendingOperation;
				s_PendingLoad = null;
				s_PendingOperation = null;
				DoLoad(name, s_PendingAdditive);
				if (op != null) op.m_Done = true;
			}
			Input.EndFrame();
		}

		static bool HasCollider(GameObject go)
		{
			return go != null && go.activeInHierarchy && go.GetComponent<Collider>() != null;
		}

		static void CallAll(string message)
		{
			foreach (GameObject go in new List<GameObject>(s_Objects))
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed || !mb.m_Awoken || !mb.m_Enabled || !go.activeInHierarchy) continue;
					if (!mb.m_Started)
					{
						mb.m_Started = true;
						CallMessage(mb, "Start");
						if (mb.m_Destroyed || !mb.m_Enabled || !go.activeInHierarchy) continue;
					}
					CallMessage(mb, message);
				}
			}
		}

		internal static void Register(GameObject go)
		{
			if (go.m_IsAsset) return;
			s_Objects.Add(go);
			if (s_Suspend > 0) s_Pending.Add(go);
		}

		static void ProcessPending()
		{
			if (s_Suspend > 0) return;
			List<GameObject> pending = s_Pending;
			s_Pending = new List<GameObject>();
			foreach (GameObject go in pending)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Awoken && !c.m_Destroyed && go.activeInHierarchy) Awaken(c);
			}
		}

		// Awake, then OnEnable when enabled, as Unity does for a component that becomes live.
		static void Awaken(Component c)
		{
			c.m_Awoken = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) CallMessage(mb, "Awake");
			Behaviour b = c as Behaviour;
			if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy && (b == null || b.m_Enabled)) Enable(c);
		}

		static void Enable(Component c)
		{
			c.OnEngineEnable();
			if (c is MonoBehaviour) CallMessage((MonoBehaviour)c, "OnEnable");
		}

		static void Disable(Component c)
		{
			if (c is MonoBehaviour) CallMessage((MonoBehaviour)c, "OnDisable");
			c.OnEngineDisable();
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_Destroyed || !b.m_Awoken || !b.m_GameObject.activeInHierarchy) return;
			if (b.m_Enabled) Enable(b);
			else Disable(b);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null)
			{
				Debug.LogError("AddComponent asking for an invalid type");
				return null;
			}
			if (type == typeof(Transform)) return go.transform;
			Component c;
			if (type == typeof(RectTransform))
			{
				Transform old = go.m_Transform;
				RectTransform rt = new RectTransform();
				rt.m_GameObject = go;
				rt.m_Parent = old.m_Parent;
				rt.m_Children = old.m_Children;
				rt.m_LocalPosition = old.m_LocalPosition;
				rt.m_LocalRotation = old.m_LocalRotation;
				rt.m_LocalScale = old.m_LocalScale;
				if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
				foreach (Transform child in rt.m_Children) child.m_Parent = rt;
				go.m_Components[go.m_Components.IndexOf(old)] = rt;
				go.m_Transform = rt;
				return rt;
			}
			c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (go.m_IsAsset) return c;
			if (s_Suspend > 0)
			{
				if (!s_Pending.Contains(go)) s_Pending.Add(go);
			}
			else if (go.activeInHierarchy) Awaken(c);
			return c;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		internal static Dictionary<GameObject, bool> SnapshotActive(GameObject go)
		{
			Dictionary<GameObject, bool> d = new Dictionary<GameObject, bool>();
			foreach (Transform t in go.transform.Descendants()) d[t.gameObject] = t.gameObject.activeInHierarchy;
			return d;
		}

		internal static void ApplyActivation(GameObject root, Dictionary<GameObject, bool> before)
		{
			if (root.m_IsAsset || root.m_Destroyed) return;
			foreach (Transform t in root.transform.Descendants())
			{
				GameObject go = t.gameObject;
				bool was;
				if (!before.TryGetValue(go, out was) || go.m_Destroyed) continue;
				bool now = go.activeInHierarchy;
				if (was == now || (s_Suspend > 0 && s_Pending.Contains(go))) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c.m_Destroyed || go.activeInHierarchy != now) continue;
					Behaviour b = c as Behaviour;
					if (now)
					{
						if (!c.m_Awoken) Awaken(c);
						else if (b == null || b.m_Enabled) Enable(c);
					}
					else if (c.m_Awoken && (b == null || b.m_Enabled)) Disable(c);
				}
				if (!now) StopObjectCoroutines(go);
			}
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.m_ActiveSelf == value) return;
			Dictionary<GameObject, bool> before = SnapshotActive(go);
			go.m_ActiveSelf = value;
			ApplyActivation(go, before);
		}

		internal static void SetActiveRecursive(GameObject go, bool value)
		{
			Dictionary<GameObject, bool> before = SnapshotActive(go);
			foreach (Transform t in go.transform.Descendants()) t.gameObject.m_ActiveSelf = value;
			ApplyActivation(go, before);
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj == null) return;
			s_ToDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<Transform> all = go.transform.Descendants();
				foreach (Transform t in all)
				{
					if (!t.gameObject.activeInHierarchy) continue;
					foreach (Component c in t.gameObject.m_Components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if (c.m_Awoken && !c.m_Destroyed && (b == null || b.m_Enabled)) Disable(c);
					}
				}
				foreach (Transform t in all)
					foreach (Component c in t.gameObject.m_Components.ToArray())
						if (c.m_Awoken && !c.m_Destroyed && c is MonoBehaviour) CallMessage((MonoBehaviour)c, "OnDestroy");
				foreach (Transform t in all)
				{
					t.gameObject.m_Destroyed = true;
					foreach (Component c in t.gameObject.m_Components) c.m_Destroyed = true;
					StopObjectCoroutines(t.gameObject);
					s_Objects.Remove(t.gameObject);
				}
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
			}
			else if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				Behaviour b = comp as Behaviour;
				if (comp.m_Awoken && comp.m_GameObject.activeInHierarchy && (b == null || b.m_Enabled)) Disable(comp);
				if (comp.m_Awoken && comp is MonoBehaviour) CallMessage((MonoBehaviour)comp, "OnDestroy");
				comp.m_Destroyed = true;
				comp.m_GameObject.m_Components.Remove(comp);
				foreach (Coroutine co in s_Coroutines) if (co.m_Owner == comp) co.m_Done = true;
			}
			else obj.m_Destroyed = true;
		}

		// Instantiate: copies the tree with its components and their serialized fields, pointing references
		// inside the copied tree at the copies.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if (source == null) return CloneAsset(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Transform> all = source.transform.Descendants();
			int asset = s_BuildingAsset;
			s_BuildingAsset = 0;
			s_Suspend++;
			try
			{
				foreach (Transform t in all)
				{
					GameObject go = new GameObject(t.gameObject.name);
					go.tag = t.gameObject.tag;
					go.layer = t.gameObject.layer;
					go.m_ActiveSelf = t.gameObject.m_ActiveSelf;
					if (t is RectTransform) AddComponent(go, typeof(RectTransform));
					map[t.gameObject] = go;
					map[t] = go.transform;
					if (t != source.transform)
					{
						Transform parent = (Transform)map[t.m_Parent];
						go.transform.m_Parent = parent;
						parent.m_Children.Add(go.transform);
					}
					go.transform.m_LocalPosition = t.m_LocalPosition;
					go.transform.m_LocalRotation = t.m_LocalRotation;
					go.transform.m_LocalScale = t.m_LocalScale;
					foreach (Component c in t.gameObject.m_Components)
					{
						if (c is Transform || c.m_Destroyed) continue;
						Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
						copy.m_GameObject = go;
						go.m_Components.Add(copy);
						map[c] = copy;
					}
				}
				foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
				{
					Component from = pair.Key as Component;
					if (from == null || from is Transform) continue;
					CopyFields(from, (Component)pair.Value, map);
				}
				GameObject root = (GameObject)map[source];
				root.name = source.name + "(Clone)";
				if (position.HasValue) root.transform.m_LocalPosition = position.Value;
				else root.transform.m_LocalPosition = source.transform.position;
				if (rotation.HasValue) root.transform.m_LocalRotation = rotation.Value;
				else root.transform.m_LocalRotation = source.transform.rotation;
			}
			finally
			{
				s_Suspend--;
				s_BuildingAsset = asset;
			}
			ProcessPending();
			return map[original];
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, f.GetValue(original));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Engine).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					if (!engine)
					{
						bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
						if (!serialized || !IsSerializable(f.FieldType)) continue;
					}
					f.SetValue(to, Remap(f.GetValue(from), map, engine));
				}
			}
			Behaviour bf = from as Behaviour;
			if (bf != null) ((Behaviour)to).m_Enabled = bf.m_Enabled;
			to.OnCloned(from);
		}

		static bool IsSerializable(Type t)
		{
			// Any value type counts as serializable here, while Unity serializes a custom struct
			// field only when the struct is marked [Serializable].
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static object Remap(object value, Dictionary<Object, Object> map, bool engine)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null && !engine)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, false), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && !engine && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map, false));
				return copy;
			}
			// An instance of a [Serializable] class comes back as the same reference, so the
			// original and the clone share it; Unity's Instantiate gives the clone its own
			// deserialized copy. The same sharing applies to such elements inside copied arrays
			// and lists.
			return value;
		}

		// SendMessage: every MonoBehaviour of an active object, enabled or not; a one-parameter overload that
		// takes the value is preferred, else a parameterless one.
		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (go == null || !go.activeInHierarchy) return;
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, value, hasValue);
				if (m == null) continue;
				found = true;
				Call(mb, m, value);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) list.Add(m);
			return s_Methods[key] = list.ToArray();
		}

		internal static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
		{
			MethodInfo[] methods = Methods(type, name);
			if (value != null)
				foreach (MethodInfo m in methods)
					if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) return m;
			foreach (MethodInfo m in methods)
				if (m.GetParameters().Length == 0) return m;
			if (value == null)
				foreach (MethodInfo m in methods)
					if (m.GetParameters().Length == 1) return m;
			return null;
		}

		static void CallMessage(MonoBehaviour mb, string name)
		{
			foreach (MethodInfo m in Methods(mb.GetType(), name))
			{
				if (m.GetParameters().Length != 0) continue;
				Call(mb, m, null);
				return;
			}
		}

		static void Call(MonoBehaviour mb, MethodInfo m, object value)
		{
			object[] args = new object[0];
			if (m.GetParameters().Length == 1)
			{
				Type p = m.GetParameters()[0].ParameterType;
				args = new object[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
			}
			object result = null;
			try { result = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return; }
			IEnumerator routine = result as IEnumerator;
			if (routine != null) StartCoroutine(mb, routine, m.Name);
		}

		// An animation event calls its function on the object's scripts, with the event's parameter when the
		// function takes one.
		internal static void FireEvent(GameObject go, AnimationEvent e)
		{
			if (go == null || !go.activeInHierarchy) return;
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				foreach (MethodInfo m in Methods(mb.GetType(), e.functionName))
				{
					object arg = null;
					if (m.GetParameters().Length == 1)
					{
						Type p = m.GetParameters()[0].ParameterType;
						if (p == typeof(string)) arg = e.stringParameter;
						else if (p == typeof(float)) arg = e.floatParameter;
						else if (p == typeof(int)) arg = e.intParameter;
						else if (p == typeof(AnimationEvent)) arg = e;
						else arg = e.objectReferenceParameter;
					}
					found = true;
					Call(mb, m, arg);
					break;
				}
			}
			if (!found) Debug.LogWarning("AnimationEvent '" + e.functionName + "' on '" + go.name + "' has no receiver!");
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Debug.Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? string.Empty);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Name = name;
			co.m_Stack.Push(routine);
			Advance(co);
			if (!co.m_Done) s_Coroutines.Add(co);
			return co;
		}

		// Runs the coroutine to its next yield; a nested IEnumerator runs inline, a finished one lets its
		// parent go on at once.
		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					LogException(e);
					co.m_Done = true;
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) co.m_Done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.m_Stack.Push((IEnumerator)y);
					continue;
				}
				Coroutine nested = y as Coroutine;
				if (nested != null && nested.m_Done) continue;
				co.m_Wait = y;
				co.m_YieldFrame = s_FrameCount;
				if (y is WaitForSeconds) co.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.m_Wait;
			if (s_FrameCount <= co.m_YieldFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.m_ResumeTime - 1e-5f;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
				if (Ready(co)) Advance(co);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (co.m_Owner != owner) continue;
				if (name != null && co.m_Name != name) continue;
				if (routine != null && !co.m_Stack.Contains(routine)) continue;
				co.m_Done = true;
			}
		}

		static void StopObjectCoroutines(GameObject go)
		{
			foreach (Coroutine co in s_Coroutines) if (co.m_Owner.m_GameObject == go) co.m_Done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + delay });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.Owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
				if (Time.time < e.Time - 1e-5f || !s_Invokes.Contains(e)) continue;
				s_Invokes.Remove(e);
				CallMessage(e.Owner, e.Method);
			}
		}

		// The object's path in the scene, with #N where siblings share a name.
		public static string ScenePath(GameObject go)
		{
			string path = null;
			for (Transform t = go.transform; t != null; t = t.m_Parent)
			{
				List<GameObject> siblings = new List<GameObject>();
				if (t.m_Parent != null) foreach (Transform s in t.m_Parent.m_Children) siblings.Add(s.gameObject);
				else foreach (GameObject r in s_Objects) if (r.transform.m_Parent == null) siblings.Add(r);
				List<GameObject> same = siblings.FindAll(s => s.name == t.name);
				string part = same.Count > 1 ? t.name + "#" + same.IndexOf(t.gameObject) : t.name;
				path = path == null ? part : part + "/" + path;
			}
			return path;
		}

		// Finds an active object by a scene path as ScenePath writes it ("a/b#2/c").
		public static GameObject FindByPath(string path)
		{
			List<Transform> level = new List<Transform>();
			foreach (GameObject r in s_Objects) if (r.transform.m_Parent == null) level.Add(r.transform);
			Transform found = null;
			foreach (string part in path.Split('/'))
			{
				string name = part;
				int index = 0;
				int hash = part.LastIndexOf('#');
				if (hash > 0 && int.TryParse(part.Substring(hash + 1), out index)) name = part.Substring(0, hash);
				List<Transform> same = level.FindAll(t => t.name == name);
				if (index >= same.Count) return null;
				found = same[index];
				level = found.m_Children;
			}
			return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
		}
	}
}
