/*
 * Base for board states run by a StateMachineScript on the same GameObject. Awake caches that
 * machine and the GameHelper singleton for subclasses, and Update counts down an optional timeout
 * that calls OnTimeOut once when it expires.
 */
using UnityEngine;
using StateSystem;

public class BoardStateBase : StateBaseScript
{
    private GameObject m_StateObject;
	protected GameHelper m_GameHelper;
	protected StateMachineScript m_StateMachine;

    public float TimeOut = 15.0f;
    
    /// <summary>
    /// -1 means the timer is off; any value of 0 or more is the number of seconds left. TimeOut is
    /// not read in this class, so only this field drives the countdown.
    /// </summary>
    protected float m_fTimeOutTimer = -1.0f;

    public GameObject StateObject
    {
        get
        {
            return m_StateObject;
        }
    }

    public StateMachineScript StateMachine
    {
        get
        {
            return this.m_StateMachine;
        }
    }

    public override void Awake()
	{
		base.Awake ();

		this.m_StateMachine = this.GetComponent< StateMachineScript >( );

		this.m_GameHelper = GameHelper.GetInstance( );
	}

	public override void Start()
	{
		base.Start( );
	}

	public override void Update()
	{
        if(m_fTimeOutTimer >= 0.0f)
        {
            m_fTimeOutTimer -= Time.deltaTime;
            // Example: at 0.01 with a frame of 0.02 s the timer drops to -0.01, so OnTimeOut runs
            // and the timer stops counting.
            if( m_fTimeOutTimer < 0.0f)
            {
                OnTimeOut();
            }
        }
	}

	public override void OnEnable()
	{

	}

	public override void OnDisable()
	{

	}

    public void DoCameraTransition( bool bTransition )
    {
    }

    protected virtual void CameraMoveCallback()
    {
    }

    protected virtual void DoTextTransition( float fAlpha, float fDuration )
    {
    }

    protected virtual void TextTransitionCallback()
    {
    }

    protected virtual void OnTimeOut()
    {
        m_fTimeOutTimer = -1.0f;

    }

}
