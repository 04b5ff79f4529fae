/*
 * Handles a board with no moves left. OnEnable stops the timer and runs ShowNoMoreMoves, which
 * cancels the refill when the board's shuffle flag and the warning upgrade are both set. Otherwise
 * it plays the no-moves sound and may show the madness final-launch textbox; FillBoard then adds
 * boxes, raises the board and pops the state.
 */
using UnityEngine;
using System.Collections;

public class BoardStateFill : BoardStateBase
{
	private ManagerBoard m_Board;
    private GameObject m_GenericTextbox;
	private GameVariables m_GameVar;
	private NotificationCenter m_Notification;
	
	public BoardStateFill():base(){
		
	}
	
	public override void Awake ()
	{
		base.Awake ();
	}
	
	public override void Start ()
	{
		base.Start ();
	}
	
	public override void Update ()
	{
	}
	
	public override void OnEnable ()
	{
		m_GameVar = GameVariables.GetInstance();
		m_Board = m_GameVar.GetBoardManager();
        m_GenericTextbox = m_GameVar.GetGenericTextbox();
		m_Notification = NotificationCenter.DefaultCenter();
		m_Notification.PostNotification(null, "StopTimer");
        StartCoroutine(ShowNoMoreMoves());
	}

    private void FillBoard()
    {
        m_Board.GetBoxesForBoard();
        m_Board.MoveBoardUp();

        m_StateMachine.SetState("BoardStateFill", StateSystem.StateAction.Pop);
    }

    private IEnumerator ShowNoMoreMoves()
    {
        // In this case the state pops without filling, and the posted notifications give input,
        // the timer and the help exit back to the player.
        if (m_Board.GetShuffle() && ManagerUpgrades.GetInstance().IsWarningOn())
        {
            m_Notification.PostNotification(null,"NoShuffle");
            m_Notification.PostNotification(null, "EnableInput");
            m_Notification.PostNotification(null, "StartTimer");
            m_Notification.PostNotification(null, "EnableHelpExit");
            m_StateMachine.SetState("BoardStateFill", StateSystem.StateAction.Pop);
            yield break;
        }
        
        JALBEVIOAudioManager.GetInstance().PlayClip("NoMoreMoves", 0.7f);
        m_Board.FindColorsLeftOnBoard();
        if (m_Board.GetMadnessFinalPush())
        {
            m_Board.SetMadnessFinalPush(false);
            // Records that the final push happened; BoardStatePlay.NoMoreMoves checks this flag to
            // end the round as a win the next time moves run out.
            m_Board.SetHasPushedFinal(true);
            m_GenericTextbox.SetActiveRecursively(true);
            ParticleEmitter[] t_particles = m_GenericTextbox.transform.GetComponentsInChildren<ParticleEmitter>();
            for (int i = 0; i < t_particles.Length; ++i)
            {
                t_particles[i].Emit();
            }
            AnimationClip t_clip = m_GenericTextbox.animation.GetClip("textbox_final_launch");
            m_GenericTextbox.animation.Play(t_clip.name);
            // Waits for the whole launch clip plus 0.2 s; the plain path waits only 0.5 s before
            // filling.
            yield return new WaitForSeconds(t_clip.length);
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }
        FillBoard();
    }
	
	public override void OnDisable ()
	{
		base.OnDisable();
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
}
