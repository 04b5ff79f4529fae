/*
 * Drives the main play phase. Awake subscribes the object to nine notifications, each named after
 * a private method here. Most of those handlers post RoundOver and change the state machine to the
 * state that handles that outcome. ShowRoundGo plays the round intro and then posts the four
 * notifications that hand control to the player. Update lets a single touch jump to the end of
 * that intro and, in the editor only, maps number keys to debug notifications.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoardStatePlay : BoardStateBase
{
    private List<ManagerSlots> m_vSlots = null;
    private List<ManagerBox> m_vBoxes = null;
    private List<ManagerSlots> m_vSelected = null;
    private List<Vector2> m_vSearchDirections = null;

    private NotificationCenter m_Notification = null;
    private GameVariables m_GameVar;
    private GameObject m_GenTextBox;
    private ManagerBoard m_Board;
    private bool m_ShowingIntro;
    private bool m_ShowedPreGame = false;

    /// <summary>
    /// Gates debug keys 1 to 3, so only one of them fires until OnStackPop sets it again; key 5
    /// also clears it.
    /// </summary>
    private bool m_Cheat = true;

    public enum State
    {
        Play,
        Filling,
        Removing,
        Mixup,
        OutOfMatches,
        Clear
    }

    public BoardStatePlay() : base()
    {

    }

    public override void Awake()
    {
        base.Awake();
        m_Notification = NotificationCenter.DefaultCenter();
        // Each string here names a private method in this class; keep the two in step when
        // renaming either.
        m_Notification.AddObserver(gameObject, "RemoveSelectedBlocks");
        m_Notification.AddObserver(gameObject, "NoMoreMoves");
        m_Notification.AddObserver(gameObject, "NoMoreMonsters");
        m_Notification.AddObserver(gameObject, "NoMoreBlocks");
        m_Notification.AddObserver(gameObject, "RiseNextRound");
        m_Notification.AddObserver(gameObject, "StartShowRoundGo");
        m_Notification.AddObserver(gameObject, "BoardOutOfTime");
        m_Notification.AddObserver(gameObject, "StartRoundGoAfterHelp");
        m_Notification.AddObserver(gameObject, "MadnessBust");
		
        m_GameVar = GameVariables.GetInstance();
    }

    public override void Start ()
	{
		base.Start ();
	}
	
	override public void Update()
	{
        //stop the intro on touches could let the player skip the intro to early
        if (Input.touchCount == 1 && m_ShowingIntro)
        {
            m_ShowingIntro = false;
            // Stopping by name works because ShowRoundGo is only ever started by name in this
            // class.
            StopCoroutine("ShowRoundGo");
            if (m_GenTextBox)
            {
                // Seeking to 0.01 s before the end shows the clip's final frame rather than
                // leaving it mid-animation; the notifications below match those ShowRoundGo posts
                // when it finishes normally.
                m_GenTextBox.animation["textbox_round_go"].time = m_GenTextBox.animation["textbox_round_go"].length - 0.01f;
            }
            m_Notification.PostNotification(null,"EnableInput");
            m_Notification.PostNotification(null,"StartTimer");
            m_Notification.PostNotification(null,"EnableHelpExit");
            m_Notification.PostNotification(null,"NewRound");
        }
        // Debug keys run only inside the editor: keys 1 to 3 need m_Cheat and clear it, keys 4, 6,
        // 7 and 8 can repeat, and key 5 clears m_Cheat without needing it.
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1) && m_Cheat)
            {
                m_Cheat = false;
                m_Notification.PostNotification(null,"DebugKillMonsters");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2) && m_Cheat)
            {
                m_Cheat = false;
                m_Notification.PostNotification(null,"DebugKillBoxes");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3) && m_Cheat)
            {
                m_Cheat = false;
                NoMoreMoves();
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                m_Notification.PostNotification(null,"DebugShuffleBoxes");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                m_Cheat = false;
                ManagerRound.GetInstance().Debug_TallyFanFar();
                m_Notification.PostNotification(null,"ShowTally");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                m_Notification.PostNotification(null,"DebugClearType");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                m_Notification.PostNotification(null,"DebugSpawnPowerUp");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                m_Notification.PostNotification(null,"DebugShowEndFX");
            }
        }
    }

    public override void OnEnable ()
    {
        m_ShowingIntro = false;
        m_GenTextBox = GameVariables.GetInstance().GetGenericTextbox();
        m_Board = GameVariables.GetInstance().GetBoardManager();
    }

    public override void OnDisable ()
    {
	
    }

    public override void OnStackPop(string sName)
    {
        // Re-arms the debug keys and clears the intro flag when the state is popped back to.
        m_Cheat = true;
        m_ShowingIntro = false;
    }

    public override void OnStackPush(string sName)
    {
        m_ShowingIntro = false;
    }

    private void StartShowRoundGo()
    {
        // Fetched here if OnEnable has not cached the textbox yet.
        if (null == m_GenTextBox)
        {
            m_GenTextBox = m_GameVar.GetGenericTextbox();
        }
        StartCoroutine("ShowRoundGo");
    }

    private void StartRoundGoAfterHelp()
    {
        // Unlike StartShowRoundGo, this relies on m_GenTextBox already being set.
        StartCoroutine("ShowRoundGo");
    }

    public IEnumerator ShowRoundGo()
    {
        m_ShowingIntro = false;
        yield return new WaitForSeconds(0.5f);
        ManagerRound t_roundMan = ManagerRound.GetInstance();

        // The timer and player widget intros play once per component, on the first round-go shown
        // in round 1 or lower, after an extra 1 s wait.
        if (t_roundMan.GetCurrentRound() < 2 && !m_ShowedPreGame)
        {
            m_ShowedPreGame = true;
            yield return new WaitForSeconds(1.0f);
            //show time
            m_Notification.PostNotification(null, "PlayTimerIntro");
            m_Notification.PostNotification(null, "PlayPlayerWidgetIntro");
            m_Notification.PostNotification(null, "ShowHelpExit");
        }
        int t_currentRound = t_roundMan.GetCurrentRound();
        Transform t_roundTrans = m_GenTextBox.transform.FindChild("textbox/text_round");
        m_GameHelper.Error_Assert(t_roundTrans, "cant find round text transform");
        // Both the text and its shadow get the translation key Round_%s with the current round
        // number as its argument.
        t_roundTrans.GetComponent<TextTranslator>().SetTranslation("Round_%s", t_currentRound.ToString());
        t_roundTrans = m_GenTextBox.transform.FindChild("textbox/text_round/text_shadow");
        m_GameHelper.Error_Assert(t_roundTrans, "cant find round text shadow transform");
        t_roundTrans.GetComponent<TextTranslator>().SetTranslation("Round_%s", t_currentRound.ToString());
        m_GenTextBox.SetActiveRecursively(true);
        ParticleEmitter[] t_particles = m_GenTextBox.transform.GetComponentsInChildren<ParticleEmitter>();
        for (int i = 0; i < t_particles.Length; ++i)
        {
            t_particles[i].Emit();
        }
        string t_animationName = "textbox_round_go";
        JALBEVIOAudioManager.GetInstance().PlayClip("RoundNumber", 0.7f);
        m_GenTextBox.animation.Play(t_animationName);
        // GoMessage plays 2.3 s into the clip, and the next wait is the clip length minus 2.2 s,
        // so control returns 0.1 s after the clip ends; for a 3 s clip that is 2.3 s then 0.8 s.
        yield return new WaitForSeconds(2.3f);
        JALBEVIOAudioManager.GetInstance().PlayClip("GoMessage", 0.7f);
        yield return new WaitForSeconds(m_GenTextBox.animation[t_animationName].length - 2.2f);
        // These four notifications start the round for the player and match the ones the touch
        // skip in Update posts.
        m_Notification.PostNotification(null, "EnableInput");
        m_Notification.PostNotification(null, "StartTimer");
        m_Notification.PostNotification(null, "EnableHelpExit");
        m_Notification.PostNotification(null, "NewRound");
        m_ShowingIntro = false;
        yield break;
    }
	
	private void RemoveSelectedBlocks()
	{
		// Change swaps to the remove state, which pops itself once its boxes are cleared.
		m_StateMachine.SetState("BoardStateRemove",StateSystem.StateAction.Change);		
	}
	
	private void NoMoreMoves()
	{
        // After the madness final push, running out of moves ends the round as a win, and the flag
        // is cleared for the next round. Otherwise the board is refilled, unless it reports the
        // round already over, in which case nothing happens.
        if (m_Board.GetHasPushedFinal())
        {
            m_Notification.PostNotification(null, "RoundOver");
            m_Notification.PostNotification(null, "StopTimer");
            m_Notification.PostNotification(null, "DissableInput");
            m_Board.SetHasPushedFinal(false);
            m_StateMachine.SetState("BoardStateWinRound", StateSystem.StateAction.Change);
        }
        else if (!m_Board.m_RoundOver)
        {
            m_StateMachine.SetState("BoardStateFill", StateSystem.StateAction.Change);
        }
	}
	
	private void NoMoreMonsters()
	{
		m_Notification.PostNotification(null,"RoundOver");
		m_StateMachine.SetState("BoardStateWinRound",StateSystem.StateAction.Change);
	}
	
	private void NoMoreBlocks()
	{
		m_Notification.PostNotification(null,"RoundOver");
        // Both final-push flags are reset before the all-clear state runs.
        m_Board.SetHasPushedFinal(false);
        m_Board.SetMadnessFinalPush(false);
		m_StateMachine.SetState("BoardStateClearRound",StateSystem.StateAction.Change);
	}
	
	private void RiseNextRound()
	{
		m_Notification.PostNotification(null,"RoundOver");
		m_StateMachine.SetState("BoardStateRise",StateSystem.StateAction.Change);
	}

	private void BoardOutOfTime()
	{
		m_Notification.PostNotification(null,"RoundOver");
		m_StateMachine.SetState("BoardStateTimeUp",StateSystem.StateAction.Change);
	}
	
	private void MadnessBust()
	{
		m_Notification.PostNotification(null,"RoundOver");
		m_StateMachine.SetState("BoardStateBust",StateSystem.StateAction.Change);
	}
	
}
