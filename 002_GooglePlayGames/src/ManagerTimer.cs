/*
 * Runs the round countdown shown in the GUI. In madness mode it also runs a short push countdown
 * that ends the turn with no more moves when it expires. Other objects drive it through the
 * notification names registered in Awake, such as PlayTimerIntro, AddNextLevelTime, StartTimer and
 * StopTimer, while Update advances both countdowns only while m_CountTime is set. When round time
 * runs out it waits until the board manager reports the board settled, then posts BoardOutOfTime
 * and stops. Starting and stopping also post the warning-sound notifications that ManagerUpgrades
 * listens for.
 */
using System;
using UnityEngine;

public class ManagerTimer : MonoBehaviour 
{
	//============================================================
	//============================================================
	#region member variables
	private static ManagerTimer   m_Instance = null;
	/// <summary>
	/// Gates all of Update; StartTimer sets it, and StopTimer clears it, including when either
	/// countdown ends.
	/// </summary>
	private bool   m_CountTime         ;
    /// <summary>
    /// Seconds left on the push countdown. It is reset to m_TimerLenth, pulled down to 3 when the
    /// board has no moves, and set to 3.9 by NoMoreMovesTimer.
    /// </summary>
    private float  m_PushTimer = 10.0f ;
	private float  m_TimerLenth = 10.0f ;
    /// <summary>
    /// Keeps the hurry-up object to one spawn per countdown; AddNextLevelTime clears it when the
    /// new time is above the threshold.
    /// </summary>
    private bool   m_hurryUpCreated    ;
	private bool   m_MadnessMode    = false;
	/// <summary>
	/// True from a push expiry until ResetPushTimer runs, and makes KillPushFX leave the warning in
	/// place.
	/// </summary>
	private bool   m_TimerPush = false ;
	/// <summary>
	/// Set by SetFinalLaunch; it freezes the push countdown and makes NoMoreMovesTimer end input
	/// instead of restarting the warning.
	/// </summary>
	private bool   m_FinalLaunch = false;
	private float  m_GameTime	       ;
	private float  m_HurryUpTime	   ;
	private GameVariables     m_GameVar    ;
	private GameHelper           m_GameHelper ;
	private NotificationCenter   m_Notification ; 
	private JALBEVIOAudioManager      m_AudioMan;
    private ManagerRound         m_RoundMan;
    private GameObject           m_HurryUp;
	private GameObject           m_TimerParent;
	private GameObject           m_PushWarning;
    private GameObject           m_MadnessTimerParent;
	private GameObject           m_TimerPushHolder;

    private TextTranslator        m_RoundNum;
    private TextTranslator        m_RoundNumShadow;
    private TextMesh             m_TimeText;
    private TextMesh             m_TimeTextShadow;
	
    private TextMesh             m_MadnessTimeText;
    private TextMesh             m_MadnessTimeTextShadow;
    #endregion


    //============================================================
    //============================================================
	#region public functions
	public static ManagerTimer GetInstance()
	{
		// Finds and caches the component on the object named helper_objects only while the cache
		// is empty; later calls return the cached reference.
		if(null == m_Instance) 
		{
			GameObject t_MainObj = GameObject.Find("helper_objects");
			if( null == t_MainObj )
			{
				GameHelper.GetInstance().Error_Shutdown("no helper object" );
			}
			
			m_Instance = t_MainObj.GetComponent<ManagerTimer>();
		}
		
		if(null == m_Instance)
		{
			GameHelper.GetInstance().Error_Shutdown("no Score Manager script on helper object" );
		}
		
		return m_Instance;
	}

    void Awake()
    {   
        // Registering in Awake puts the observers in place before any Start in the loaded scene
        // can post these names, since Unity calls Awake first.
        m_Notification = NotificationCenter.DefaultCenter();
        m_Notification.AddObserver( this.gameObject, "PlayTimerIntro"   );
        m_Notification.AddObserver( this.gameObject, "AddNextLevelTime"   );
        m_Notification.AddObserver( this.gameObject, "StartTimer"    );
        m_Notification.AddObserver( this.gameObject, "StopTimer"     );
        m_Notification.AddObserver( this.gameObject, "AddFreezeTime" );
		m_Notification.AddObserver( this.gameObject, "ResetPushTimer");
		m_Notification.AddObserver( this.gameObject, "SetFinalLaunch");
		m_Notification.AddObserver( this.gameObject, "NoMoreMovesTimer");
    }

	// Use this for initialization
	void Start () 
    {
		m_GameHelper = GameHelper.GetInstance(); 
		m_GameVar = GameVariables.GetInstance();
		m_AudioMan = JALBEVIOAudioManager.GetInstance();
        m_RoundMan = ManagerRound.GetInstance();

        m_GameTime = m_GameVar.GetGameTime();
        m_HurryUpTime = m_GameVar.GetHurryUpTime();
        
        GameObject GUIParent = GameObject.Find("GUI");
        m_GameHelper.Error_Assert(GUIParent, "no gui parent to hold the timer");

        // Holder of the push countdown display; SetFinalLaunch hides it and AddNextLevelTime shows
        // it again.
        m_TimerPushHolder = GUIParent.transform.FindChild("timer2").gameObject;
		m_GameHelper.Error_Assert(GUIParent, "no timer for push");
        
        Transform T_TimerTransform = GUIParent.transform.FindChild("timer/timer_texture");
        m_GameHelper.Error_Assert(T_TimerTransform, "no timer transform");
        m_TimerParent = T_TimerTransform.gameObject;

        T_TimerTransform = GUIParent.transform.FindChild("timer2/timer_base");
		m_GameHelper.Error_Assert(T_TimerTransform, "no madness timer transform");
		m_MadnessTimerParent = T_TimerTransform.gameObject;
        
        T_TimerTransform = m_TimerParent.transform.FindChild("remaining_time");
        m_GameHelper.Error_Assert(T_TimerTransform, "no timer text transform");
        m_TimeText = T_TimerTransform.GetComponent<TextMesh>();
        
        T_TimerTransform = m_TimerParent.transform.FindChild("remaining_time_shadow");
        m_GameHelper.Error_Assert(T_TimerTransform, "no timer text shadow transform");
        m_TimeTextShadow = T_TimerTransform.GetComponent<TextMesh>();
        //===========================
        T_TimerTransform = m_MadnessTimerParent.transform.FindChild("remaining_time");
        m_GameHelper.Error_Assert(T_TimerTransform, "no madness timer text transform");
        m_MadnessTimeText = T_TimerTransform.GetComponent<TextMesh>();
        
        T_TimerTransform = m_MadnessTimerParent.transform.FindChild("remaining_time_shadow");
        m_GameHelper.Error_Assert(T_TimerTransform, "no madness timer text shadow transform");
        m_MadnessTimeTextShadow = T_TimerTransform.GetComponent<TextMesh>();
        
        //===========================
        T_TimerTransform = m_TimerParent.transform.FindChild("round_number");
        m_GameHelper.Error_Assert(T_TimerTransform, "no timer round text transform");
        m_RoundNum = T_TimerTransform.GetComponent<TextTranslator>();
        
        T_TimerTransform = m_TimerParent.transform.FindChild("round_number_shadow");
        m_GameHelper.Error_Assert(T_TimerTransform, "no timer round text shadow transform");
        m_RoundNumShadow = T_TimerTransform.GetComponent<TextTranslator>();

        UpdateTimerText();
    }
    
    // Update is called once per frame
    void Update () 
    {
        // While stopped nothing counts down, so both countdowns keep their values across StopTimer
        // and StartTimer.
        if(!m_CountTime){ return; }
    //============================
    // add in madness mode timer
    //============================
    	if ( m_MadnessMode  && !m_FinalLaunch)
    	{
    		m_PushTimer = m_PushTimer - Time.deltaTime;
    		if (m_PushTimer <= 0 && !m_FinalLaunch){
    			m_PushTimer = m_TimerLenth ;
				// Marking the push as expired before StopTimer keeps KillPushFX from removing the
				// warning until ResetPushTimer clears the flag.
				m_TimerPush = true;
    			StopTimer();
                m_Notification.PostNotification( null,"NoShuffle");
                m_Notification.PostNotification( null,"DisableHelpExit");
                m_Notification.PostNotification( null,"DissableInput");
                m_Notification.PostNotification( null,"NoMoreMoves");
                m_RoundMan.NoMoreMoves();

			 }else if (m_PushTimer > 3.0f && !GameVariables.GetInstance().GetBoardManager().CheckForMovesLeft()) 
			{
				// With no moves left the countdown jumps straight to 3 s, for example from 8.2 to
				// 3, so the warning branch fires on the next frame.
				m_PushTimer = 3.0f;
			}
    		else if (m_PushTimer <= 3 && null == m_PushWarning && !m_FinalLaunch){
				// Reached once the countdown is at or below 3 s; the null test on m_PushWarning
				// makes the sound and warning start once rather than every frame.
				m_AudioMan.PlayClip("PushNotice",.7f,false,false,false,false);
				m_PushWarning = Instantiate(m_GameVar.GetPushWarning()) as GameObject;
			}
    	}

    	m_GameTime -= Time.deltaTime;
        if( m_GameTime > 0 )
        {
            // The first frame at or under the hurry-up threshold spawns the hurry-up object and
            // starts its effects; the flag stops a repeat.
            if( m_GameTime <= m_HurryUpTime && !m_hurryUpCreated )
            {
                m_hurryUpCreated = true;
                m_HurryUp = Instantiate(m_GameVar.GetHurryUp()) as GameObject;
                if( m_HurryUp )
                {
					m_HurryUp.animation.Play("HurryUp");
                }
				TurnOnHurry();
            }
            UpdateTimerText();
        }
        else
        {
            m_GameTime = 0;
            UpdateTimerText();
            TurnOffHurry();
			ResetPushTimer();
            if( m_HurryUp )
            {
                Destroy(m_HurryUp);
            }
			m_Notification.PostNotification( null,"DissableInput");
            m_Notification.PostNotification( null,"DisableHelpExit");
            
            // The round ends only when the board manager reports that neither all monsters are
            // cleared nor boxes are being removed.
            if( m_GameVar.GetBoardManager().CheckForAllClearMonsters() == false
               && m_GameVar.GetBoardManager().GetIsRemovingBoxes() == false )
            {
                m_Notification.PostNotification( null,"BoardOutOfTime");
                StopTimer();
            }else{
				// Otherwise the time is held just above zero, so next frame's subtraction (0.001
				// minus about 0.0167 at 60 fps) drops it below zero again and this branch reruns
				// until the board settles.
				m_GameTime =0.001f;
			}
        }
    }

    //============================================================
    //============================================================
    #endregion
    //============================================================
    //============================================================
    #region private function
    
    private void UpdateTimerText()
    {
        // Builds the label from the whole-minute and whole-second components, so 75.4 s becomes
        // 1:15; TimeSpan.Minutes leaves out hours.
        System.TimeSpan ts = System.TimeSpan.FromSeconds(m_GameTime );
        string textTime = ts.Minutes.ToString() + ":" + String.Format("{0:00}", ts.Seconds );
        if( m_TimeText != null )
        {
            m_TimeText.text = textTime;
        }
        if( m_TimeTextShadow != null )
        {
            m_TimeTextShadow.text = textTime;
        }

        // The push label gets the whole-seconds component without padding, so 2.7 s shows as 2.
        ts = System.TimeSpan.FromSeconds(m_PushTimer );
        textTime = String.Format("{00}", ts.Seconds );
        if( m_MadnessTimeText != null )
        {
            m_MadnessTimeText.text = textTime;
        }
        if( m_MadnessTimeTextShadow != null )
        {
        	m_MadnessTimeTextShadow.text = textTime;
        }
    }
    
    void NoMoreMovesTimer(  )
	{
    	// After the final launch the push countdown is frozen, so running out of moves ends input
    	// directly.
    	if (m_FinalLaunch) {
    		m_Notification.PostNotification( null, "NoMoreMoves");
    		m_Notification.PostNotification( null,"DissableInput");
            m_Notification.PostNotification( null,"DisableHelpExit");
    		return;
    	}
    	KillPushFX();
    	// Restarts the warning. Update either pulls 3.9 down to 3 when no moves remain, or counts
    	// past 3 about 0.9 s later, then spawns a fresh warning.
    	m_PushTimer = 3.9f;

    }
    
    private void PlayTimerIntro()
    {
        if(m_RoundMan.IsMadnessMode())
        {
            // Madness rounds get a fixed 60 s in place of the default read in Start.
            m_GameTime = 60f;
            UpdateTimerText();
            m_MadnessMode = true;
        }

        m_TimerParent.SetActiveRecursively(true);
        
        int t_round = m_RoundMan.GetCurrentRound();
        m_RoundNum.SetTranslation("Round_%s",t_round);
        m_RoundNumShadow.SetTranslation("Round_%s",t_round);

        m_TimerParent.animation.Play("timer_slide_in");
        if(m_MadnessMode)
        {
            m_MadnessTimerParent.SetActiveRecursively(true);
        	// Shows the raw push value, for example 10 for the 10.0 default, until UpdateTimerText
        	// next rewrites it.
        	m_MadnessTimeText.text = m_PushTimer.ToString();
        	m_MadnessTimeTextShadow.text = m_PushTimer.ToString();
            m_MadnessTimerParent.animation.Play("timer2_slide_in");
        }else{
        	// Outside madness mode the push display is destroyed; Unity then reports its text
        	// meshes as null, so UpdateTimerText skips them.
        	Destroy( m_MadnessTimerParent );
        }
    }
    
    
    private void AddNextLevelTime()
    {
        int t_Round = ManagerRound.GetInstance().GetCurrentRound();
        m_RoundNum.SetTranslation("Round_%s",t_Round);
        m_RoundNumShadow.SetTranslation("Round_%s",t_Round);
        
        // Round 9 and later get 75 s and earlier rounds get 90 s; madness mode overrides both with
        // 60 s.
        if (t_Round > 8) {
			m_GameTime = 75.0f;
					}else{
						m_GameTime = 90.0f;
					}

        if(m_RoundMan.IsMadnessMode())
        {
            m_GameTime = 60f;
        }

        TurnOffHurry();

        // Removing the hurry-up object and clearing the flag lets it spawn again when the new time
        // runs low.
        if( m_hurryUpCreated && m_GameTime > m_HurryUpTime)
        {
            Destroy( m_HurryUp ); 
            m_hurryUpCreated = false;
            m_HurryUp = null;
        }
		// Reopens the push countdown that SetFinalLaunch froze and hid.
		m_FinalLaunch = false;
		m_TimerPushHolder.SetActive(true);
		ResetPushTimer();
        UpdateTimerText();
    }

    void StopTimer()
    {
        // StopWarningSound lets ManagerUpgrades pause its lazer warning clip while the countdown
        // is paused.
        m_CountTime = false;
		if( m_HurryUp )
		{
			TurnOffHurry();
		}
        m_Notification.PostNotification( null, "StopWarningSound");
    }
    void StartTimer()
    { 
        m_CountTime = true; 
        if( m_HurryUp )
        {
            TurnOnHurry();
        }
        m_Notification.PostNotification( null, "StartWarningSound");
    }

	private void ResetPushTimer()
	{
		// The flag must be cleared before KillPushFX, which returns early while it is set and
		// would leave the warning and its sound running.
		m_TimerPush = false;
		m_PushTimer	= m_TimerLenth;
		KillPushFX();
		
		UpdateTimerText();
	}

	public void KillPushFX(){
		// Public, and also called from NoMoreMovesTimer; while an expired push is still unreset it
		// does nothing.
		if (m_TimerPush) return;

		Destroy(m_PushWarning);

		m_AudioMan.StopClip("PushNotice");

		UpdateTimerText();
	}
	//============================================================
    //============================================================
    #endregion
    //============================================================
    //============================================================
    #region access functions
    
    public float GetTimeLeft()
    {
        // Anything under one second counts as no time, including the 0.001 hold value; for example
        // 0.6 returns 0.
        if( m_GameTime < 1 )
        {
            return 0;
        }
        return m_GameTime;
    }

	void SetFinalLaunch(){
		// Update skips the push countdown from now on, and the display stays hidden until
		// AddNextLevelTime reverses both.
		m_FinalLaunch = true;
		m_TimerPushHolder.SetActive(false);
	}
    //============================================================
    //============================================================
    #endregion
    //============================================================
    //============================================================
    #region extras
    
    private void TurnOnHurry()
    {
        // Also reached from StartTimer, so these guards keep the effects off while time is above
        // the threshold or before the hurry-up object exists.
        if( m_GameTime > m_HurryUpTime ){ return; }
        if( null == m_HurryUp  ){ return; }
		// Looping is set only when the HurryUp clip is not playing; HurryUpText is queued to
		// follow the current clip.
		if (!m_HurryUp.animation.IsPlaying("HurryUp")){
			m_HurryUp.animation.wrapMode = WrapMode.Loop;
		}
        m_HurryUp.animation.PlayQueued("HurryUpText");

		m_AudioMan.PlayClip("Hurry",.7f,false,true,false,false);
		
		// The mist is optional; without a Mist object the sound still plays.
		GameObject Mist = GameObject.Find("Mist");
		if( null == Mist ){ return; }
		Mist.animation.wrapMode = WrapMode.Loop;
		Mist.animation.Play("HurryUpMist");
    }

    private void TurnOffHurry()
    {
        if( null == m_HurryUp  ){ return; }

        
		// Winds the effects down by switching wrap modes back to Once rather than stopping the
		// animations; the hurry sound is stopped only if it is playing.
		m_HurryUp.animation.wrapMode = WrapMode.Once;

		if (m_AudioMan.IsClipPlaying("Hurry")){
			m_AudioMan.StopClip("Hurry");
		}
		
		GameObject Mist = GameObject.Find("Mist");
		if( null == Mist ){ return; }
		Mist.animation.wrapMode = WrapMode.Once;
    }
    //============================================================
    //============================================================
    #endregion
    //============================================================
    //============================================================
}
