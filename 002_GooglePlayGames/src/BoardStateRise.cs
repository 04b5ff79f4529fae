/*
 * Prepares each round before play. OnEnable frees unused assets, except on the Linux player. It
 * also starts the upgrades on round 1 of madness mode and calls FillBoard. FillBoard keeps
 * reshuffling until a move exists, RiseBoard times the rise sound against the animation, and
 * DropInMonsters hands over to the play state.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Rise state: reshuffles until moves exist, raises the board, drops monsters, then changes to Play.
/// </summary>
public class BoardStateRise : BoardStateBase
{
	private ManagerBoard m_Board;
	private GameVariables m_GameVar;
	private ManagerRound m_RoundMan;
	private bool CreatedAdd = false;
	
	public BoardStateRise():base(){	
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
		if(Application.platform != RuntimePlatform.LinuxPlayer)
		{
			Resources.UnloadUnusedAssets();
		}
		m_GameVar = GameVariables.GetInstance();
		m_Board = m_GameVar.GetBoardManager();
		m_RoundMan = ManagerRound.GetInstance();
		if(m_Board.GetShowAds())
		{
			if(!CreatedAdd && (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork))
			{
				CreatedAdd = true;
			}
			else
			{
				CreatedAdd = false;
			}
		}
        // Upgrades start only on the first round of madness mode.
        if (m_RoundMan.IsMadnessMode() && m_RoundMan.GetCurrentRound() == 1)
        {
            ManagerUpgrades.GetInstance().StartRound();
        }

		FillBoard();
	}
	
	public override void OnDisable ()
	{
		base.OnDisable();
		NotificationCenter.DefaultCenter().PostNotification(null,"StartShowRoundGo");
	}
	
	public override void OnStackPop (string sName)
	{
	}

	public override void OnStackPush (string sName)
	{
	}
	
	private void FillBoard()
	{
		if(null == m_Board)
		{
			m_GameHelper.Error_Shutdown("board is null in FillBoardImpl");
		}
        
        // Recursion repeats the shuffle until CheckForMovesLeft succeeds; FindColorsLeftOnBoard
        // and the rise run only once, on the successful pass.
        m_Board.ShuffleBoxes(false);
        if (!m_Board.CheckForMovesLeft())
        {
            FillBoard();
            return;
        }
        m_Board.FindColorsLeftOnBoard();

        StartCoroutine(RiseBoard());
	}

    private IEnumerator RiseBoard()
    {
        string t_animation = "gameboard_rise_anim";
        // The sound starts 0.5 s into the animation, and the second wait is the clip length minus
        // 0.5 s, so the monster drop begins as the clip ends; for a 2 s clip that is 0.5 s plus
        // 1.5 s.
        m_Board.animation.Play(t_animation);
        yield return new WaitForSeconds(0.5f);
        if (!m_RoundMan.IsMadnessMode())
        {
            JALBEVIOAudioManager.GetInstance().PlayClip("BoardRise", 0.7f);
        }
        else
        {
            StartCoroutine(JALBEVIOAudioManager.GetInstance().PlayClip(1.2f, "BoardRiseMadness"));
        }
        yield return new WaitForSeconds(m_Board.animation.GetClip(t_animation).length - 0.5f);
        StartCoroutine(DropInMonsters());
    }

    private IEnumerator DropInMonsters()
    {
        // Madness mode creates no monsters and plays no drop sound, but still waits 0.6 s before
        // changing state.
        if (!m_RoundMan.IsMadnessMode())
        {
            m_Board.CreateMonsters();
        }
        yield return new WaitForSeconds(0.6f);
        if (!m_RoundMan.IsMadnessMode())
        {
            JALBEVIOAudioManager.GetInstance().PlayClip("DroppingMonster", 0.7f);
        }
        // Play replaces Rise; Rise's OnDisable then posts StartShowRoundGo to begin the
        // intro.
        m_StateMachine.SetState("BoardStatePlay", StateSystem.StateAction.Change);
        yield break;
    }
}
