/*
 * Runs the end-of-game tally screen as a state. On enable it switches to the tally camera,
 * destroys the gameplay objects, saves a new best score for the current mode, creates the tally
 * screen and starts the ShowTallyFX coroutine. That coroutine fills the score texts, grants
 * completion achievements, reports the score and plays the intro animation. Four seconds in, it
 * sets m_TallyUp so that a tap in Update can cut it short. Both the natural end and a skip go to
 * the fanfare coroutine when the score beat the old best, and otherwise straight to LoadMenu,
 * which posts a notification instead of changing scenes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;

public class StateTally : StateGameBase
{
	/// <summary>
	/// Instance of the tally screen prefab created in OnEnable; both coroutines read its children
	/// and its animation.
	/// </summary>
	private GameObject m_TallyScreen;
	/// <summary>
	/// Becomes true four seconds into ShowTallyFX and is cleared before any follow-up starts, so a
	/// tap is acted on at most once.
	/// </summary>
	private bool m_TallyUp = false;

	/// <summary>
	/// Stored best for the current mode, read before this game's score is saved, so it still tells
	/// whether this game set a new best.
	/// </summary>
	private int m_OldScore = 0;
	private int m_CurrentScore = 0;

	public override void Awake ()
	{ 
		base.Awake ();	
		Name = "StateTally";
		// Each notification name matches a handler method of the same name in this class.
		NotificationCenter.DefaultCenter().AddObserver(this.gameObject, "ExitClicked_tally");
		NotificationCenter.DefaultCenter().AddObserver(this.gameObject, "GameCenterLeaderBoardsClicked_tally");
		NotificationCenter.DefaultCenter().AddObserver(this.gameObject, "AdDismissedExitGame");
	}

	public override void Start () {
		base.Start ();	
	}

	public override void Update () {
		base.Update ();

		// touchCount stays above zero for as long as a finger is held, so clearing m_TallyUp first
		// keeps the skip from running again on later frames.
		if(Input.touchCount > 0 || Input.GetMouseButtonDown(0))
		{
			if(m_TallyUp)
			{
				m_TallyUp = false;
				StopCoroutine("ShowTallyFX");
				if(m_CurrentScore > m_OldScore)
				{
					StartCoroutine("TallyFanFarFX");
				}
				else
				{
					LoadMenu();
				}
			}
		}
    }

	public override void OnEnable()
    {
		GetCamera();
		CleanUpGame();

		JALBEVIOAudioManager.GetInstance().StopClip("Gameplay_musicloop");
		JALBEVIOAudioManager.GetInstance().PlayClip("Tally_musicloop", 0.7f,  false, true, false, true);

		m_fTimeOutTimer = 10.0f;
		// Only a score strictly above the stored best is written. A stored 1200 and a new 1500
		// saves 1500, while m_OldScore keeps 1200 for the display and the personal-best checks. A
		// tie writes nothing.
		m_CurrentScore = ManagerScore.GetInstance().GetScore();
		if(ManagerRound.GetInstance().IsMadnessMode())
		{
			m_OldScore = CrossPlatformData.GetInstance().GetIntData(CrossPlatformData.DataNamespace.eMetadata, "PlayerScore_Madness",0);
			if(m_CurrentScore > m_OldScore)
			{
				CrossPlatformData.GetInstance().SetIntData(CrossPlatformData.DataNamespace.eMetadata, m_CurrentScore, "PlayerScore_Madness",0);
			}
		}
		else
		{
			m_OldScore = CrossPlatformData.GetInstance().GetIntData(CrossPlatformData.DataNamespace.eMetadata, "PlayerScore_Classic",0);
			if(m_CurrentScore > m_OldScore)
			{
				CrossPlatformData.GetInstance().SetIntData(CrossPlatformData.DataNamespace.eMetadata, m_CurrentScore, "PlayerScore_Classic",0);
			}
		}

		// The clamp comes after the save, so the display never shows a negative best, and the
		// later personal-best checks compare against the clamped value.
		if(m_OldScore < 0)
		{
			m_OldScore = 0;
		}
		m_TallyScreen = Instantiate(GameVariables.GetInstance().GetTallyScreen()) as GameObject;
		if(null == m_TallyScreen)
		{
			GameHelper.GetInstance().Error_Shutdown("no tally screen");
		}
		m_bCameraDone = true;
		// Started by its string name so that Update can stop it with the string form of
		// StopCoroutine.
		StartCoroutine("ShowTallyFX");
    }

    public override void OnDisable()
    {
    }

    public override void OnStackPop(string sName)
    {
    }

    public override void OnStackPush(string sName)
    {
    }

	/// <summary>
	/// Only sets the timer to -1; the tally screen does not leave on timeout.
	/// </summary>
	protected override void OnTimeOut()
	{
		m_fTimeOutTimer = -1;
	}

	void  ExitClicked_tally()
	{	
		JALBEVIOAudioManager.GetInstance().PlayClip("MenuBlockClick", 0.7f, false, false, false, false);
		LoadMenu();
	}

	void  GameCenterLeaderBoardsClicked_tally()
	{	
		JALBEVIOAudioManager.GetInstance().PlayClip("MenuBlockClick", 0.7f, false, false, false, false);

		// Chooses the madness or classic leaderboard ID according to the mode just played.
		string leaderboard = ManagerRound.GetInstance().IsMadnessMode() ? ManagerScore.m_MadnessLeaderboardId : ManagerScore.m_ClassicLeaderboardId;
		((PlayGamesPlatform) Social.Active).ShowLeaderboardUI(leaderboard);

		// Right after opening the leaderboard UI, this reloads ResetScene without waiting for the
		// UI to close.
		AdDismissedExitGame();
	}

	private IEnumerator ShowTallyFX()
	{
		ManagerRound t_roundMan = ManagerRound.GetInstance();
		// Every score text sits under the tombstone child, and each lookup below is skipped when
		// that child is absent.
		Transform t_tombStone = m_TallyScreen.transform.FindChild("tally_tombstone");
		m_GameHelper.Error_Assert(t_tombStone,"cant get tombstone");
		Transform t_scoreShadow = null;
		Transform t_score = t_tombStone.FindChild("tally_allclear_score");
		if(t_score)
		{
			((TextMesh)t_score.GetComponent(typeof(TextMesh))).text = m_OldScore.ToString("N0");
			t_scoreShadow = t_score.FindChild("tally_allclear_score_shadow");
			if(t_scoreShadow)
			{
				((TextMesh)t_scoreShadow.GetComponent(typeof(TextMesh))).text = m_OldScore.ToString("N0");
			}
		}

		t_score = t_tombStone.FindChild("tally_finale_score_score");
		if(t_score)
		{
			((TextMesh)t_score.GetComponent(typeof(TextMesh))).text = m_CurrentScore.ToString("N0");
			t_scoreShadow = t_score.FindChild("tally_finale_score_score_Shadow");
			if(t_scoreShadow)
			{
				((TextMesh)t_scoreShadow.GetComponent(typeof(TextMesh))).text = m_CurrentScore.ToString("N0");
			}
		}
		t_score = t_tombStone.FindChild("tally_monster_bonus_score");
		int t_round = t_roundMan.GetCurrentRound();
		int t_maxRound = t_roundMan.GetMaxNumRounds();
		if(t_score)
		{
			// Shows the rounds cleared: round 5 of 12 reads "4 / 12", and a round of 13 with a
			// maximum of 12 reads "12 / 12" and counts as beating every round below.
			string t_rounds = (t_round - 1) + " / " + t_maxRound;
			((TextMesh)t_score.GetComponent(typeof(TextMesh))).text = t_rounds;
			t_scoreShadow = t_score.FindChild("tally_monster_bonus_score_shadow");
			if(t_scoreShadow)
			{
				((TextMesh)t_scoreShadow.GetComponent(typeof(TextMesh))).text = t_rounds;
			}
		}

		
		if(t_round > t_maxRound)	// beat all rounds
		{
			if(t_roundMan.IsMadnessMode())
			{
				// Finishing every round in madness mode adds one step to two achievements; in
				// classic mode it adds one step to one achievement.
				DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.HURTS_DOZEN_IT, 1);
				DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.WEREWOLF_BAR, 1);
			}
			else
			{
				DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.TWELVE_GAUGES_DEATH, 1);
			}
		}

		// The score is reported every time, whether or not it beats the stored best.
		ManagerScore.GetInstance().ReportLeaderboardScore(m_CurrentScore);

		JALBEVIOAudioManager.GetInstance().PlayClip("TallyFX", 0.7f, false, false, false, false);
		string t_animName;
		if(m_CurrentScore > m_OldScore)
		{
			t_animName = "tally_screen_intro_personalbest";
		}
		else
		{
			t_animName = "tally_screen_intro";
		}

		// A personal best plays its own intro clip, and that clip's length also sets the last wait
		// below.
		m_TallyScreen.animation.Play(t_animName);
		yield return new WaitForSeconds(2.0f);
		if(m_CurrentScore > m_OldScore)
		{
			JALBEVIOAudioManager.GetInstance().PlayClip("PersonalBest", 0.7f, false, false, false, false);
		}
		yield return new WaitForSeconds(2.0f);
		// Taps are ignored for the first four seconds, until this flag is set.
		m_TallyUp = true;
		// Subtracting 3 makes the total wait the clip length plus one second: a 6-second clip
		// gives 2 + 2 + 3 = 7 seconds before moving on.
		yield return new WaitForSeconds(m_TallyScreen.animation.GetClip(t_animName).length - (3.0f) );

		// Reached only when no tap stopped the coroutine, and it takes the same branch as the skip
		// in Update.
		if(m_CurrentScore > m_OldScore)
		{
			StartCoroutine("TallyFanFarFX");
		}
		else
		{
			LoadMenu();
		}
		yield break;
	}

	private IEnumerator TallyFanFarFX()
	{
		// Cleared again so that a tap during the fanfare cannot start it a second time or call
		// LoadMenu twice.
		m_TallyUp = false;
		string t_animName = "tally_screen_fanfare";

		m_TallyScreen.animation.Play(t_animName);
		// After 0.7 seconds the tally sound gives way to the fanfare, and the menu follows one
		// full clip length later.
		yield return new WaitForSeconds(0.7f);	
        JALBEVIOAudioManager.GetInstance().StopClip("TallyFX");
	
		JALBEVIOAudioManager.GetInstance().PlayClip("TallyFanFare", 0.7f, false, false, false, false);
	
		yield return new WaitForSeconds(m_TallyScreen.animation.GetClip(t_animName).length);
		LoadMenu();
		yield break;
	}

	private void  CleanUpGame()
	{
        // Posts StopTimer and then destroys the gameplay objects by name; any name not found in
        // the scene is skipped.
        NotificationCenter.DefaultCenter().PostNotification(null, "StopTimer");

		GameObject t_clean = GameObject.Find("Mist");
		if(t_clean)
		{		

			Destroy(t_clean);
		}
		t_clean = GameObject.Find("board");
		if(t_clean)
		{		

			Destroy(t_clean);
		}
		t_clean = GameObject.Find("background_peices");
		if(t_clean)
		{		

			Destroy(t_clean);
		}

		t_clean = GameObject.Find("GUI");
		if(t_clean)
		{		

			Destroy(t_clean);
		}
		t_clean = GameObject.Find("particle_graves");
		if(t_clean)
		{		

			Destroy(t_clean);
		}
		t_clean = GameObject.Find("power_ups");
		if(t_clean)
		{		

			Destroy(t_clean);
		}

    }

	private void  GetCamera()
	{
		GameObject t_cams = GameObject.Find("cameras");
		if(!t_cams)
		{	
			m_GameHelper.Error_Shutdown("Cant Find Game Cameras");
			return;
		}
	
		Transform t_cam = t_cams.transform.FindChild("camera_tally_screen");
		if(!t_cam)
		{	
			m_GameHelper.Error_Shutdown("Cant Find tally Cam");
			return;
		}	
		
		m_StateCamera = t_cam.gameObject;
		// Turns off the gameplay and start menu cameras and turns on the tally camera held in
		// m_StateCamera.
		Transform t_playCam = t_cams.transform.Find("camera_game_play");
		t_playCam.gameObject.SetActive(false);
		Transform t_startCam = t_cams.transform.Find("camera_start_menu");
		t_startCam.gameObject.SetActive(false);
		m_StateCamera.SetActive(true);
    } 

	private void LoadMenu()
	{
        // Does not change the scene itself; it posts ExitToMenuWithInterstitial for whatever
        // observes that notification.
        NotificationCenter.DefaultCenter().PostNotification(null, "ExitToMenuWithInterstitial");
	}
	#region AdListeners

    public void AdDismissedExitGame()
    {
        // Reloads ResetScene directly; it is reached from the leaderboard button and from the
        // AdDismissedExitGame notification registered in Awake.
        Application.LoadLevel("ResetScene");
	}

	#endregion
}
