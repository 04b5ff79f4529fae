/*
 * Runs the end-of-time sequence on the board and then hands play over to the tally. On enable it
 * gets the board manager and the shared textbox from GameVariables. It then starts a coroutine
 * that shows the textbox, fires its particle emitters, and plays the times-up sound and animation.
 * After one second the coroutine clears the leftover monsters and boxes, and later it pops this
 * state off the stack. Disabling the state posts ShowTally, which StatePlay observes to change to
 * StateTally, so the pop is what moves the game on to the tally.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using StateSystem;

public class BoardStateTimeUp : BoardStateBase 
{
	#region MEMBERS

	private ManagerBoard m_Board;
	private GameObject m_GenericTextbox;

    private GameVariables m_GameVar;
	
	#endregion
	//------------------------------------------------
	public BoardStateTimeUp( ) { }
		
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
	public override void Update( )
	{
	}
	//------------------------------------------------
	public override void OnEnable()
	{
		m_GameVar = GameVariables.GetInstance();
		m_Board = m_GameVar.GetBoardManager();
		m_GenericTextbox = m_GameVar.GetGenericTextbox();
		
		StartCoroutine( TimeUpFX() );
	}
	//------------------------------------------------
	public override void OnDisable()
	{
		base.OnDisable();
		NotificationCenter.DefaultCenter().PostNotification(null,"ShowTally");
	}
	//------------------------------------------------
	public override void OnStackPop( System.String sName )
	{
	}
	//------------------------------------------------
	public override void OnStackPush( System.String sName )
	{
	}
	//------------------------------------------------
	protected override void OnTimeOut( )
	{
	}
	//------------------------------------------------
	private IEnumerator TimeUpFX()
	{
		m_GenericTextbox.SetActiveRecursively( true );

		ParticleEmitter[] t_particles = m_GenericTextbox.transform.GetComponentsInChildren<ParticleEmitter>();
		for( int i = 0; i < t_particles.Length; ++i ){
			t_particles[i].Emit();
		}
		JALBEVIOAudioManager.GetInstance().PlayClip("TimesUp", 0.7f, false, false, false, false);
		
		string t_animation = "textbox_timesup";
		m_GenericTextbox.animation.Play( t_animation );
		
		yield return new WaitForSeconds(1 );
		m_Board.RemoveMonstersLeftOnBoard();
		m_Board.RemoveBoxesLeftOnBoard();
		
		// The second wait is the clip length minus two seconds, so together with the one-second
		// wait above, the pop lands about one second before the clip ends. For example, a 4 s clip
		// gives 1 s plus 2 s.
		yield return new WaitForSeconds( m_GenericTextbox.animation.GetClip( t_animation ).length-2 );
		m_StateMachine.SetState( "BoardStateTimeUp", StateSystem.StateAction.Pop );
	}

}
