using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lazily created audio manager; not a MonoBehaviour, so CrossPlatformUtils ticks its Update.
/// Each playing clip is an AudioSource on a GameObject of its own that survives scene loads.
/// </summary>
public class JALBEVIOAudioManager
{
	private static JALBEVIOAudioManager m_Instance = null;

	private class Sound
	{
		public string		m_Name;
		public AudioSource	m_Source;
		public bool			m_Stackable;
		public bool			m_Music;
	}

	private List<Sound> m_Sounds = new List<Sound>();
	private bool m_MusicEnabled = true;
	private bool m_SFXEnabled = true;

	public static JALBEVIOAudioManager GetInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = new JALBEVIOAudioManager();
		}
		return m_Instance;
	}

	/// <summary>
	/// A stackable effect gets a new object each time and a SoundObserver that removes it when it
	/// ends; any other clip reuses its own object and restarts. ignorePause keeps the clip playing
	/// while AudioListener.pause is set (the ad banner's click, just before the app leaves for its
	/// link). A disabled channel plays nothing.
	/// </summary>
	public void PlayClip(string clip, float volume, bool stackable = false, bool loop = false, bool ignorePause = false, bool music = false)
	{
		if ((music && !m_MusicEnabled) || (!music && !m_SFXEnabled))
		{
			return;
		}

		AudioClip t_clip = Resources.Load(clip, typeof(AudioClip)) as AudioClip;
		if (t_clip == null)
		{
			Debug.LogWarning("JALBEVIOAudioManager::PlayClip() - no AudioClip named " + clip);
			return;
		}

		// One music track at a time: a new one replaces the one playing.
		if (music)
		{
			for (int i = m_Sounds.Count - 1; i >= 0; i--)
			{
				if (m_Sounds[i].m_Music && m_Sounds[i].m_Name != clip)
				{
					RemoveAt(i);
				}
			}
		}

		Sound t_sound = stackable ? null : FindSound(clip);
		if (t_sound == null)
		{
			GameObject t_object = new GameObject(clip);
			Object.DontDestroyOnLoad(t_object);

			t_sound = new Sound();
			t_sound.m_Name = clip;
			t_sound.m_Source = t_object.AddComponent<AudioSource>();
			t_sound.m_Stackable = stackable;
			m_Sounds.Add(t_sound);
		}

		t_sound.m_Music = music;
		t_sound.m_Source.clip = t_clip;
		t_sound.m_Source.volume = volume;
		t_sound.m_Source.loop = loop;
		t_sound.m_Source.ignoreListenerPause = ignorePause;
		t_sound.m_Source.Play();

		if (stackable)
		{
			t_sound.m_Source.gameObject.AddComponent<SoundObserver>().ObserveSound(t_sound.m_Source.gameObject, t_clip.length);
		}
	}

	/// <summary>
	/// Coroutine form: waits the delay, then plays the clip once as an effect.
	/// </summary>
	public IEnumerator PlayClip(float delay, string clip)
	{
		yield return new WaitForSeconds(delay);

		PlayClip(clip, 0.7f);
	}

	public void StopClip(string clip)
	{
		for (int i = m_Sounds.Count - 1; i >= 0; i--)
		{
			if (m_Sounds[i].m_Name == clip)
			{
				RemoveAt(i);
			}
		}
	}

	public bool IsClipPlaying(string clip)
	{
		for (int i = 0; i < m_Sounds.Count; i++)
		{
			if (m_Sounds[i].m_Name == clip && m_Sounds[i].m_Source != null && m_Sounds[i].m_Source.isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Turning a channel off also stops whatever it is playing; turning it on starts nothing.
	/// </summary>
	public void EnableMusic(bool enable)
	{
		m_MusicEnabled = enable;
		if (!enable)
		{
			StopChannel(true);
		}
	}

	public void EnableSFX(bool enable)
	{
		m_SFXEnabled = enable;
		if (!enable)
		{
			StopChannel(false);
		}
	}

	/// <summary>
	/// Removes clips that have finished; stackable ones are left to their SoundObserver.
	/// </summary>
	public void Update()
	{
		for (int i = m_Sounds.Count - 1; i >= 0; i--)
		{
			if (m_Sounds[i].m_Source == null || (!m_Sounds[i].m_Stackable && !m_Sounds[i].m_Source.isPlaying))
			{
				RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Called by SoundObserver, which destroys the object itself.
	/// </summary>
	public void RemoveSound(int instanceId)
	{
		for (int i = m_Sounds.Count - 1; i >= 0; i--)
		{
			if (m_Sounds[i].m_Source != null && m_Sounds[i].m_Source.gameObject.GetInstanceID() == instanceId)
			{
				m_Sounds.RemoveAt(i);
			}
		}
	}

	private Sound FindSound(string clip)
	{
		for (int i = 0; i < m_Sounds.Count; i++)
		{
			if (m_Sounds[i].m_Name == clip && !m_Sounds[i].m_Stackable && m_Sounds[i].m_Source != null)
			{
				return m_Sounds[i];
			}
		}
		return null;
	}

	private void StopChannel(bool music)
	{
		for (int i = m_Sounds.Count - 1; i >= 0; i--)
		{
			if (m_Sounds[i].m_Music == music)
			{
				RemoveAt(i);
			}
		}
	}

	private void RemoveAt(int index)
	{
		if (m_Sounds[index].m_Source != null)
		{
			m_Sounds[index].m_Source.Stop();
			Object.Destroy(m_Sounds[index].m_Source.gameObject);
		}
		m_Sounds.RemoveAt(index);
	}
}
