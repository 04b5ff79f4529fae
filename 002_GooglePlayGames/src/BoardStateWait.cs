/*
 * Idle board state that swaps the menu music loop for the gameplay loop and changes to
 * BoardStateRise when its timeout fires.
 */
using UnityEngine;
using System;
using StateSystem;

public class BoardStateWait : BoardStateBase 
{
	//------------------------------------------------
	public BoardStateWait( ) { }
		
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
		base.Update();
	}
	//------------------------------------------------
	public override void OnEnable()
	{
		// Zeroing the timer replaces any countdown the base might set, and base.OnEnable is not
		// called here.
		m_fTimeOutTimer = 0;

		JALBEVIOAudioManager.GetInstance().StopClip("Menu_musicloop");
		JALBEVIOAudioManager.GetInstance().PlayClip("Gameplay_musicloop", 0.7f, false, true, false, true);
	}
	//------------------------------------------------
	public override void OnDisable()
	{
		base.OnDisable();
	}
	//------------------------------------------------
	public override void OnStackPop( String sName )
	{
	}
	//------------------------------------------------
	public override void OnStackPush( String sName )
	{
	}
	//------------------------------------------------
	protected override void OnTimeOut( ) 
	{
		// Setting -1 before the change follows StateGameBase's rule that a negative timer stops
		// the countdown, so the timeout does not fire twice.
		m_fTimeOutTimer = -1;
		m_StateMachine.SetState( "BoardStateRise", StateAction.Change);
	}
}
