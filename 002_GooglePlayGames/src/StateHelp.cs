/*
 * Help screen state that turns on the start-menu camera and sets a 15-second timer whose timeout
 * only stops the timer.
 */
using UnityEngine;
using StateSystem;

public class StateHelp : StateGameBase
{
    //------------------------------------------------
    public StateHelp() { }

    //------------------------------------------------
    public override void Awake()
	{
        base.Awake();
        Name = "StateHelp";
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
		
		// The camera is looked up once and kept, and later enables reuse it.
		if( !m_StateCamera )
		{
            GetCamera();
		}
		
		// Sets 15 directly and skips base.OnEnable, so the inspector TimeOut value has no effect
		// here. Update is overridden empty, so the base countdown is not stepped while this state
		// runs.
		m_fTimeOutTimer = 15;
		
		m_StateCamera.SetActiveRecursively( true );
        m_bCameraDone = true;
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
    protected override void OnTimeOut()
    {
        m_fTimeOutTimer = -1f;
    }
    //------------------------------------------------
    private void GetCamera()
	{
        // Failures here only log and return, so m_StateCamera stays unset.
        GameObject t_camera = GameObject.Find("cameras");
        if( !t_camera )
		{
			Debug.Log ("Cant Find Game Cameras");
			return;
		}
		
		Transform t_smallCam = t_camera.transform.FindChild("camera_start_menu");
		if( !t_smallCam )
		{
			Debug.Log ("Cant Find Start Cam");
			return;
		}
		
		m_StateCamera = t_smallCam.gameObject;
		
		if( !m_StateCamera )
		{
			Debug.LogError("No State Camera");
		}
    }
}
