using UnityEngine;

/// <summary>
/// Steps through sprite sheet frames by changing the texture offset and scale of the renderer's
/// material.
/// </summary>
public class ManagerSprite : MonoBehaviour
{
    public Rect[] m_Frames;
	
	public int FPS = 15;
	/// <summary>
	/// Animation length is m_NumFrames / FPS; e.g. 6 frames at 15 FPS lasts 0.4 s.
	/// </summary>
	public int m_NumFrames = 6;
	public float m_TimeScale = 1.0f;
	public bool Looping = true; // Sequence loops by default	
	/// <summary>
	/// Posted once per enable when a non-looping sequence ends; an empty string suppresses it.
	/// </summary>
	public string AnimationCompleteNotification = "SpriteAnimationSequenceDone";
	
	private bool m_Animate = true;
	private float m_fFrameTimer = 0.0f;
    private bool m_bFrameTimerPaused = false;
	private int m_nCurrentFrame = 0;

	private bool m_CompletionPosted = false;

    public int CurrentFrame
    {
        get
        {
            return (m_nCurrentFrame);
        }
    }
	public bool PlayBackwards ;
    public bool IsFrameTimerPaused
    {
        get 
        {
            return (m_bFrameTimerPaused);
        }
    }

	public void StartAnimating()
	{
		m_Animate = true;
	}
	
	public void StopAnimating()
	{
		m_Animate = false;
	}

    public void SetAnimationState(bool _shouldAnimate)
    {
        m_Animate = _shouldAnimate;
    }

	
	// Use this for initialization
	protected void Awake()
	{
        // Requires m_Frames to have at least one entry and FPS above zero, or this indexes out of
        // range or divides by zero.
        SetStartingFrame(0);
        m_CompletionPosted = false;
	}
    /// <summary>
    /// Reenabling restarts the sequence and allows the completion notification to post again.
    /// </summary>
    protected void OnEnable()
    {
        m_fFrameTimer = 0.0f;
        m_CompletionPosted = false;
    }	

	// Update is called once per frame
	protected void Update ()
	{
		if (!m_Animate) return;
		// Guards the division below against zero or negative FPS.
		if (FPS <= 0) return;
        float fTotalSeconds = (float)m_NumFrames / (float)FPS;

        // Update the timer for our frame management
		if (m_bFrameTimerPaused == false)
		{
		    m_fFrameTimer += Time.deltaTime * m_TimeScale;
		}

		// Check to see if we're done with this animation
		if (m_fFrameTimer >= fTotalSeconds && Looping == false)
		{
			if (m_CompletionPosted == false)
			{
				if (AnimationCompleteNotification != string.Empty)
				{
					NotificationCenter.DefaultCenter().PostNotification(gameObject, AnimationCompleteNotification);
				}
				m_CompletionPosted = true;
			}

			// Stop animating
			return;
		}
		
		// Check to see if we need to loop the frame timer
		while (m_fFrameTimer >= fTotalSeconds)
		{
			m_fFrameTimer -= fTotalSeconds;
		}
		   
	    
	    // Determine our current frame	    
         if(PlayBackwards == true)
         {
             // The forward order reversed: the last frame at timer zero, frame 0 at the end.
             m_nCurrentFrame =  m_NumFrames - 1 - (int)((m_fFrameTimer / fTotalSeconds) * (float)m_NumFrames);
         }
         else
         {
             m_nCurrentFrame = (int)((m_fFrameTimer / fTotalSeconds) * (float)m_NumFrames);
         }		
		
         // Also clamps against m_Frames.Length, so a frame count larger than the array falls back
         // to frame 0.
         if (m_nCurrentFrame < 0 || m_nCurrentFrame >= m_NumFrames || m_nCurrentFrame >= m_Frames.Length)
          {
             m_nCurrentFrame = 0;
          }

         // Set the UVs for the current frame
         // NOTE: I have to use sharedMaterial or else my frames are mirrored for some reason
         renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(m_Frames[m_nCurrentFrame].x, m_Frames[m_nCurrentFrame].y));
         renderer.material.SetTextureScale("_MainTex", new Vector2(m_Frames[m_nCurrentFrame].width, m_Frames[m_nCurrentFrame].height));

                   
	}

	public void SetStartingFrame(int _FrameIndex)
	{
		  m_nCurrentFrame = _FrameIndex;        
          float fTotalSeconds = (float)m_NumFrames / (float)FPS;
          // Seeks the timer (already in scaled time) to the frame start; e.g. frame 3 at 15 FPS gives 0.2 s.
          m_fFrameTimer = (fTotalSeconds / (float)m_NumFrames) * m_nCurrentFrame;

          renderer.material.SetTextureOffset("_MainTex", new Vector2(m_Frames[m_nCurrentFrame].x, m_Frames[m_nCurrentFrame].y));
          renderer.material.SetTextureScale("_MainTex", new Vector2(m_Frames[m_nCurrentFrame].width, m_Frames[m_nCurrentFrame].height));        
	}

    /// <summary>
    /// Writes to the shared material, so every object using that material shows this frame.
    /// </summary>
    public void SetOnCreationStartingFrame(int _FrameIndex)
    {
        m_nCurrentFrame = _FrameIndex;

        renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(m_Frames[m_nCurrentFrame].x, m_Frames[m_nCurrentFrame].y));
        renderer.sharedMaterial.SetTextureScale("_MainTex", new Vector2(m_Frames[m_nCurrentFrame].width, m_Frames[m_nCurrentFrame].height));
    }

	public void SetFrame(int _FrameIndex)
	{
            m_nCurrentFrame = _FrameIndex;
            // The user could set a frame index past the range of frames
            if(m_nCurrentFrame >= m_Frames.Length)
            {
                m_nCurrentFrame = m_Frames.Length - 1;
            }

            // Recalculate the frame perception so that it doesn't jump around
            float fTotalSeconds = (float)m_NumFrames / (float)FPS;
            m_fFrameTimer = fTotalSeconds / (float)m_NumFrames * m_nCurrentFrame;

            // Set the UVs for the current frame
            // NOTE: I have to use sharedMaterial or else my frames are mirrored for some reason
            renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(m_Frames[m_nCurrentFrame].x, m_Frames[m_nCurrentFrame].y));
            renderer.material.SetTextureScale("_MainTex", new Vector2(m_Frames[m_nCurrentFrame].width, m_Frames[m_nCurrentFrame].height));
        }

    public void PauseFrameTimer(bool _bPaused)
    {
        m_bFrameTimerPaused = _bPaused;
    }
}
