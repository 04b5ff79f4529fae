using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Single persistent helper that sets platform components and Unity timing, and owns the pause
/// state and its timeout.
/// </summary>
public class CrossPlatformUtils : MonoBehaviour
{
    public string GameID = string.Empty;
    public float m_fElapsedTime = 0f;
    /// <summary>
    /// Seconds a pause may last before the app quits, i.e. six minutes.
    /// </summary>
    private float m_fMaxPauseTime = 360f;
    /// <summary>
    /// Fixed timestep of 20 ms, restored on resume and set at startup on Windows and Linux.
    /// </summary>
    private float m_fTimeoutConstantTimeSlice = .020f;
    private bool m_bPaused = false;
    public bool MultiTouchInEditor = false;

    public void Awake()
    {
		// Look for an existing instance of this class with a different instantiation ID, and destroy this one if found
        CrossPlatformUtils[] tEntities = (CrossPlatformUtils[])FindObjectsOfType(typeof(CrossPlatformUtils));

        // The count includes this object, so more than one means this is a duplicate.
        if (tEntities.Length > 1)       // Editor should only have one, actually...
        {
            DestroyImmediate(gameObject);
            return;
        }

        Debug.Log (Application.persistentDataPath);

        // Kept across scene loads so pause state and added platform components persist.
        DontDestroyOnLoad(gameObject);

        // Make sure they filled the GameID out... if they didn't, then print a LARGE error
        if (string.IsNullOrEmpty(GameID))
        {
            Debug.LogError("The GameID field must be filled out with the PlayerSettings.productName for this to work correctly... Please check the <Game ID> property in the Inspector of the <CrossPlatformUtils> GameObject");
            // Returning here skips platform components and Unity settings entirely, not just the
            // log.
            return;
        }

        AttachPlatformSpecifics();

        SetupUnityProperties();
    }

    public void Start()
    {
        // Forces timeScale back to 1 at start in case a previous scene left the game paused.
        ResumeGame ();
    }

    void Update()
    {
        // Toggle the console window
        if (Input.GetKeyDown(KeyCode.C))
        {
            ConsoleWindow.SwitchVisibility();
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Double check, since iOS devices may get a bit confused as they move from LandscapeRight to Portrait
            ConsoleWindow.CheckOrientation();
        }

        JALBEVIOAudioManager.GetInstance().Update();

        // Uses unscaled frame time, since timeScale is 0 while paused.
        if(m_bPaused)
        {
            // Accumulates across pauses until ResetElapsedTime is called; ResumeGame does not
            // clear it.
            m_fElapsedTime += Time.unscaledDeltaTime;

            if (m_fElapsedTime >= m_fMaxPauseTime)
            {
                Debug.LogError("CrossPlatformUtils timed-out because PauseGame was called but ResumeGame wasn't. This happened because we never got a message back from the system after a prompt closed. We could resume the game, but we're choosing to quit to prevent unexpected side-effects. Quitting now.");
                Application.Quit();
            }
        }
    }

	/// <summary>
	/// Delegates to TimeGlob when present; otherwise freezes physics and scaled time directly.
	/// </summary>
	public void PauseGame()
    {
        Debug.Log("Pausing Game - CrossPlatformUtils");

        // NOTE: The call to TimeGlob is wrapped since there's always a chance that a game doesn't have a TimeGlob,
        // so let's not make this game-breaking.
        TimeGlob tTimeGlob = GetComponent<TimeGlob>();
        if(null != tTimeGlob)
        {
            tTimeGlob.PauseGame();
        }
        else
        {
            // Physics step and time scale both go to zero; ResumeGame restores them to 20 ms and
            // 1.
            Time.fixedDeltaTime = 0.0f;
            Time.timeScale = 0.0f;
        }

        m_bPaused = true;
    }

    public void ResumeGame()
    {
        Debug.Log("Resuming Game - CrossPlatformUtils");

        // NOTE: The call to TimeGlob is wrapped since there's always a chance that a game doesn't have a TimeGlob,
        // so let's not make this game-breaking.
        TimeGlob tTimeGlob = GetComponent<TimeGlob>();
        if(null != tTimeGlob)
        {
            tTimeGlob.ResumeGame();
        }
        else
        {
            Time.fixedDeltaTime = m_fTimeoutConstantTimeSlice;
            Time.timeScale = 1.0f;
        }

        m_bPaused = false;
    }

    public bool IsPaused()
    {
        return (m_bPaused);
    }

    public void ResetElapsedTime()
    {
        m_fElapsedTime = 0f;
    }

    /// <summary>
    /// Adds components by name; the Linux branch does not check for existing ones as the Windows
    /// branch does.
    /// </summary>
    void AttachPlatformSpecifics()
    {
        if(Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if(null != gameObject.GetComponent("TimeGlob"))
            {
                Debug.LogError("CrossPlatformUtils object already has a TimeGlob component!");
            }
            else
            {
                gameObject.AddComponent("TimeGlob");
            }

            if(null != gameObject.GetComponent("WindowsUtils"))
            {
                Debug.LogError("CrossPlatformUtils object already has a WindowsUtils component!");
            }
            else
            {
                gameObject.AddComponent("WindowsUtils");
            }
        }
        else if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Support native touch input in the Unity editor hosted by Windows
            if (MultiTouchInEditor)
            {
                gameObject.AddComponent("WindowsUtils");
            }
        }

        else if(Application.platform == RuntimePlatform.LinuxPlayer)
        {
            gameObject.AddComponent("TimeGlob");
            gameObject.AddComponent("LinuxUtils");
        }
    }

    void SetupUnityProperties()
    {
        if(Application.platform == RuntimePlatform.WindowsEditor || 
           Application.platform == RuntimePlatform.WindowsPlayer || 
           Application.platform == RuntimePlatform.LinuxPlayer)
        {
            Application.runInBackground = true;
            // Fixed quality level on desktop and Linux builds; other platforms keep project
            // defaults.
            QualitySettings.currentLevel = QualityLevel.Good;
            Time.fixedDeltaTime = m_fTimeoutConstantTimeSlice;
            Time.timeScale = 1.0f;
        }
    }
}
