/*
 * Plays the round-won sequence and then pops itself, and the pop's OnDisable resets power-ups and
 * advances the board to the next round. On enable it caches the managers and, past round 11, posts
 * ShowBonus and ends the upgrade round in madness mode. The ShowMonstersClear coroutine waits the
 * configured delay, clears leftover boxes and plays the clear sounds. It then shows the textbox
 * for madness rounds below 12 or spawns the final fanfare at round 12. Next it spawns the
 * timer-bonus display and, outside madness mode, releases ghosts along the bottom slots. From
 * round 12 up it also adds 50000 to the score.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using StateSystem;

public class BoardStateWinRound : BoardStateBase 
{
	#region MEMBERS

	private ManagerBoard m_Board;
	private ManagerRound m_RoundMan;
	private GameObject m_GenericTextbox;

    private GameVariables m_GameVar;
	
	/// <summary>
	/// Read once per enable from ManagerRound, so a change to madness mode during the sequence is
	/// not picked up.
	/// </summary>
	private bool m_MadnessMode;
	
	#endregion
	//------------------------------------------------
    public BoardStateWinRound()
    {

    }
    //------------------------------------------------
	public override void Awake()
	{
		base.Awake();
	}
    //------------------------------------------------
    public override void Start()
	{
		base.Start();
	}
    //------------------------------------------------
    public override void Update()
    {

    }
    //------------------------------------------------
    public override void OnEnable()
    {
		m_GameVar = GameVariables.GetInstance();
		m_RoundMan = ManagerRound.GetInstance();
		m_Board = m_GameVar.GetBoardManager();
		m_GenericTextbox = m_GameVar.GetGenericTextbox();
		m_MadnessMode = m_RoundMan.IsMadnessMode();
		
		// Rounds 12 and up are the final stage, and both the bonus notification and the upgrade
		// end apply only there.
		if( m_RoundMan.GetCurrentRound() >11 )
		{
			NotificationCenter.DefaultCenter().PostNotification(null, "ShowBonus");

			if( m_MadnessMode )
			{
	        	ManagerUpgrades.GetInstance().EndRound();
			}
		}
		
	    StartCoroutine( ShowMonstersClear() );
    }
    //------------------------------------------------
    public override void OnDisable()
    {
		base.OnDisable();
		ManagerPowerUp.GetInstance().Reset();
		// Runs when the pop at the end of ShowMonstersClear disables the state, so the next round
		// is set up only after the whole sequence has finished.
		m_Board.NextRound();
    }
    //------------------------------------------------
    public override void OnStackPop(System.String sName)
    {

    }
    //------------------------------------------------
    public override void OnStackPush(System.String sName)
    {

    }
    //------------------------------------------------
    protected override void OnTimeOut()
    {

    }
	//------------------------------------------------
	private IEnumerator ShowMonstersClear()
	{
		// The round is read once so every branch below uses the same value.
		int t_round = m_RoundMan.GetCurrentRound();
		
		//wait and allow gameboard to sleeze up
		yield return new WaitForSeconds(m_GameVar.GetClearRoundTextDelay());
		m_Board.RemoveBoxesLeftOnBoard();		
		
		if( t_round < 12 ){
			JALBEVIOAudioManager.GetInstance().PlayClip("AllClear", 0.7f, false, false, false, false);			
		}
		else{
			JALBEVIOAudioManager.GetInstance().PlayClip("AllclearFXLevel12", 0.7f, false, false, false, false);			
			JALBEVIOAudioManager.GetInstance().PlayClip("AllClear", 0.7f, false, false, false, false);			
		}

		// In madness mode the ghost loop below is skipped, so below round 12 this textbox
		// animation takes its place.
		if( m_MadnessMode && t_round < 12 )
		{
			yield return new WaitForSeconds(0.5f);
			m_GenericTextbox.SetActiveRecursively( true );
			AnimationClip t_clip = m_GenericTextbox.animation.GetClip("textbox_nomoremoves");
			m_GenericTextbox.animation.Play( t_clip.name );
			
			ParticleEmitter[] t_particles = m_GenericTextbox.transform.GetComponentsInChildren<ParticleEmitter>();
			for( int i = 0; i < t_particles.Length; ++i ){
				t_particles[i].Emit();
			}
			
			// Waits three seconds less than the clip. For example, a 5 s clip gives a 2 s wait
			// before the timer bonus spawns.
			yield return new WaitForSeconds( t_clip.length-3 );
		}
		else if( t_round == 12 )
		{
			Instantiate( m_GameVar.GetFinalFanFare() );
		}
		
		//spawn timers
		GameObject t_timerBonus = Instantiate( m_GameVar.GetTimerBonus() ) as GameObject;
		if( t_timerBonus )
		{
			// N0 formats with group separators and no decimals, so 12345 shows as 12,345 in an
			// English culture; the shadow text below gets the same string.
			string t_Bonus = ManagerScore.GetInstance().GetTimerBonus().ToString("N0");
			Transform t_text = t_timerBonus.transform.FindChild("timer_bonus_text/timer_bunus_number");
			if( t_text ){
				t_text.GetComponent<TextMesh>().text = t_Bonus;

				Transform t_textShadow = t_text.FindChild("timer_bunus_number_shadow");
				if( t_textShadow ){
					t_textShadow.GetComponent<TextMesh>().text = t_Bonus;
					}
				}
			}
		
		// Copied into a new list because slots are removed as ghosts spawn, which leaves the
		// board's own collection as it was.
		List<ManagerSlots> t_bomttomSlots = new List<ManagerSlots>(m_Board.GetBottomSlots());
		
		if( t_bomttomSlots.Count > 0 && false == m_MadnessMode )
		{
			Vector3 t_pos = t_bomttomSlots[0].transform.position;
			t_pos.y = m_GameVar.GetMonsterDeathYPos();
			t_pos.z += m_GameVar.GetBoxClearZOffSet();
			
			// The count is captured before the loop. Each pass removes one random slot, so every
			// slot gets exactly one ghost, 0.3 s apart. The first count/2 ghosts (2 of 5) sit 64
			// units left of their slot and the rest sit 32 units left.
			int t_count =  t_bomttomSlots.Count;
			int t_rand = 0;
			for( int i = 0; i < t_count; ++i){
			
				t_rand = UnityEngine.Random.Range( 0, t_bomttomSlots.Count );
				if( i < (t_count/2))
				{
					t_pos.x = t_bomttomSlots[t_rand].transform.position.x - 64;
				}
				else
				{
					t_pos.x = t_bomttomSlots[t_rand].transform.position.x - 32;
				}
				Instantiate( m_GameVar.GetGhost(), t_pos, Quaternion.identity );
				t_bomttomSlots.RemoveAt(t_rand);
				yield return new WaitForSeconds(0.3f);
				}
			}	
		
		// Both branches wait 1.5 s before the pop; rounds 12 and up add the 50000 score first.
		if( t_round < 12 ){
			yield return new WaitForSeconds(1.5f);
		}
		else{
			ManagerScore.GetInstance().UpdateScore( 50000 );
			yield return new WaitForSeconds(1.5f);
		}

		SetUpNextRound();
	}
		
	//------------------------------------------------
	private void SetUpNextRound()
	{
		m_StateMachine.SetState( "BoardStateWinRound", StateAction.Pop );
	}
}
