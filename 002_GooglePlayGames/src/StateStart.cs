/*
 * Front-menu state and entry point of the game. Awake registers for the start-button and no-ads
 * notifications, activates Google Play Games and signs the user in if needed. Start plays the
 * intro animation and music. OnEnable activates the start-menu camera, finds the menu and the ad
 * holder, and applies the no-ads layout for a paid game. When StartButtonPressed arrives, the
 * outro coroutine enables the board's state machine, plays the outro and then changes to
 * StatePlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StateSystem;

public class StateStart : StateGameBase
{
	private GameObject m_StartMenuParent;
	private GameObject m_GameBoard;
	private GameObject m_DrabenexAd;
	
	private GameObject m_StatePlayCamera;
	private NotificationCenter m_Notification;

	private JALBEVIOAudioManager m_AudioMan;
	/// <summary>
	/// Loaded from local data during the intro. When true, the buttons are re-enabled through
	/// ShowRateGame instead of the normal path.
	/// </summary>
	private bool m_ShowRate;

    //------------------------------------------------
    public StateStart() { }
    //------------------------------------------------
    public override void Awake()
    {
        base.Awake();
        Name = "StateStart";
        
		m_Notification = NotificationCenter.DefaultCenter();
		m_Notification.AddObserver( this.gameObject, "StartButtonPressed" );
		m_Notification.AddObserver( this.gameObject, "SetGameBackNoAds" );

		// Activation comes before the sign-in check because it makes the Social API route to
		// Google Play Games.
		GooglePlayGames.PlayGamesPlatform.Activate();
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		// Authenticate and register a ProcessAuthentication callback
		// This call needs to be made before we can proceed to other calls in the Social API

		if( false == Social.localUser.authenticated )
		{
			// The callback ignores the success flag, so achievements are initialised and the high
			// score is synced whether or not sign-in succeeded.
			Social.localUser.Authenticate((bool success) => {
				DrabenexAchievementManager.GetInstance().Init();
				ManagerScore.GetInstance().UpdateLocalHighScoreFromServer();
			});
		}
    }
	
    //------------------------------------------------
	public override void Start()
	{
		base.Start();
		
		m_AudioMan = JALBEVIOAudioManager.GetInstance();
		// Started in Start, not OnEnable, so the intro plays once. It relies on OnEnable having
		// already found m_StartMenuParent, which Unity runs before Start.
		StartCoroutine( IntroFX() );
	}
	
    //------------------------------------------------
    public override void Update()
    {
        base.Update();
    }
    //------------------------------------------------
    public override void OnEnable()
    {
		if( !m_StateCamera ){
            GetCamera();
		}
		
		m_StateCamera.SetActiveRecursively( true );
        m_bCameraDone = true;
		
		m_StartMenuParent = GameObject.Find("start_menu");
		
		if( null == m_StartMenuParent ){
			m_GameHelper.Error_Shutdown("Cant find Start menu object, shutting down game");
		}

		m_DrabenexAd = GameObject.Find("DrabenexAdHolder");
		
        // Paid status comes from local persistent data. When it is set, the no-ads layout is
        // applied on every enable, and the SetGameBackNoAds notification can also apply it at
        // other times.
        bool t_isPaidGame = CrossPlatformData.GetInstance().GetBoolData(CrossPlatformData.DataNamespace.LOCAL, "MM_PaidGame");
        if (t_isPaidGame){
			SetGameBackNoAds();
		}

		m_Notification.PostNotification(null, "StartOnScreen");
    }
    //------------------------------------------------
    public override void OnDisable()
    {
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
	private void SetGameBackNoAds()
	{
		// Uses m_StartMenuParent, so when reached by notification it depends on OnEnable having
		// run first.
		GameVariables.GetInstance().GetBoardManager().SetShowAds(false);
		
		Transform t_t = m_StartMenuParent.transform.FindChild("tombstone/ButtonBuyNow");
		if( t_t ){
			Destroy(t_t.gameObject);
			}
			
		GameObject t_camera = GameObject.Find( "cameras" );
		if( t_camera )
		{
			t_t = t_camera.transform.FindChild("camera_game_play");
			if( t_t )
			{
				t_t.gameObject.camera.orthographicSize = 384; //(.75 * 512)
				// Centres the play camera vertically at y 0 and keeps its x and z.
				t_t.localPosition = new Vector3( t_t.transform.localPosition.x, 0, t_t.transform.localPosition.z );
			}
			else
			{
				Debug.Log("cant find cam");
			}
		}
		else
		{
			Debug.Log("cant find cam parent");
		}
		
		GameObject t_help = GameObject.Find("GUI/help_exit");
		if( t_help )
		{
			// Moves the help/exit button to a fixed world position for the no-ads layout.
			t_help.transform.position = new Vector3( -433.8525f, 106.0754f, 669.9677f );
		}
		else
		{
			Debug.Log("cant find help/exit");
		}
	}
	
	private void ShowRateGame()
	{
		// Only re-enables the start buttons.
		m_Notification.PostNotification(null, "EnableStartButtons");
	}
	
	private void RateBoxButtonClicked(string _button){
		// A "Yes" answer records the rating, stops further prompts and re-enables the buttons. Any
		// other answer stops the prompt and resets the play count to 0.
		if( "Yes" == _button ){
			CrossPlatformData.GetInstance().SetBoolData(CrossPlatformData.DataNamespace.LOCAL, true, "has_rated");
			CrossPlatformData.GetInstance().SetBoolData(CrossPlatformData.DataNamespace.LOCAL, false, "show_rate");
			m_Notification.PostNotification(null, "RateGameClicked");
			m_Notification.PostNotification(null, "EnableStartButtons");
		}
		else{
			CrossPlatformData.GetInstance().SetBoolData(CrossPlatformData.DataNamespace.LOCAL, false, "show_rate");
			CrossPlatformData.GetInstance().SetIntData(CrossPlatformData.DataNamespace.LOCAL, 0, "num_plays");   
		}
	}
	//------------------------------------------------
	protected override void OnTimeOut()
	{
	}

	//------------------------------------------------
	private void StartButtonPressed()
	{
		bool t_isPaidGame = CrossPlatformData.GetInstance().GetBoolData(CrossPlatformData.DataNamespace.LOCAL, "MM_PaidGame");

		// Stopping the countdown and removing the observer keep a repeated press from starting a
		// second outro.
		m_fTimeOutTimer = -1f;

		m_Notification.RemoveObserver( this.gameObject, "StartButtonPressed" );
		m_Notification.PostNotification(null, "SetUpPlayerWidget");

		// Started by string name, so the coroutine method must stay named exactly OutroFx.
		StartCoroutine("OutroFx");
    }

	private IEnumerator IntroFX()
	{
		// Buttons stay disabled through the 1.5 s wait below, so the start button cannot be
		// pressed mid-intro.
		m_Notification.PostNotification(null, "DisableStartButtons");
		
		m_AudioMan.PlayClip("MenuIntro", 0.7f, false, false, false, false);
		m_StartMenuParent.animation.Play( "start_menu_intro_animation" );
		m_AudioMan.PlayClip("Menu_musicloop", 0.7f, false, true, false, true);
		
		
		yield return new WaitForSeconds( 1.5f );
		
		if( null != m_DrabenexAd ){
			m_DrabenexAd.GetComponent<DrabenexAd>().PlayIntroAnimation();
			}
			
		m_ShowRate = CrossPlatformData.GetInstance().GetBoolData( CrossPlatformData.DataNamespace.LOCAL, "show_rate" );
		if( m_ShowRate ){
			ShowRateGame();
			// yield break skips the post below, because ShowRateGame has already posted
			// EnableStartButtons.
			yield break;
			}
		
		m_Notification.PostNotification(null, "EnableStartButtons");
	}
	//------------------------------------------------
	private IEnumerator OutroFx()
	{
		yield return new WaitForSeconds( 0.5f );
		
		m_Notification.PostNotification(null, "stop_start_button_fx");
		// The play camera found in GetCamera is switched on, and the start camera's AudioListener
		// is turned off once the play camera is active.
		m_StatePlayCamera.SetActive( true );
		m_StateCamera.GetComponent<AudioListener>().enabled = false;
		
		//find the game board and pop camera to game board
		m_GameBoard = GameObject.Find("state_system_board");
		if( null == m_GameBoard )
		{
			m_GameHelper.Error_Shutdown("cant find game board object");
		}
		
		StateMachineScript t_boardStatMachine = m_GameBoard.GetComponent<StateMachineScript>();
		if( null == t_boardStatMachine )
		{
			m_GameHelper.Error_Shutdown("cant find game board stat machine");
		}
		// Enabling the board's state machine is what starts the board states, and it happens
		// before the menu outro finishes.
		t_boardStatMachine.enabled = true;
		
		string t_animName = "start_menu_outro_animation";
		m_StartMenuParent.animation.Play( t_animName );
		if( null != m_DrabenexAd ){
			m_DrabenexAd.GetComponent<DrabenexAd>().PlayOutroAnimation();
			}

		// StatePlay is entered only after the full outro clip length, and it then destroys the
		// menu object.
		yield return new WaitForSeconds(m_StartMenuParent.animation.GetClip(t_animName).length );
		m_StateMachine.SetState( "StatePlay", StateAction.Change );
		
	}

    //------------------------------------------------
    private void GetCamera()
	{
        // Finds both cameras in one pass: the start camera for this state and the play camera that
        // OutroFx switches on.
        GameObject t_camera = GameObject.Find("cameras");
        if( !t_camera )
		{
			m_GameHelper.Error_Shutdown("Cant Find Game Cameras");
			return;
		}
		
		Transform t_smallCam = t_camera.transform.FindChild("camera_start_menu");
		if( !t_smallCam )
		{
			m_GameHelper.Error_Shutdown("Cant Find Start Cam");
			return;
		}
		
		m_StateCamera = t_smallCam.gameObject;
		
		t_smallCam = t_camera.transform.FindChild("camera_game_play");
		if( !t_smallCam )
		{
			m_GameHelper.Error_Shutdown("Cant Find play Cam");
			return;
		}
		
		m_StatePlayCamera = t_smallCam.gameObject;
		
		if( !m_StatePlayCamera )
		{
			m_GameHelper.Error_Shutdown("No State play Camera");
		}
		
		if( !m_StateCamera )
		{
			m_GameHelper.Error_Shutdown("No State start Camera");
		}
    }
}
