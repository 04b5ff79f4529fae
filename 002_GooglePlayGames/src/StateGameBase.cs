/*
 * Common base for the top-level game states. Awake runs the text transition and caches the
 * StateMachineScript on the same object along with the GameHelper singleton. OnEnable starts the
 * camera transition and loads the inspector TimeOut into the countdown. Update counts that
 * countdown down only once the camera is marked done, and calls OnTimeOut when it drops below
 * zero.
 */
using UnityEngine;
using StateSystem;

public class StateGameBase : StateBaseScript
{
    #region MEMBERS

    public string CameraName = "DefaultCamera";
	protected GameObject m_StateCamera;
	private string m_CameraName;
	public float TimeOut = 15f;
    /// <summary>
    /// A negative value means no countdown is running, and Update then ignores it.
    /// </summary>
    protected float m_fTimeOutTimer = -1f;

    private GameObject m_StateObject;
    private static bool m_bDebugInfo = false;

    public GameObject StateObject { get { return m_StateObject; } }
    public StateMachineScript StateMachine { get { return m_StateMachine; } }

    protected GameHelper m_GameHelper;
	protected StateMachineScript m_StateMachine;
	
	protected bool m_bCameraDone = false;

    #endregion

	//------------------------------------------------
	public override void Awake()
	{
        base.Awake();

        DoTextTransition(0f, 0f);

		m_StateMachine = GetComponent<StateMachineScript>();
		m_GameHelper = GameHelper.GetInstance();
    }
    //------------------------------------------------
    public override void Start()
	{
        base.Start();
    }
    //------------------------------------------------
    public override void Update()
	{
		// With TimeOut 15, the timer loses deltaTime each frame and after 15 s goes below 0, so
		// OnTimeOut runs. The next frame sees a negative value and skips, so the timeout fires
		// only once.
		if( m_bCameraDone && m_fTimeOutTimer >= 0f )
		{
			m_fTimeOutTimer -= Time.deltaTime;
			if( m_fTimeOutTimer < 0f ) 
			{
				OnTimeOut();
			}
		}
	}
    //------------------------------------------------
    public override void OnEnable()
    {
		DoCameraTransition( true );
		m_fTimeOutTimer = TimeOut;
		m_CameraName = CameraName;
    }
    //------------------------------------------------
    public override void OnDisable()
    {
    }
    //------------------------------------------------
    public void DoCameraTransition(bool bTransition)
    {
	}
	
	protected virtual void CameraMoveCallback()
	{
		// Subclasses that want the countdown to run must set m_bCameraDone, either here or
		// directly as StateHelp and StateStart do.
		m_bCameraDone = true;
	}
	
	protected virtual void DoTextTransition(float fAlpha, float fDuration)
	{
		// Looks for an object named after the state plus "Text". If one is found,
		// TextTransitionCallback runs after fDuration seconds; otherwise a message is logged only
		// when debug info is on.
		GameObject t_textGameObject = GameObject.Find(Name + "Text");
		if( null != t_textGameObject )
		{
            Invoke("TextTransitionCallback", fDuration);
		}
		else if (m_bDebugInfo)
		{
			Debug.Log ("COULD NOT FIND TEXT " + Name + "Text");
		}
    }
    protected virtual void TextTransitionCallback()
	{
        
    }
    protected virtual void OnTimeOut()
	{
		m_fTimeOutTimer = -1f;
    }

}
