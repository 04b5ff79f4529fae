/*
 * Runs the all-clear sequence after every box is gone. OnEnable caches the managers, and for
 * rounds above 11 posts ShowBonus and, in madness mode, ends the upgrades; it then starts
 * ShowMonstersClear. That coroutine awards achievements, spawns a fanfare and, outside madness
 * mode, ghosts over the bottom slots, and fills in the timer bonus. It then either hands off to
 * ShowAllClearTextBox for rounds below 12, or waits and adds a flat 50,000 from round 12 on. Both
 * paths end in SetUpNextRound, and OnDisable then destroys the fanfare, resets power-ups and
 * advances the board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoardStateClearRound : BoardStateBase
{
    /// <summary>
    /// Highest all-clear bonus; a bonus exactly equal to it earns an achievement in
    /// ShowAllClearTextBox.
    /// </summary>
    private const int MAXCLEARBONUS = 25000;
	private ManagerBoard m_Board;
	private ManagerRound m_RoundMan;
	
	private GameObject m_GenericTextbox;
    private GameObject m_AllClearFanFare;
	
	private GameVariables m_GameVar;
    /// <summary>
    /// Counts all-clears over this component's lifetime, one per ShowMonstersClear run, and is not
    /// reset in OnEnable, so from the eighth clear on every non-madness clear also increments
    /// HELSING_I_PRESUME.
    /// </summary>
    private int m_NumAllClears = 0;
    private bool m_MadnessMode;
	
	private string m_BonusText = "Bonus ";
	
	public BoardStateClearRound():base(){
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
		m_RoundMan = ManagerRound.GetInstance();
		m_Board = m_GameVar.GetBoardManager();
		m_GenericTextbox = m_GameVar.GetGenericTextbox();
        m_MadnessMode = m_RoundMan.IsMadnessMode();
        // Rounds 12 and up are treated as the final round here and in both coroutines, which pick
        // the final fanfare and a longer ending.
        if (m_RoundMan.GetCurrentRound() > 11)
        {
            NotificationCenter.DefaultCenter().PostNotification(null, "ShowBonus");
            if (m_MadnessMode)
            {
                ManagerUpgrades.GetInstance().EndRound();
            }
        }
		StartCoroutine(ShowMonstersClear());
	}
	
	public override void OnDisable ()
	{
		base.OnDisable();
		// A new fanfare is instantiated on each run, so the one from this run is destroyed when
		// the state pops.
		Destroy(m_AllClearFanFare);
		ManagerPowerUp.GetInstance().Reset();
		m_Board.NextRound();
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
	
	private IEnumerator ShowMonstersClear()
	{
        int t_round = m_RoundMan.GetCurrentRound();
        m_NumAllClears++;

        if (!m_MadnessMode)
        {
            DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.BUFFY_BOX_SLAYER, 1);
            DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.DESTRUCTIVE_TENDENCIES, 1);
            if (m_NumAllClears >= 8)
            {
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.HELSING_I_PRESUME, 1);
            }
        }
        else
        {
            DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.BOX_MURDERER, 1);
        }

		JALBEVIOAudioManager.GetInstance().PlayClip("AllClear", 0.7f);
        JALBEVIOAudioManager.GetInstance().PlayClip("AllClearFX", 0.7f);
        if (t_round < 12)
        {
            m_AllClearFanFare = Instantiate(m_GameVar.GetAllClearFanFare()) as GameObject;
        }
        else
        {
            m_AllClearFanFare = Instantiate(m_GameVar.GetFinalFanFare()) as GameObject;
        }

        // If the prefab cannot be instantiated, the ghosts, timer bonus and textbox are skipped
        // and the state pops at once.
        if (null == m_AllClearFanFare)
        {
            Debug.Log("cant create fan fare just move on to next round");
            SetUpNextRound();
            yield break;
        }

        // A copy, so the random picks below can remove entries without touching the list the board
        // returned.
        List<ManagerSlots> t_bomttomSlots = new List<ManagerSlots>(m_Board.GetBottomSlots());

        if (t_bomttomSlots.Count > 0 && !m_MadnessMode)
        {
            Vector3 t_pos = t_bomttomSlots[0].transform.position;
            t_pos.y = m_GameVar.GetMonsterDeathYPos();
            t_pos.z += m_GameVar.GetBoxClearZOffSet();
            int t_count = t_bomttomSlots.Count;
            int t_rand = 0;
            // Each pass picks a random remaining slot and removes it, so every bottom slot gets
            // one ghost, in random order and 0.3 s apart. With 6 slots, the first 3 ghosts sit 64
            // units left of their slot and the last 3 sit 32 units left.
            for (int i = 0; i < t_count; ++i)
            {
                t_rand = Random.Range(0, t_bomttomSlots.Count);
                if (i < t_count / 2)
                {
                    t_pos.x = t_bomttomSlots[t_rand].transform.position.x - 64;
                }
                else
                {
                    t_pos.x = t_bomttomSlots[t_rand].transform.position.x - 32;
                }
                Instantiate(m_GameVar.GetGhost(), t_pos, Quaternion.identity);
                t_bomttomSlots.RemoveAt(t_rand);
                yield return new WaitForSeconds(0.3f);
            }
        }
		
		GameObject t_timerBonus = Instantiate(m_GameVar.GetTimerBonus()) as GameObject;
		if(t_timerBonus)
		{
			// N0 formats with digit grouping and no decimals, for example 12500 as 12,500 in an
			// English culture.
			string t_Bonus = ManagerScore.GetInstance().GetTimerBonus().ToString("N0");
			Transform t_text = t_timerBonus.transform.FindChild("timer_bonus_text/timer_bunus_number");
			if(t_text)
			{
				t_text.GetComponent<TextMesh>().text = t_Bonus;
				Transform t_textShadow = t_text.FindChild("timer_bunus_number_shadow");
				if(t_textShadow)
				{
					t_textShadow.GetComponent<TextMesh>().text = t_Bonus;
				}
			}
		}

        if (t_round < 12)
        {
            // Started by name; non-final rounds continue in ShowAllClearTextBox, which pops the
            // state itself when its clip ends.
            StartCoroutine("ShowAllClearTextBox");
        }
        else
        {
            //in final round we delay a bit longer to give more player time to see the time bonus
            //before adding time bonus we should pop the timer bonus messsage on screen and leave it on for 5 seconds
            yield return new WaitForSeconds(5);
            ManagerScore.GetInstance().UpdateScore(50000);
            yield return new WaitForSeconds(5);
            SetUpNextRound();
        }
	}
	
	private IEnumerator ShowAllClearTextBox()
	{
		m_GenericTextbox.SetActiveRecursively(true);
		// The bonus is read and scored only after this delay, once the textbox is already on
		// screen.
		yield return new WaitForSeconds(m_GameVar.GetClearRoundTextDelay());
		int t_bonus = ManagerScore.GetInstance().GetAllClearBonus();
        // Only an exact match with the maximum counts, and which achievement is incremented
        // depends on madness mode.
        if (t_bonus == MAXCLEARBONUS && !m_MadnessMode)
        {
            DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.BOXIC_AVENGER, 1);
        }
        else if(t_bonus == MAXCLEARBONUS && m_MadnessMode)
        {
            DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.QUICK_AND_DEAD, 1);
        }
		Transform t_bonusString = m_GenericTextbox.transform.FindChild("textbox/text_bonus_allclear/bonus_points");
		if(t_bonusString)
		{
			t_bonusString.GetComponent<TextMesh>().text = 
				m_BonusText + t_bonus.ToString("N0");
		}
		// The shadow text mesh gets the same string so it matches the number above it.
		t_bonusString = m_GenericTextbox.transform.FindChild("textbox/text_bonus_allclear/bonus_points/text_shadow");
		if(t_bonusString)
		{
		t_bonusString.GetComponent<TextMesh>().text = 
				m_BonusText + t_bonus.ToString("N0");
		}
		// The all-clear bonus is added to the score here, once per run.
		ManagerScore.GetInstance().UpdateScore(t_bonus);
		ParticleEmitter[] t_particles = m_GenericTextbox.transform.GetComponentsInChildren<ParticleEmitter>();
		for(int i = 0; i < t_particles.Length; ++i)
		{
			t_particles[i].Emit();
		}
		AnimationClip t_clip = null;
        // Below round 12 the clip depends on the mode, shuffle in madness and cross-bomb
        // otherwise; from round 12 the bonus all-clear clip plays.
        if (ManagerRound.GetInstance().GetCurrentRound() < 12)
        {
            if (m_MadnessMode)
            {
                t_clip = m_GenericTextbox.animation.GetClip("textbox_shuffle");
            }
            else
            {
                t_clip = m_GenericTextbox.animation.GetClip("textbox_cross_bomb");
            }
            m_GenericTextbox.animation.Play(t_clip.name);

            yield return new WaitForSeconds(t_clip.length);
        }
        else
        {
            t_clip = m_GenericTextbox.animation.GetClip("textbox_bonus_all_clear");
            m_GenericTextbox.animation.Play(t_clip.name);
            yield return new WaitForSeconds(t_clip.length);
        }
        SetUpNextRound();
	}
	
	/// <summary>
	/// Popping disables this state, and its OnDisable then calls NextRound on the board.
	/// </summary>
	private void SetUpNextRound()
	{
		m_StateMachine.SetState("BoardStateClearRound",StateSystem.StateAction.Pop);
	}
}
