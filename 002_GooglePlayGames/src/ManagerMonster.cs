/*
 * A monster on the board that switches between Falling, Idle and an optional Powerup child and
 * moves with iTween. The tween callbacks name methods here: Idle, Fall, KillMonster and
 * TimeUpKillMonster. Timings and the target offset come from GameVariables in Awake, and Create
 * must run before any state change because it finds the children. On death, DropDeadMonster counts
 * achievements, may set off the bomb and tweens down; KillMonster then either closes the clearing
 * step or activates the power-up, and destroys the object.
 */
using UnityEngine;

public class ManagerMonster : MonoBehaviour
{
	GameObject m_PowerChild;
	GameObject m_IdleChild;
	GameObject m_FallingChild;
	
	GameHelper m_GameHelper;
	GameVariables m_GameVar;

	Vector3 m_TargetOffset;
	Vector3 m_TargetPosition;

	/// <summary>
	/// Create places the monster at this local position before any drop.
	/// </summary>
	Vector3 m_StartPosition = new Vector3(0,750,0);
	int m_Type = -1;
	int m_InitialDropDist = 250 ;//offset to drop from the top of the screen

	/// <summary>
	/// These defaults are replaced in Awake by the GameVariables values.
	/// </summary>
	float m_DropTime = 1;
	float m_ShiftTime = 0.3f;
	float m_RiseTime = 0.3f;
	
	ManagerPowerUp m_PowerUpMan;
	JALBEVIOAudioManager m_AudioMan;
	bool m_HasPowerUp;
	/// <summary>
	/// Set only by DropDeadMonster and never cleared, so it stays true until the object is
	/// destroyed.
	/// </summary>
	bool m_MonsterDying;
	
	public Vector3 GetTargetPos()
	{
		return m_TargetPosition;
	}
	public void SetTargetPos( Vector3 _targetPos )
	{		
		m_TargetPosition = _targetPos;
	}
	
	public Vector3 GetPosition()
	{
		return transform.localPosition;
	}
	
	public void SetPosition( Vector3 _position )
	{		
		transform.localPosition = _position;
	}
	
	public bool GetHasPowerUp()
	{
		return m_HasPowerUp;
	}
	public void SetHasPowerUp( bool _hasPowerUp )
	{		
		m_HasPowerUp = _hasPowerUp; 
	}

	public int GetMonsterType()
	{
		return m_Type;
	}
	public void SetMonsterType( int _type )
	{		
		m_Type = _type; 
	}
	
	public bool GetIsMonsterDying()
	{
		return m_MonsterDying;
	}
	
	void Awake()
	{
		m_GameHelper = GameHelper.GetInstance();
		m_GameVar = GameVariables.GetInstance();
		m_PowerUpMan = ManagerPowerUp.GetInstance();
		m_AudioMan = JALBEVIOAudioManager.GetInstance();
		
		m_DropTime = m_GameVar.GetMonsterDropTime();
		m_TargetOffset = m_GameVar.GetMonsterOffset();
		m_ShiftTime = m_GameVar.GetMonsterShiftTime();
		m_RiseTime = m_GameVar.GetMonsterRiseTime();
	}
	
	public void DropMonsterInitial()
	{
		// A 0.01 s linear tween sets local y to m_InitialDropDist almost at once, keeps x and z,
		// and then calls Idle.
		iTween.MoveTo(gameObject, iTween.Hash("y", m_InitialDropDist, "time", 0.01f, "islocal", true, "oncomplete", "Idle", "easetype", iTween.EaseType.linear ));		
	}
	
	public void DropPowerUp()
	{
		// With the flag cleared, Idle takes its non-power-up branch and shows the idle child.
		m_HasPowerUp = false;
		Idle();

	}
	public void DropPowerUpAfterMove()
	{
	}

	public void DropMonster(float _delay)
	{
		// The goal is the board slot plus the configured offset; for example, slot (100,200,0)
		// with offset (0,30,0) gives (100,230,0).
		Vector3 t_TargetPos = m_TargetPosition + m_TargetOffset;
		
		// "onstart" calls Fall when the delay ends, and "oncomplete" calls Idle on landing.
		iTween.MoveTo(gameObject, iTween.Hash ("position", t_TargetPos, "time", m_DropTime, "delay", _delay, "islocal", true, 
		              	"oncomplete", "Idle", "onstart", "Fall", "easetype", iTween.EaseType.linear));	
	}

	public void RiseMonster()
	{
		Vector3 t_TargetPos = m_TargetPosition + m_TargetOffset;
		iTween.MoveTo(gameObject, iTween.Hash("position", t_TargetPos, "time", m_RiseTime, "islocal", true, 
		              	"oncomplete", "Idle", "easetype", iTween.EaseType.linear ));		
	}



	public void DropDeadMonster()
	{
		if ( m_Type == 15 )
		{ // BoxOrcist
			DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.THE_BOXORCIST, 1);
		}
		else if ( m_Type == 7 )
		{  // Yard Gnome
			DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.EIGHT_DOWN, 12.5f);
		}

		// This is checked before the death tween, so input is disabled and the bomb starts at once
		// rather than when the monster lands.
		if ( m_HasPowerUp && m_PowerUpMan.GetCurrentPowerUp() == 0 ) // Bomb
		{// No boxes left and has bomb Win the game
			NotificationCenter.DefaultCenter().PostNotification(null, "DissableInput");
			m_GameVar.GetBoardManager().SettingOffBomb();
		}
		
		m_MonsterDying = true;
		// This tween has no "islocal", so the death y is in world space, unlike the other moves.
		iTween.MoveTo(gameObject, iTween.Hash("y", m_GameVar.GetMonsterDeathYPos(), "time", m_DropTime, "oncomplete", "KillMonster", "easetype", iTween.EaseType.linear ));		
	}
	
	public void TimeUpMonster()
	{
		// The time-up path falls without counting achievements or handling power-ups.
		iTween.MoveTo(gameObject, iTween.Hash("y", m_GameVar.GetMonsterDeathYPos(), "time", m_DropTime, 
		              			"onstart", "Fall", "oncomplete", "TimeUpKillMonster", "easetype", iTween.EaseType.linear ));		
	}
	
	public void ShiftMonster()
	{
		Vector3 t_TargetPos = m_TargetPosition + m_TargetOffset;

		iTween.MoveTo(gameObject, iTween.Hash("position", t_TargetPos, "time", m_ShiftTime, "islocal", true, 
		              	"oncomplete", "Idle", "easetype", iTween.EaseType.linear));		
	}
	
	public void Create()
	{
		SetPosition( m_StartPosition );
		GetKids();
		Fall();
	}
	
	void GetKids()
	{
		// Powerup is optional, while Idle and Falling are required.
		Transform t_kid = transform.FindChild("Powerup");
		if ( null != t_kid )
		{
			m_PowerChild = t_kid.gameObject;
		}
		
		t_kid = transform.FindChild("Idle");
		if ( null == t_kid )
		{
			m_GameHelper.Error_Shutdown( "monster has no idle kid" );
		}
		m_IdleChild = t_kid.gameObject;
		
		t_kid = transform.FindChild("Falling");
		if ( null == t_kid )
		{
			m_GameHelper.Error_Shutdown( "monster has no falling kid" );
		}
		m_FallingChild = t_kid.gameObject;
	}
	
	void KillMonster()
	{
		if (m_HasPowerUp) {
			// With no boxes left, the power-up is reset and the board finishes clearing; otherwise
			// the power-up takes effect.
			if ( m_GameVar.GetBoardManager().GetBoxes().Count < 1 )
			{
				m_PowerUpMan.Reset();
				m_GameVar.GetBoardManager().DoneClearingBoxes(false);
				m_GameVar.GetBoardManager().FindColorsLeftOnBoard();
			}
			else 
			{
				m_PowerUpMan.ActivatePowerUp();
			}
		}
		
		/* Remove the object */
		Destroy( gameObject );
	}
		
	public void GetNewPowerUp()
	{
		// The flag follows SpawnPowerUp's result, but the visual appears only if a Powerup child
		// exists.
		m_HasPowerUp = m_PowerUpMan.SpawnPowerUp( gameObject );
		if ( m_HasPowerUp ) 
		{
			if ( m_PowerChild ) {
				PowerUp();
			}
		}
	}
	
	void TimeUpKillMonster()
	{
		// Stops any grunt loop that PowerUp started.
		if (m_AudioMan.IsClipPlaying ("Grunt")) {
			m_AudioMan.StopClip("Grunt");
		}
		/* Remove the object */
		Destroy( gameObject );
	}
	
	public void Fall()
	{
		m_FallingChild.SetActiveRecursively(true);
		m_IdleChild.SetActiveRecursively(false);
		if ( m_PowerChild ) {
			m_PowerChild.SetActiveRecursively(false);
			
			if (m_AudioMan.IsClipPlaying ("Grunt")) {
				m_AudioMan.StopClip("Grunt");
			}
		}
	}

	public void Idle()
	{
		// A monster with a power-up and a Powerup child shows that state instead of idle.
		if ( m_HasPowerUp && m_PowerChild )
		{
			PowerUp();
		}
		else 
		{
			m_IdleChild.SetActiveRecursively(true);
			m_FallingChild.SetActiveRecursively(false);
			if ( m_PowerChild ) {
				m_PowerChild.SetActiveRecursively(false);
				
				if (m_AudioMan.IsClipPlaying ("Grunt")) {
					m_AudioMan.StopClip("Grunt");
				}
			}
		}
	}

	public void PowerUp()
	{
		if ( null == m_PowerChild )
		{
			return;
		}
		m_PowerChild.SetActiveRecursively(true);
		m_IdleChild.SetActiveRecursively(false);
		m_FallingChild.SetActiveRecursively(false);

		// The grunt plays only when GetZombieHump is true.
		if ( true == GameVariables.GetInstance().GetZombieHump() )
		{
			m_AudioMan.PlayClip("Grunt", 0.6f, false, true);
		}		
	}
	
	public void HideMonster()
	{
		// GetComponentsInChildren() skips inactive children, so renderers of currently inactive
		// states keep their enabled flag.
		MeshRenderer [] list_child = GetComponentsInChildren<MeshRenderer>();
		for ( int i = 0 ; i < list_child.Length; i++)
		{
			list_child[i].enabled = false;
		}
		
		iTween.Pause(gameObject);
		
		if (m_AudioMan.IsClipPlaying ("Grunt")) {
			m_AudioMan.StopClip("Grunt");
		}
	}
	
	public void ShowMonster()
	{
		MeshRenderer [] list_child = GetComponentsInChildren<MeshRenderer>();
		for ( int i = 0 ; i < list_child.Length; i++)
		{
			list_child[i].enabled = true;
		}
		
		iTween.Resume(gameObject);
		
		// The grunt is restarted only if the power-up visual is active, matching HideMonster's
		// stop.
		if ( m_PowerChild && m_PowerChild.active) {
			if ( true == GameVariables.GetInstance().GetZombieHump() )
			{
				m_AudioMan.PlayClip("Grunt", 0.6f, false, true);
			}
		}
	}
}
