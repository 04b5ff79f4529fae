/*
 * Gameplay state. On enable it destroys the start menu object, finds and activates the gameplay
 * camera, and unloads unused assets. It also listens for ShowTally, which BoardStateTimeUp posts
 * when it is disabled, and changes to StateTally.
 */
using UnityEngine;
using StateSystem;

public class StatePlay : StateGameBase
{
    //------------------------------------------------
    public StatePlay() { }

	//------------------------------------------------
    public override void Awake()
	{
        base.Awake();
        Name = "StatePlay";

		
		// ShowTally below is private and not called inside the class, so it is reached only
		// through this observer registration.
		NotificationCenter.DefaultCenter().AddObserver( this.gameObject, "ShowTally");
    }

    //------------------------------------------------
	public override void Start()
	{
		base.Start();
	}
    //------------------------------------------------
    public override void Update()
    {
    }
    //------------------------------------------------
    public override void OnEnable()
    {        
        // The start menu is destroyed only when play begins, which is after StateStart's outro
        // animation has finished.
        GameObject t_startMenuObj = GameObject.Find("start_menu");
        if(null!=t_startMenuObj)
        {
            Destroy(t_startMenuObj);
        }

        if( !m_StateCamera ){
			GetCamera();
		}
		
		// Asset unloading is skipped on the Linux player only.
		if( RuntimePlatform.LinuxPlayer != Application.platform ){
			Resources.UnloadUnusedAssets();
			}
			
		m_StateCamera.SetActiveRecursively( true );
    }
    //------------------------------------------------
    public override void OnDisable()
    {
		base.OnDisable();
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
    protected override void OnTimeOut()
    {
        m_fTimeOutTimer = -1f;
    }
    //------------------------------------------------
	private void ShowTally()
	{
		m_StateMachine.SetState( "StateTally", StateAction.Change );
	}
    //------------------------------------------------
    private void GetCamera()
	{
        GameObject t_camera = GameObject.Find("cameras");
        if( !t_camera )
		{
			// Unlike StateHelp, a missing camera here goes through Error_Shutdown instead of only
			// a log.
			m_GameHelper.Error_Shutdown("Cant Find Game Cameras");
			return;
		}
		
		Transform t_smallCam = t_camera.transform.FindChild("camera_game_play");
		if( !t_smallCam )
		{
			m_GameHelper.Error_Shutdown("Cant Find game play Cam");
			return;
		}
		
		m_StateCamera = t_smallCam.gameObject;
		
		if( !m_StateCamera )
		{
			m_GameHelper.Error_Shutdown("No State Camera");
			return;
		}
    }
}
