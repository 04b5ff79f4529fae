// Stand-in for the Unity engine's static services: Time, Input, Screen, Application, Debug, PlayerPrefs,
// Resources, GUI, QualitySettings, WWW and the enums the scripts name. Each does the plain real thing on
// this machine: PlayerPrefs is a file, Resources reads the repo's Resources/ folder, WWW reads files and
// answers web addresses from the web-server stand-in in stubs/web.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// At most one touch exists here, and its position is the mouse position.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 20 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Time
	{
		static float s_DeltaTime;
		internal static bool s_InFixedUpdate;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		// Inside FixedUpdate the step is the fixed one, as in Unity.
		public static float deltaTime { get { return s_InFixedUpdate ? fixedDeltaTime : s_DeltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }

		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			s_DeltaTime = step * timeScale;
			time += s_DeltaTime;
			timeSinceLevelLoad += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_DeltaTime = 0f; time = 0f; timeSinceLevelLoad = 0f;
			timeScale = 1f; fixedDeltaTime = 0.02f; s_InFixedUpdate = false;
		}
	}

	public struct Touch
	{
		public Vector2 position;
		public int tapCount;
		public TouchPhase phase;
	}

	// What the host gave for this frame: keys pressed, the mouse button and touches.
	public static class Input
	{
		static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static bool s_MouseDown, s_MouseUp, s_Touch;
		public static Vector3 mousePosition;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;

		internal static void BeginFrame(HashSet<KeyCode> keys, bool mouseDown, bool mouseUp, bool touch)
		{
			s_Keys = keys;
			s_MouseDown = mouseDown;
			s_MouseUp = mouseUp;
			s_Touch = touch;
		}
		internal static void EndFrame() { s_Keys = new HashSet<KeyCode>(); s_MouseDown = s_MouseUp = s_Touch = false; }

		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }
		/// <summary>
		/// GetKey here is true only in the frame the host reported the key, the same as GetKeyDown.
		/// In Unity, GetKey stays true for every frame the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		/// <summary>
		/// The name is matched against KeyCode member names, ignoring case. An unknown name gives
		/// false here, where Unity throws an ArgumentException.
		/// </summary>
		public static bool GetKeyDown(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && s_Keys.Contains(k); }
		public static bool GetKey(string name) { return GetKeyDown(name); }
		/// <summary>
		/// Only button 0 is ever reported, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
		public static int touchCount { get { return s_Touch ? 1 : 0; } }
		public static Touch[] touches { get { return s_Touch ? new Touch[] { GetTouch(0) } : new Touch[0]; } }
		/// <summary>
		/// The index is ignored and the result is always one just-begun single tap. Unity gives the
		/// touch at that index with its real phase.
		/// </summary>
		public static Touch GetTouch(int index) { Touch t = new Touch(); t.phase = TouchPhase.Began; t.tapCount = 1; t.position = mousePosition; return t; }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, writable fields here. In Unity they are read-only properties that
		/// follow the real window.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Progress jumps from 0 to 1 here, while Unity reports values in between during loading.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public bool allowSceneActivation = true;
		public int priority;
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback s_LogCallback;
		static string s_DataPath, s_PersistentDataPath;

		/// <summary>
		/// This is always LinuxPlayer here, whatever machine runs the code, unlike Unity.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground;
		public static string version = "1.0";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		// Folders the host sets; an environment variable may point them elsewhere, so a try starts empty.
		public static string persistentDataPath
		{
			get { return Folder(ref s_PersistentDataPath, "MONSTERS_DATA", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".monstermadness")); }
			// Unity's persistentDataPath is read-only. This setter also drops the cached
			// PlayerPrefs, so the next read loads the new folder's file.
			set { s_PersistentDataPath = value; PlayerPrefs.Reload(); }
		}
		public static string dataPath
		{
			get { return Folder(ref s_DataPath, "MONSTERS_DATA_PATH", Path.Combine(Engine.RepoRoot, "Resources")); }
			set { s_DataPath = value; }
		}

		static string Folder(ref string field, string variable, string fallback)
		{
			if (field == null)
			{
				string env = Environment.GetEnvironmentVariable(variable);
				field = string.IsNullOrEmpty(env) ? fallback : env;
			}
			Directory.CreateDirectory(field);
			return field;
		}

		internal static void Reset()
		{
			s_LogCallback = null;
			loadedLevel = 0;
			loadedLevelName = null;
		}

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false, null); }
		public static void LoadLevel(int index) { LoadLevel(Engine.SceneName(index)); }
		public static AsyncOperation LoadLevelAsync(string name) { AsyncOperation op = new AsyncOperation(); Engine.RequestLoad(name, false, op); return op; }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.SceneName(index)); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true, null); }
		public static void LoadLevelAdditive(int index) { LoadLevelAdditive(Engine.SceneName(index)); }

		// Stands in for the browser: prints the address.
		public static void OpenURL(string url) { Engine.Output("[browser] open " + url); }

		public static void Quit()
		{
			Engine.Output("[application] the game quit");
			Engine.QuitRequested = true;
		}

		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }

		// Nothing is drawn, so the screenshot is a blank image.
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			File.WriteAllBytes(path, Resources.BlankPng);
			Engine.Output("[application] screenshot saved to " + path);
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; set; }

		public static void Log(object message) { Write(LogType.Log, Convert.ToString(message, CultureInfo.InvariantCulture), string.Empty); }
		/// <summary>
		/// The context is ignored here, while Unity uses it to point at that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write(LogType.Warning, Convert.ToString(message, CultureInfo.InvariantCulture), string.Empty); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, Convert.ToString(message, CultureInfo.InvariantCulture), Environment.StackTrace); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Engine.LogException(exception); }

		internal static void Write(LogType type, string message, string stackTrace)
		{
			string prefix = type == LogType.Log ? string.Empty : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
			string text = prefix + message;
			if (type == LogType.Exception)
			{
				string[] lines = stackTrace.Split('\n');
				for (int i = 0; i < lines.Length && i < 4; i++) text += "\n  " + lines[i].Trim();
			}
			Engine.Output(text);
			// A log made inside the log callback is not handed back to it.
			Application.LogCallback callback = Application.s_LogCallback;
			if (callback == null || s_InCallback) return;
			s_InCallback = true;
			try { callback(message, stackTrace, type); }
			finally { s_InCallback = false; }
		}
		static bool s_InCallback;
	}

	// Kept in a file under persistentDataPath, so the values last from one run to the next.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Reload() { s_Values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return s_Values;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] parts = line.Split(new char[] { '\t' }, 3);
					if (parts.Length < 3) continue;
					string key = Unescape(parts[1]);
					string value = Unescape(parts[2]);
					if (parts[0] == "int") s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
					else if (parts[0] == "float") s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
					else s_Values[key] = value;
				}
				return s_Values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
				}
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		static void Set(string key, object value)
		{
			// Each change rewrites the whole file at once. Unity keeps changes in memory until
			// Save is called or the application quits.
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				b.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t')
					.Append(Escape(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString());
		}
	}

	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public byte[] bytes { get { return m_Bytes; } }
	}

	// Reads the repo's Resources/ folder (text and images), gives back the prefabs the host registered, and a
	// blank placeholder for missing art.
	public static class Resources
	{
		internal static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
		static readonly string[] TextExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };
		static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == null || type.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject prefab = Engine.LoadPrefab(path);
				if (prefab != null) return prefab;
			}
			string file = Path.Combine(Engine.RepoRoot, "Resources", path);
			if (type == null || type == typeof(TextAsset) || type == typeof(Object))
				foreach (string ext in TextExtensions)
					if (File.Exists(file + ext))
					{
						TextAsset asset = new TextAsset();
						asset.m_Bytes = File.ReadAllBytes(file + ext);
						asset.name = name;
						return asset;
					}
			foreach (string ext in ImageExtensions)
				if (File.Exists(file + ext))
					return Art(type ?? typeof(Texture2D), name, File.ReadAllBytes(file + ext));
			// A missing Texture2D, Texture, Sprite, AudioClip, Font or Material gives a blank
			// asset here, where Unity gives null.
			return Art(type, name, null);
		}

		// A blank asset of an art type; anything else missing is null.
		static Object Art(Type type, string name, byte[] image)
		{
			Object art = null;
			if (type == typeof(Texture2D) || type == typeof(Texture)) art = WWW.MakeTexture(image ?? BlankPng);
			else if (type == typeof(Sprite))
			{
				Texture2D tex = WWW.MakeTexture(image ?? BlankPng);
				tex.name = name;
				art = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			}
			else if (type == typeof(AudioClip)) art = new AudioClip();
			else if (type == typeof(Font)) art = new Font();
			else if (type == typeof(Material)) art = new Material();
			if (art != null) art.name = name;
			return art;
		}

		/// <summary>
		/// This is done at once here, while Unity's unload finishes over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.m_Done = true; return op; }
	}

	// Immediate-mode GUI: nothing is drawn; the labels of this frame are noted for the host's screen.
	public static class GUI
	{
		public static void Label(Rect position, string text) { Engine.s_GuiLabels.Add(text); }
	}

	// Reads file:// addresses and local paths from disk; http and https addresses are answered by the
	// web-server stand-in's files under stubs/web/<host>/<path>. An address with no file fails like an
	// unreachable server.
	public class WWW : IDisposable
	{
		byte[] m_Bytes = new byte[0];
		public string url { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// This is done as soon as it is constructed, while Unity's WWW downloads over several
		/// frames.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			string file = null;
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
				file = Path.Combine(Engine.RepoRoot, "stubs", "web", uri.Host + uri.AbsolutePath.Replace('/', Path.DirectorySeparatorChar));
			else if (uri != null && uri.IsFile)
				file = uri.LocalPath;
			if (file != null && File.Exists(file)) m_Bytes = File.ReadAllBytes(file);
			else if (uri != null && !uri.IsFile) error = "Could not resolve host: " + uri.Host;
			else error = "Couldn't open file " + url;
		}

		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public Texture2D texture { get { Texture2D t = MakeTexture(m_Bytes); t.name = url; return t; } }
		public void Dispose() { }

		// A texture of the image's size, read from a PNG header; nothing else is decoded.
		internal static Texture2D MakeTexture(byte[] data)
		{
			Texture2D t = new Texture2D();
			if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				t.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				t.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			return t;
		}
	}
}
