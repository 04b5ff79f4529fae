//C#

/* Script name : ManagerHelpExit.cs
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the in-game help and exit buttons and their overlay screens; each name registered in Awake
/// matches a method below, and those methods pause and resume the round by posting
/// StopTimer/StartTimer and DissableInput/EnableInput.
/// </summary>
public class ManagerHelpExit : MonoBehaviour
{
	GameObject			m_HelpExitParent;
	GameObject			m_HelpButton;
	GameObject			m_ExitButton;
	GameObject			m_HelpScreenPrefab;
	GameObject			m_HelpScreen;
	GameObject			m_ExitPrompt;
	
	ButtonScript3D		m_ResumeButton;
	ButtonScript3D		m_HelpButtonManager;
	ButtonScript3D		m_ExitButtonManager;
	
	NotificationCenter	m_Notification;
	GameHelper			m_GameHelper;
	
	List<float> m_MistTime = new List<float>(2);
	ManagerBoard		m_Board;
	
	
	// Use this for initialization
	void Awake ()
	{
		// Observers are registered in Awake, so they are in place before other scene objects run
		// Start and post notifications.
		m_Notification = NotificationCenter.DefaultCenter();
		m_Notification.AddObserver( gameObject, "ShowHelpExit" );
		m_Notification.AddObserver( gameObject, "HelpClicked" );
		m_Notification.AddObserver( gameObject, "ExitClicked" );
		m_Notification.AddObserver( gameObject, "LeaderboardClicked" );
		m_Notification.AddObserver( gameObject, "ResumeClicked" );
		m_Notification.AddObserver( gameObject, "ChallengesClicked" );
		
		m_Notification.AddObserver( gameObject, "EnableHelpExit" );
		m_Notification.AddObserver( gameObject, "DisableHelpExit" );

		m_Notification.AddObserver( gameObject, "exit" );
		m_Notification.AddObserver( gameObject, "cancel_quit" );
		m_Notification.AddObserver( gameObject, "MainMenu" );
	}
	
	void Start ()
	{
		m_GameHelper = GameHelper.GetInstance();
		
		m_HelpExitParent = GameObject.Find( "help_exit" );
		m_GameHelper.Error_Assert( m_HelpExitParent, "cant find help and exit parent object" );
		
		Transform t_button = m_HelpExitParent.transform.FindChild( "help_button" );
		if (t_button) {
			m_HelpButton = t_button.gameObject;
		}
		
		t_button = m_HelpExitParent.transform.FindChild( "exit_button" );
		if (t_button) {
			m_ExitButton = t_button.gameObject;
		}
		
		m_Board = GameVariables.GetInstance().GetBoardManager();
		
		// Each button script sits on a grandchild with the same name as its parent, for example
		// help_exit/help_button/help_button.
		t_button = m_HelpButton.transform.FindChild( "help_button");
		m_GameHelper.Error_Assert( t_button, "cant get the button child" );
		m_HelpButtonManager = t_button.GetComponent<ButtonScript3D>();
		m_GameHelper.Error_Assert( m_HelpButtonManager, "cant get the button script" );
		
		t_button = m_ExitButton.transform.FindChild( "exit_button" );
		m_GameHelper.Error_Assert( t_button, "cant get the button child" );
		m_ExitButtonManager = t_button.GetComponent<ButtonScript3D>();
		m_GameHelper.Error_Assert( m_ExitButtonManager, "cant get the button script" );
		
		m_MistTime.Add(0);
		m_MistTime.Add(0);
		
	}
	
	void ShowHelpExit()
	{
		// The buttons become visible but stay unclickable until EnableHelpExit turns input on.
		m_HelpButton.SetActiveRecursively(true);
		m_ExitButton.SetActiveRecursively(true);
		
		m_HelpButtonManager.DisableInput();
		m_ExitButtonManager.DisableInput();
		
		// The prefab is only loaded here, so HelpClicked needs ShowHelpExit to have run first or
		// Instantiate gets no prefab.
		if (ManagerRound.GetInstance().IsMadnessMode()) {
			m_HelpScreenPrefab = Resources.Load("Prefab/help_madness") as GameObject;
		}else{
			m_HelpScreenPrefab = Resources.Load("Prefab/help_box") as GameObject;			
		}
		m_GameHelper.Error_Assert( m_HelpScreenPrefab, "cant find help screen in resources" );
	}
	
	void HelpClicked()
	{
		JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f);
		JALBEVIOAudioManager.GetInstance().PlayClip("HelpSlideIn", 0.7f);
		
		// Pauses the game
		m_Notification.PostNotification( null, "StopTimer" );
		m_Notification.PostNotification( null, "DissableInput" );

		// Enable and then DisableInput leaves both buttons visible but unresponsive while the help
		// screen is open.
		m_HelpButtonManager.Enable();
		m_ExitButtonManager.Enable();
		
		m_HelpButtonManager.DisableInput();
		m_ExitButtonManager.DisableInput();
		m_Board.HideBoard();
		
		/* This shows the help prefab */
		m_HelpScreen = Instantiate(m_HelpScreenPrefab) as GameObject;
		m_GameHelper.Error_Assert( m_HelpScreen,"cant create help screen");
		// On LinuxPlayer the Challenges and Leaderboards entries are hidden; on every other
		// platform the upgrade text is filled in.
		if ( Application.platform != RuntimePlatform.LinuxPlayer )
		{
			SetUpgradeText();
		}else
		{// Hides challenges and leaderboards on this platform.
			m_HelpScreen.transform.FindChild("help_box/Challenges").gameObject.SetActiveRecursively(false);
			m_HelpScreen.transform.FindChild("help_box/Leaderboards").gameObject.SetActiveRecursively(false);
		}

		// m_ResumeButton is set only when the help screen has a Resume child, and ResumeClicked
		// uses it to tell that help is open.
		Transform t_Button = m_HelpScreen.transform.FindChild("help_box/Resume");
		if ( t_Button )
		{
			m_ResumeButton = t_Button.GetComponent<ButtonScript3D>();
		}
	}
	
	void ResumeClicked()
	{
		JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f);
		
		// The checks run in order: help screen, then exit prompt, then the exit button. Destroying
		// the help screen or prompt makes these Unity references compare as null, so the next
		// Resume falls through to the next case.
		if ( m_ResumeButton )
		{// This is the help button as Resume is in the help prefab only.
			StartCoroutine( DoneClickedFX() );
		}
		else if ( m_ExitPrompt )
		{// this is the confirmaion as the exit button has been clicked.
			CancelQuit();
		}
		else if (m_ExitButtonManager.gameObject.active && !m_ExitButtonManager.IgnoreInput)
		{// only when the exit button itself could be pressed, not during the round intro
			ExitClicked();
		}
	}
	
	IEnumerator DoneClickedFX()
	{
		// Input is turned off first so repeated Resume presses during the outro do nothing.
		if (m_ResumeButton) {
			m_ResumeButton.DisableInput();
		}
		
		StopCoroutine( "HelpTimeOut" );
		
		Transform t_helpScreen = m_HelpScreen.transform.FindChild( "help_box" );
		if (t_helpScreen) {
			JALBEVIOAudioManager.GetInstance().PlayClip("HelpSlideOut", 0.7f);
			
			string t_clip = "help_box_outro";
			t_helpScreen.gameObject.animation.Play( t_clip );
			m_Board.ShowBoard();
			// The board is shown as the outro starts, and the screen is destroyed only after the
			// clip's full length; with no help_box child the screen is destroyed at once.
			yield return new WaitForSeconds( t_helpScreen.gameObject.animation.GetClip(t_clip).length ); 
		}
		Destroy(m_HelpScreen);
		m_HelpButtonManager.EnableInput();
		m_ExitButtonManager.EnableInput();
		
		// The timer and input come back only after the help screen is gone.
		m_Notification.PostNotification( null, "StartTimer" );
		m_Notification.PostNotification( null, "EnableInput" );
	}
	
	/// <summary>
	/// Same pause steps as HelpClicked, but it opens the exit prompt, which stays in m_ExitPrompt
	/// until CancelQuit destroys it.
	/// </summary>
	void ExitClicked()
	{
		JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f);
		
		
		m_Notification.PostNotification( null, "StopTimer" );
		m_Notification.PostNotification( null, "DissableInput" );
		
		m_HelpButtonManager.Enable();
		m_ExitButtonManager.Enable();
		
		m_HelpButtonManager.DisableInput();
		m_ExitButtonManager.DisableInput();
		
		m_Board.HideBoard();
		
		/* This shows the exit confirmation prefab */
		m_ExitPrompt = Instantiate( GameVariables.GetInstance().GetExitPrompt() ) as GameObject;
		m_GameHelper.Error_Assert( m_ExitPrompt,"cant create exit prompt");
	}

	void MainMenu()
	{
		JALBEVIOAudioManager.GetInstance().PlayClip("MenuBlockClick", 0.7f);

		// Only forwards the request and does not restart the timer or input.
		NotificationCenter.DefaultCenter().PostNotification(null, "ExitToMenuWithInterstitial");
	}

	/// <summary>
	/// Undoes ExitClicked: the prompt goes, the buttons take input again, and the timer, game input
	/// and board are restored.
	/// </summary>
	void CancelQuit()
	{
		JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f);
		
		Destroy( m_ExitPrompt );
		m_HelpButtonManager.EnableInput();
		m_ExitButtonManager.EnableInput();
		
		m_Notification.PostNotification( null, "StartTimer" );
		m_Notification.PostNotification( null, "EnableInput" );

		m_Board.ShowBoard();
	}
	
	/// <summary>
	/// Lets the "cancel_quit" notification reach CancelQuit.
	/// </summary>
	void cancel_quit() { CancelQuit(); }
	
	void exit()
	{
		// Application.Quit has no effect in the editor.
		Application.Quit();
	}
	
	//Notifications to go in here
	void EnableHelpExit()
	{
		m_HelpButtonManager.EnableInput();
		m_ExitButtonManager.EnableInput();
	}
	void DisableHelpExit()
	{
		// Leaves the buttons in the same visible-but-unresponsive state used while help or the
		// exit prompt is open.
		m_ExitButtonManager.Enable();
		m_HelpButtonManager.Enable();
		
		m_HelpButtonManager.DisableInput();
		m_ExitButtonManager.DisableInput();
	}
	void ChallengesClicked()
	{
		JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f);
	}
	void LeaderboardClicked()
	{
		JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f);
	}
	
	
	void SetUpgradeText()
	{
		string t_UpgradeOption = "";
		
		Transform t_textObj = m_HelpScreen.transform.FindChild("help_box/upgrade_text");
		// Quietly does nothing if the help prefab has no upgrade_text child.
		if ( null == t_textObj )
		{
			return;
		}
		
		TextMesh t_text = t_textObj.GetComponent<TextMesh>();
		// An option matching none of the three keys leaves the prefab's text as authored.
		if ( "upgrade_1" == t_UpgradeOption )
		{
			t_text.text = "Upgrade: Add a button that can be used twice a game to shuffle the boxes on the board";
		}
		else if ( "upgrade_2" == t_UpgradeOption )
		{
			t_text.text = "Upgrade: Add a button that you can select then touch a box to destroy that column and row. Can be used 2 times.";
		}
		else if ( "upgrade_3" == t_UpgradeOption )
		{
			t_text.text = "Upgrade: Start the game with an extra 30 seconds on the timer.";
		}
	}
}
