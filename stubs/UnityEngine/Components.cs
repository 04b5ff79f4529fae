// Stand-in for the Unity engine's built-in components and assets: renderers, materials, text, cameras,
// audio, legacy Animation, Animator, particles and colliders. Nothing is drawn or heard: each keeps the
// state the scripts set and read, and the animation and audio clocks advance with the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Texture : Object
	{
		public int width = 1;
		public int height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		internal Texture2D() { }
	}

	public class Sprite : Object
	{
		Rect m_Rect;
		Texture2D m_Texture;
		Vector2 m_Pivot;
		public Rect rect { get { return m_Rect; } }
		public Texture2D texture { get { return m_Texture; } }
		public Vector2 pivot { get { return m_Pivot; } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.m_Texture = texture;
			s.m_Rect = rect;
			s.m_Pivot = pivot;
			s.name = texture != null ? texture.name : string.Empty;
			return s;
		}
		/// <summary>
		/// The pixelsPerUnit argument is ignored in this stub, while Unity uses it to set the
		/// sprite's size in world units.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}
		/// <summary>
		/// The property name is ignored in this stub, so every call moves mainTextureOffset; in
		/// Unity, the offset of the named texture property is set.
		/// </summary>
		public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
		/// <summary>
		/// As with SetTextureOffset, the property name is ignored and mainTextureScale is always
		/// set, unlike Unity, which scales the named texture property.
		/// </summary>
		public void SetTextureScale(string propertyName, Vector2 scale) { mainTextureScale = scale; }
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material m_Shared;
		Material m_Instance;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material sharedMaterial { get { return m_Shared; } set { m_Shared = value; m_Instance = null; } }
		// The renderer's own copy, made on first use, as in Unity.
		public Material material
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = m_Shared != null ? new Material(m_Shared) : new Material();
					m_Instance.name = (m_Shared != null ? m_Shared.name : "Default-Material") + " (Instance)";
					m_Shared = m_Instance;
				}
				return m_Instance;
			}
			set { m_Shared = value; m_Instance = value; }
		}

		internal override void OnCloned(Component source)
		{
			m_Instance = null;
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Font : Object
	{
		public Material material;
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public Color color = Color.white;
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text = string.Empty;
		public Font font;
		public Material material;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public Vector2 pixelOffset;
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>
		/// The object FindWithTag returns is used whether or not its Camera is enabled, while
		/// Unity's Camera.main considers only enabled cameras tagged MainCamera.
		/// </summary>
		public static Camera main { get { GameObject go = GameObject.FindWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; } }
		public static Camera mainCamera { get { return main; } }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class AudioClip : Object
	{
		float m_Length = 1f;
		/// <summary>
		/// The length is settable and starts at 1 second here, while in Unity it is read-only and
		/// comes from the clip's audio data.
		/// </summary>
		public float length { get { return m_Length; } set { m_Length = value; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool ignoreListenerPause;
		public float time;
		bool m_Playing;
		float m_Delay;

		public bool isPlaying { get { return m_Playing; } }
		public void Play() { m_Playing = clip != null; time = 0f; m_Delay = 0f; }
		public void Stop() { m_Playing = false; time = 0f; }
		public void Pause() { m_Playing = false; }

		// Audio runs on the frame clock and is not held by a time scale of 0, as in Unity.
		internal override void EngineUpdate()
		{
			// AudioListener.pause is not checked, so sources keep advancing while it is set; Unity
			// holds every source whose ignoreListenerPause is false.
			if (!m_Playing || !enabled) return;
			if (m_Delay > 0f) { m_Delay -= Engine.FrameStep; return; }
			time += Engine.FrameStep * pitch;
			if (clip != null && time >= clip.length)
			{
				if (loop) time -= clip.length;
				else { m_Playing = false; time = clip.length; }
			}
		}
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public class AnimationClip : Object
	{
		float m_Length = 1f;
		internal List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public WrapMode wrapMode = WrapMode.Default;
		/// <summary>
		/// Settable here and 1 second by default, whereas Unity's AnimationClip.length is read-only
		/// and comes from the clip's curves.
		/// </summary>
		public float length { get { return m_Length; } set { m_Length = value; } }
		public AnimationClip() { }
		public AnimationClip(string name, float length, params AnimationEvent[] events)
		{
			this.name = name;
			m_Length = length;
			foreach (AnimationEvent e in events) AddEvent(e);
		}
		public void AddEvent(AnimationEvent e)
		{
			int i = m_Events.Count;
			while (i > 0 && m_Events[i - 1].time > e.time) i--;
			m_Events.Insert(i, e);
		}
		public AnimationEvent[] events { get { return m_Events.ToArray(); } }
	}

	public class AnimationState
	{
		internal AnimationClip m_Clip;
		internal Animation m_Owner;
		internal bool m_Playing;
		internal int m_NextEvent;
		public string name;
		public float time;
		public float speed = 1f;
		public int layer;
		public WrapMode wrapMode;
		public bool enabled { get { return m_Playing; } set { m_Playing = value; } }
		public AnimationClip clip { get { return m_Clip; } }
		public float length { get { return m_Clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	// Legacy Animation: named clips that advance with game time and fire their events by SendMessage.
	public class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> m_States = new List<AnimationState>();
		internal List<string> m_Queue = new List<string>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			if (state == null)
			{
				state = new AnimationState();
				state.name = newName;
				state.m_Owner = this;
				m_States.Add(state);
			}
			state.m_Clip = clip;
			state.wrapMode = clip.wrapMode;
			if (this.clip == null) this.clip = clip;
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.m_Clip : null; }
		public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States).GetEnumerator(); }
		public bool isPlaying { get { return m_States.Exists(s => s.m_Playing); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.m_Playing; }

		public bool Play() { return clip != null && Play(clip.name); }
		/// <summary>
		/// The play mode is ignored in this stub.
		/// </summary>
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		/// <summary>
		/// The mode is ignored: every other state is stopped whatever its layer, whereas Unity's
		/// StopSameLayer stops only states on the same layer.
		/// </summary>
		public bool Play(string name, PlayMode mode)
		{
			AnimationState state = this[name];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in m_States) if (s != state) s.m_Playing = false;
			m_Queue.Clear();
			Start(state);
			return true;
		}
		public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string name, QueueMode mode)
		{
			AnimationState state = this[name];
			if (state == null) return null;
			if (mode == QueueMode.PlayNow || !isPlaying) Play(name);
			else m_Queue.Add(name);
			return state;
		}
		public void Stop() { foreach (AnimationState s in m_States) { s.m_Playing = false; s.time = 0f; } m_Queue.Clear(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.m_Playing = false; s.time = 0f; } }

		void Start(AnimationState state)
		{
			state.time = 0f;
			state.m_NextEvent = 0;
			state.m_Playing = true;
		}

		internal override void OnEngineEnable()
		{
			if (playAutomatically && clip != null && !isPlaying && this[clip.name] != null) Play(clip.name);
		}

		internal override void OnCloned(Component source)
		{
			Animation from = (Animation)source;
			m_States = new List<AnimationState>();
			m_Queue = new List<string>();
			foreach (AnimationState s in from.m_States)
			{
				AnimationState copy = (AnimationState)s.GetType().GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(s, null);
				copy.m_Owner = this;
				copy.m_Playing = false;
				m_States.Add(copy);
			}
		}

		internal override void EngineUpdate()
		{
			if (!enabled) return;
			foreach (AnimationState s in m_States.ToArray())
			{
				if (!s.m_Playing || m_Destroyed) continue;
				s.time += Time.deltaTime * s.speed;
				FireEvents(s);
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (s.time < s.length || !s.m_Playing) continue;
				// PingPong is treated like Loop, jumping back to the start, while Unity plays the
				// clip backwards on alternate passes.
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
				{
					s.time -= s.length;
					s.m_NextEvent = 0;
					FireEvents(s);
				}
				else if (mode != WrapMode.ClampForever)
				{
					s.m_Playing = false;
					s.time = 0f;
					if (m_Queue.Count > 0)
					{
						string next = m_Queue[0];
						m_Queue.RemoveAt(0);
						AnimationState n = this[next];
						if (n != null) Start(n);
					}
				}
			}
		}

		// Fires, in time order, every event of the clip that the state's time has reached.
		void FireEvents(AnimationState s)
		{
			List<AnimationEvent> events = s.m_Clip.m_Events;
			while (s.m_NextEvent < events.Count && s.m_Playing && !m_Destroyed && events[s.m_NextEvent].time <= s.time)
				Engine.FireEvent(gameObject, events[s.m_NextEvent++]);
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_Time;
		internal float m_Length;
		public bool IsName(string name) { return m_Name == name || (m_Name != null && m_Name.EndsWith("." + name)); }
		public float normalizedTime { get { return m_Length > 0f ? m_Time / m_Length : 1f; } }
		public float length { get { return m_Length; } }
	}

	// Animator: named states with a length, events and an optional next state, set up by the host.
	public class Animator : Behaviour
	{
		class State { public string Name; public float Length; public string Next; public AnimationEvent[] Events; }
		Dictionary<string, State> m_States = new Dictionary<string, State>();
		State m_Current;
		float m_Time;
		int m_NextEvent;
		public float speed = 1f;

		public void AddState(string name, float length, string next = null, params AnimationEvent[] events)
		{
			m_States[name] = new State { Name = name, Length = length, Next = next, Events = events };
		}
		public void Play(string stateName) { Play(stateName, 0, 0f); }
		/// <summary>
		/// The layer argument is ignored here, since this Animator keeps a single current state,
		/// unlike Unity's per-layer state machines.
		/// </summary>
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			State s;
			if (!m_States.TryGetValue(stateName, out s))
			{
				Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
				return;
			}
			m_Current = s;
			m_Time = normalizedTime * s.Length;
			m_NextEvent = 0;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			if (m_Current != null) { info.m_Name = m_Current.Name; info.m_Time = m_Time; info.m_Length = m_Current.Length; }
			return info;
		}

		internal override void OnCloned(Component source)
		{
			m_States = new Dictionary<string, State>(((Animator)source).m_States);
			m_Current = null;
		}

		internal override void EngineUpdate()
		{
			if (!enabled || m_Current == null) return;
			m_Time += Time.deltaTime * speed;
			State s = m_Current;
			while (m_NextEvent < s.Events.Length && s.Events[m_NextEvent].time <= m_Time && m_Current == s && !m_Destroyed)
				Engine.FireEvent(gameObject, s.Events[m_NextEvent++]);
			if (m_Current == s && m_Time >= s.Length && s.Next != null && m_States.ContainsKey(s.Next)) Play(s.Next);
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public int particleCount { get; internal set; }
		public void Emit() { particleCount++; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;
	}
}
