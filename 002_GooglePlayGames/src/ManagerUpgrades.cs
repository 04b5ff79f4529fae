/*
 * Drives the eye-ball multiplier visuals and sounds. StartRound plays the activation sequence, the
 * lazer warning handlers switch the lazer between idle and warning, MadnessBust plays the
 * crossed-lazer burst, and EndRound hides the eye ball again. The sequences run as coroutines
 * started by name. MultiplierEffects fills in m_EyeBall and m_Lazer as its lookups succeed, and
 * the other handlers do nothing until then. m_WarningOn links the warning handlers to
 * StartWarningSound and StopWarningSound, which ManagerTimer posts when its countdown starts or
 * stops.
 */
using UnityEngine;
using System.Collections;

public class ManagerUpgrades : MonoBehaviour 
{
	//============================================================
	//============================================================
    #region member variables
    private static ManagerUpgrades m_Instance = null;
    private NotificationCenter     m_Notification; 
    private GameObject             m_EyeBall;
    private GameObject             m_Lazer;
    
    public bool m_HasExtraTime;
    private bool m_MultActive;
    /// <summary>
    /// Set by StartRound; EndRound runs the hide sequence only when it is set.
    /// </summary>
    private bool m_HasMultUpgrade;
    /// <summary>
    /// True while the lazer plays its warning; the warning-sound handlers act only then.
    /// </summary>
    private bool m_WarningOn;
	
    #endregion
    //============================================================
    //============================================================
    #region public functions
    public static ManagerUpgrades GetInstance()
	{
		// Same cached lookup as ManagerTimer: the search runs only while the cache is empty.
		if(null == m_Instance) 
		{
			GameObject t_MainObj = GameObject.Find("helper_objects");
			if( null == t_MainObj )
			{
				GameHelper.GetInstance().Error_Shutdown("no helper object" );
			}
			
			m_Instance = t_MainObj.GetComponent<ManagerUpgrades>();
		}
		
		if(null == m_Instance)
		{
			GameHelper.GetInstance().Error_Shutdown("no upgrades Manager script on helper object" );
		}
		
		return m_Instance;
	}
    
	void Awake()
	{ 
        m_Notification = NotificationCenter.DefaultCenter();
        m_Notification.AddObserver( this.gameObject, "SetUpPlayerUpgrade" );
        m_Notification.AddObserver( this.gameObject, "TurnOnLazerWarning" );
        m_Notification.AddObserver( this.gameObject, "TurnOffLazerWarning" );
        m_Notification.AddObserver( this.gameObject, "MadnessBust" );
        m_Notification.AddObserver( this.gameObject, "StartWarningSound" );
        m_Notification.AddObserver( this.gameObject, "StopWarningSound" );
	}
    
    public string GetUpgradeText()
	{
		return string.Empty; 
	}
    
    public bool GetHasExtraTime()
    {
        return m_HasExtraTime;
    }
    
    public bool GetMultActive()
    {
		return m_MultActive;
    }
    
	public bool GetHasMultUpgrade()
	{
		return m_HasMultUpgrade;
	}
	
	public void MoveMade()
	{
		if(!m_MultActive){ return; }
	}
    
    public void EndRound()
	{
		if( m_HasMultUpgrade )
		{
			// Started by name, so it runs alongside any activation sequence that is still in
			// progress.
			StartCoroutine("HideMultiplier");
		}
	}
    
    public void StartRound()
    {
		m_HasMultUpgrade = true;
		StartCoroutine("MultiplierEffects");
    }
	
    #endregion
    //============================================================
    //============================================================
	#region eye animation functions
    private IEnumerator MultiplierEffects()
    {
        
        yield return new WaitForSeconds( .5f );
		GameObject powerUps = GameObject.Find("power_ups");
		if( null == powerUps )
		{
			yield break;
		}
		string path = "powerup_activations/2";
		Transform powerUpEffect = powerUps.transform.FindChild(path);
        
		if( null == powerUpEffect )
		{
			Debug.LogError("cant load mult eye ball");
			yield break;
		}
		
		// Stored before the remaining lookups, so HideMultiplier and LazerCrossed can still use
		// the eye ball if the lazer is never found.
		m_EyeBall = powerUpEffect.gameObject;
		m_EyeBall.SetActiveRecursively(true);
		JALBEVIOAudioManager.GetInstance().PlayClip("EyeBallIntro",1.0f,false,false,false,false);
		yield return new WaitForSeconds( 1.0f );
        
		Transform eyeMonster = m_EyeBall.transform.FindChild("eye_monster");
        
		if( null == eyeMonster )
		{
			yield break;
		}
		
		// Waits the full activation clip length, so the lazer starts only after the eye's
		// activation has had time to finish.
		yield return new WaitForSeconds( eyeMonster.animation.GetClip("multiply_activation").length );
        
        
		Transform lazerTransform = eyeMonster.FindChild("multiply_effect/lazer");
		if( null == lazerTransform )
		{
			yield break;
		}
		
		// Set only at the end of the sequence, about 1.5 s plus the activation clip after
		// StartRound, so lazer warnings posted earlier are ignored.
		m_Lazer = lazerTransform.gameObject;
		m_Lazer.animation.Play("lazerintro");
		m_Lazer.animation.PlayQueued("lazeridle");
    }
    
    private void TurnOnLazerWarning()
    {
        if( null == m_Lazer ){ return; }
        // Returning while the warning already plays keeps both warning sounds from being started
        // again.
        if(m_Lazer.animation.IsPlaying("lazerwarning")){ return; }
        m_Lazer.animation.Stop();
        m_Lazer.animation.Play("lazerwarning");
		m_WarningOn = true;
		JALBEVIOAudioManager.GetInstance().PlayClip("EyeballWarning",1.0f,false,false,false,false);
		// StopWarningSound and StartWarningSound stop and restart only this second clip.
		JALBEVIOAudioManager.GetInstance().PlayClip("EyeballWarningloop",1.0f,false,true,false,false);
    }
	public bool IsWarningOn()
	{
		return m_WarningOn;
	}
    
    private void TurnOffLazerWarning()
    {
        if( null == m_Lazer ){ return; }
        // An idle lazer means no warning is on, so nothing is stopped or reset.
        if(m_Lazer.animation.IsPlaying("lazeridle")){ return; }
        m_Lazer.animation.Stop();
        m_Lazer.animation.Play("lazeridle");
		m_WarningOn = false;
		JALBEVIOAudioManager.GetInstance().StopClip("EyeballWarning");
		JALBEVIOAudioManager.GetInstance().StopClip("EyeballWarningloop");
    }

    void StopWarningSound(){
		// Posted by ManagerTimer.StopTimer; m_WarningOn stays set, so StartWarningSound can
		// restart the clip when the timer resumes.
		if(!m_WarningOn){ return; }
		JALBEVIOAudioManager.GetInstance().StopClip("EyeballWarningloop");
    }
    
    void StartWarningSound(){
		if(!m_WarningOn){ return; }
		JALBEVIOAudioManager.GetInstance().PlayClip("EyeballWarningloop",1.0f,false,true,false,false);	
    }
    
    private void MadnessBust()
    {
        StartCoroutine("LazerCrossed");
    }
    
    private IEnumerator LazerCrossed()
    {
		// m_EyeBall is only set once MultiplierEffects gets past its lookups; until then there is
		// nothing to animate.
		if( null == m_EyeBall ){ yield break; }
		Transform eyeMonster = m_EyeBall.transform.FindChild("eye_monster");
        if( null == eyeMonster ){ yield break; }
        
		Transform iris = eyeMonster.FindChild("multiply_effect/iris");
		if( iris )
		{
			// Jumps the iris clip to 1.1 s and stops it after a brief wait.
			iris.gameObject.animation["iris"].time = 1.1f;
            yield return new WaitForSeconds( .01f );
			iris.gameObject.animation.Stop();
		}
		JALBEVIOAudioManager.GetInstance().PlayClip("EyeBallIntro",1.0f,false,false,false,false);
		
		// Each effect part is optional; a missing child is skipped and the rest still play.
		Transform energyRay = eyeMonster.FindChild("multiply_effect/iris_lit");
		if( energyRay )
		{
			energyRay.gameObject.animation.Play("iris_lit");
		}
        
        
		energyRay = eyeMonster.FindChild("multiply_effect/energy_ray");
		if( energyRay )
		{
			energyRay.gameObject.animation.Play("energy_ray");
		}
		
		energyRay = eyeMonster.FindChild("multiply_effect/energyBeam");
		if( energyRay )
		{
			energyRay.gameObject.animation.Play("energy_beam");
		}

		Transform emitter = eyeMonster.FindChild("multiply_effect/dirt_burst_energybeam");
		if( emitter )
		{
			emitter.gameObject.particleEmitter.emit = true;
		}

		// Replaces whatever the lazer was playing, idle or warning; m_WarningOn is left unchanged.
		if( m_Lazer ){ m_Lazer.animation.Play("lazercrossed"); }
        yield return new WaitForSeconds(2.5f);
    }
    
    private IEnumerator HideMultiplier()
	{
		// Cleared before the null check, so the flag drops even when no eye ball was found.
		m_MultActive = false;
		if( null == m_EyeBall ){ yield break; }
		Transform eyeMonster = m_EyeBall.transform.FindChild("eye_monster");
		if( null == eyeMonster )
		{
			yield break;
		}
		
		eyeMonster.gameObject.animation.Play("multiply_deactivation");
		JALBEVIOAudioManager.GetInstance().PlayClip("EyeBallOutro",1.0f,false,false,false,false);
		// The check after the wait covers an eye ball destroyed during the deactivation clip.
		yield return new WaitForSeconds( eyeMonster.gameObject.animation.GetClip("multiply_deactivation").length );
		if( m_EyeBall )
		{
			m_EyeBall.SetActiveRecursively( false );
		}
	}
    #endregion
}
