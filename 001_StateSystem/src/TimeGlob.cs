/*
 * Controls game time for pausing and resuming and survives scene loads. Start sets the normal step
 * of 0.02 seconds and a scale of 1; PauseGame sets both to zero, and ResumeGame() restores the
 * stored pair. Notifications drive it: cancel_quit resumes, and each frame any queued message
 * names are posted through NotificationCenter. On platforms other than Windows and Linux players,
 * losing focus pauses the game once menu prompts are ready.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeGlob : MonoBehaviour {
    private bool m_Paused;
    private bool m_ReadyForMenuPrompts;
    private bool m_PausedOnFocusLost;
    /// <summary>
    /// Values that ResumeGame() restores; Start resets them, and no other shown code changes them.
    /// </summary>
    private float m_FixedDeltaTime = 0.02f;
    private float m_TimeScale = 1f;
    private object m_Lock = new object();
    private List<string> _messages;

    void Awake()
    {
        NotificationCenter.DefaultCenter().AddObserver(gameObject, "ReadyForMenuPrompts");
        NotificationCenter.DefaultCenter().AddObserver(gameObject, "cancel_quit");	// calls cancel_quit()
    }

    void Start() {
        m_FixedDeltaTime = 0.02f;
        m_TimeScale = 1f;
        ResumeGame(m_FixedDeltaTime, m_TimeScale);

        DontDestroyOnLoad(gameObject);
    }

    public void PauseGame() {        
        Time.fixedDeltaTime = 0f;
        // A zero time scale stops scaled time; m_Paused records the pause for IsPaused and the
        // focus handling.
        Time.timeScale = 0f;
        m_Paused = true;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.LinuxPlayer) {
            Debug.Log("Pausing Game - TimeGlob");
        }
    }
    public void ResumeGame() {
        Time.fixedDeltaTime = m_FixedDeltaTime;
        Time.timeScale = m_TimeScale;
        m_Paused = false;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.LinuxPlayer) {
            Debug.Log("Resuming Game - TimeGlob - 1");
        }
    }
    
    /// <summary>
    /// Resumes with the given values without storing them, so a later ResumeGame() goes back to
    /// m_FixedDeltaTime and m_TimeScale.
    /// </summary>
    public void ResumeGame(float _fixedDeltaTime, float _timeScale) {
        Time.fixedDeltaTime = _fixedDeltaTime;
        Time.timeScale = _timeScale;
        m_Paused = false;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.LinuxPlayer) {
            Debug.Log("Resuming Game - TimeGlob - 2");
        }
    }

    public bool IsPaused() {
        return m_Paused;
    }



    List<string> Messages
    {
        get 
        {
            if (_messages == null)
                _messages = new List<string>();

            return _messages;
        }
    }

    /// <summary>
    /// Posts each queued message with a null sender and then empties the queue, both under m_Lock,
    /// so a writer using the same lock cannot add a message between posting and clearing.
    /// </summary>
    void Update()
    {
        lock (m_Lock)
        {
            Messages.ForEach(message => {
                NotificationCenter.DefaultCenter().PostNotification(null, message);
            });
            Messages.Clear();
        }
    }

    public void OnApplicationFocus (bool _Infocus) {
        // Windows and Linux players ignore focus changes; other platforms pause on losing focus
        // and resume on focus only the pause that losing it made, so a player's pause stays.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer) {return;}
        if (_Infocus) {
            if (m_PausedOnFocusLost) {m_PausedOnFocusLost = false; ResumeGame ();}
        }else {
            if (m_ReadyForMenuPrompts && !m_Paused) {PauseGame(); m_PausedOnFocusLost = true;}
        }
    }

    // NOTIFICATIONS    
    public void cancel_quit() {
        ResumeGame();
    }
}
