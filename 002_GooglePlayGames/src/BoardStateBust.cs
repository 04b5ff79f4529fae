/*
 * Plays the bust sequence. OnEnable takes the board's slots, and FixedUpdate clears one extra box
 * per physics step, working from the back of that list. When the list runs out, it stops the clear
 * smoke and runs ShowBustFX, which shows the busted textbox and then pops the state. Disabling the
 * state posts ShowTally.
 */
using UnityEngine;
using System.Collections.Generic;


public class BoardStateBust : BoardStateBase
{
    private GameObject m_GenericTextbox;
    
    /// <summary>
    /// Filled from the board in OnEnable and consumed from its end, one entry per FixedUpdate.
    /// </summary>
    private List<ManagerSlots> m_SlotsRemoving = new List<ManagerSlots>();
    
    private GameVariables m_GameVar;
    private ManagerBoard m_Board;
	
	public BoardStateBust():base(){
	}
	
	public override void Awake ()
	{
		base.Awake ();
	}
	
	public override void Start ()
	{
		base.Start ();
	}
	
	private void FixedUpdate()
	{
		if(m_SlotsRemoving.Count > 0)
		{
			m_SlotsRemoving[m_SlotsRemoving.Count-1].RemoveExtraBox();
			m_SlotsRemoving.RemoveAt(m_SlotsRemoving.Count-1);
			if(m_SlotsRemoving.Count < 1) //when last slot is removed
			{
				m_GameVar.GetBoxClearSmoke().particleEmitter.emit = false;
				// The FX coroutine starts only from this branch, when a removal leaves the list
				// empty.
				StartCoroutine(ShowBustFX());
			}
		}
	}
	
	public override void Update ()
	{
	}
	
	public override void OnEnable ()
	{
		m_GameVar = GameVariables.GetInstance();
		m_GenericTextbox = m_GameVar.GetGenericTextbox();
		m_Board = m_GameVar.GetBoardManager();
		m_SlotsRemoving = m_Board.GetSlots();
	}
	
	public override void OnDisable ()
	{
		base.OnDisable();
		NotificationCenter.DefaultCenter().PostNotification(null, "ShowTally");
	}
	
	public override void OnStackPop (string sName)
	{
	}

	public override void OnStackPush (string sName)
	{
	}
	

	protected override void OnTimeOut()
	{
	}
	
	private System.Collections.IEnumerator ShowBustFX()
	{
		m_GenericTextbox.SetActiveRecursively(true);
		ParticleEmitter[] t_particles = m_GenericTextbox.transform.GetComponentsInChildren<ParticleEmitter>();
		for(int i = 0; i < t_particles.Length; ++i)
		{
			t_particles[i].Emit();
		}
		JALBEVIOAudioManager.GetInstance().PlayClip("TimesUp", 0.7f);
		AnimationClip t_clip = m_GenericTextbox.animation.GetClip("textbox_busted");
		m_GenericTextbox.animation.Play(t_clip.name);
		// Keeps the state for the clip length plus the configured no-moves delay; the pop then
		// disables this state, which posts ShowTally.
		yield return new WaitForSeconds(t_clip.length + m_GameVar.GetNoMovesDelay());
		m_StateMachine.SetState ("BoardStateBust",StateSystem.StateAction.Pop);
	}
}
