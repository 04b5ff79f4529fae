/*
 * Runs a clickable 3D button by switching which of its normal, lit and disabled child objects is
 * active, and by posting named events through NotificationCenter when it is pressed and released.
 * Unity's mouse callbacks drive it: a press shows the lit look or flips the toggle state, and the
 * release or exit that follows, linked by the triggered flag, settles the look and sends the
 * event. Other code can enable, disable or light the button by direct calls or by posting Disable,
 * Enable or LightUp notifications whose data is this button's GameObject. While enabled and
 * flashing, Update blinks the flash or lit object on two timers.
 */
using UnityEngine;

public class ButtonScript3D : MonoBehaviour
{
	#region public vars	//-------------------------------------------------------------
	/// <summary>
	/// Seconds the flash object stays shown and hidden; UpdateFlashing forces either one to 1 if it
	/// is zero or less.
	/// </summary>
	public float FlashOnTime = 0.5f;
	public float FlashOffTime = 0.5f;
	
	public bool StartDisabled = false;
	
	public GameObject NormalObject = null;
	public GameObject LitObject = null;
	public GameObject DisabledObject = null;

	/// <summary>
	/// Event names posted with this GameObject as data, and an empty name posts nothing. The down
	/// event goes out on press, the other two on release.
	/// </summary>
	public string OnDownObjectEventName = string.Empty;
	public string NormalObjectEventName = string.Empty;
	public string LitObjectEventName = string.Empty;
	
	
	public bool ToggleButton = false;
	
	public bool Flashing = false;
	public GameObject FlashObject = null;
	
	/// <summary>
	/// Counts down to the next blink. It starts at 0, so the first flashing frame turns the flash
	/// on at once.
	/// </summary>
	private float m_fFlashTimer = 0;
	private bool m_bFlashState = false;
	
	private bool m_bToggleState = false;
	private bool m_bIgnoreInput = false;

	/// <summary>
	/// The visible flag tracks only the disabled look, which EnableInput and DisableInput leave
	/// alone.
	/// </summary>
	private bool m_bVisiblyEnabled = true;
	private bool m_bEnabled = true;
	
	/// <summary>
	/// Set by a press that got through and cleared by the release or exit that follows, so a
	/// release that began off the button does nothing.
	/// </summary>
	private bool m_bIsTriggered = false;
	#endregion
	
	#region public accessors		//----------------------------------------------------------------------
	public bool ToggleState
	{
		get { return m_bToggleState; }
		set { m_bToggleState = value; }		
	}	
	
	public bool IgnoreInput
	{
		get { return m_bIgnoreInput; }
		set { m_bIgnoreInput = value; }		
	}		
	
	public bool IsVisiblyEnabled
	{
		get { return m_bVisiblyEnabled; }
	}	
	#endregion
	
	#region Unity callbacks
	void Awake()
	{
		// Registers for the Disable, Enable and LightUp notifications. The methods of those names
		// below that take a Notification act only when the message data is this GameObject, so one
		// post can target a single button.
		NotificationCenter.DefaultCenter().AddObserver( gameObject, "Disable" );
		NotificationCenter.DefaultCenter().AddObserver( gameObject, "Enable" );
		NotificationCenter.DefaultCenter().AddObserver( gameObject, "LightUp" );
		
		// Awake runs before OnEnable, which applies the look again from the state set here.
		if( StartDisabled == true )
		{
			Disable();
		}
		else
		{
			Enable();
		}
	}
	
	void Update()
	{
		// Flashing pauses while the button is disabled or ignoring input.
		if( Flashing == true && m_bEnabled == true && m_bIgnoreInput == false)
		{
			UpdateFlashing();
		}
	}
	
	// called when the mouse is pressed over the GUIElement or Collider.
	public void OnMouseDown()
	{
		if( !m_bIgnoreInput && m_bEnabled){ 
			if( OnDownObjectEventName != string.Empty )
				NotificationCenter.DefaultCenter().PostNotification( gameObject, OnDownObjectEventName, gameObject );
			// A plain button shows the lit look while held. A toggle only flips its state here and
			// leaves the release to show it.
			if( ToggleButton == false )
			{
				if( NormalObject )
					NormalObject.SetActive( false );
				if( LitObject )
					LitObject.SetActive( true );
			}
			else
			{
				m_bToggleState = !m_bToggleState;				
			}
			m_bIsTriggered = true;
		}
	}
	// called when the mouse is released.
	public void OnMouseUp()
	{
		// Requiring the triggered flag means a release counts only after an accepted press on this
		// button.
		if( !m_bIgnoreInput && m_bEnabled && m_bIsTriggered ){ 
			m_bIsTriggered = false;
			if( ToggleButton == true )
			{
				// In toggle mode the state was already flipped on press. On shows the lit look and
				// posts the normal event name. Off shows the normal look and posts the lit event
				// name, or the normal one when that is empty.
				if( m_bToggleState == true )
				{
					if( NormalObject )
						NormalObject.SetActive( false );
					if( LitObject )
						LitObject.SetActive( true );
					if( NormalObjectEventName != string.Empty )
						NotificationCenter.DefaultCenter().PostNotification( gameObject, NormalObjectEventName, gameObject );
				}
				else
				{
					if( NormalObject )
						NormalObject.SetActive( true );
					if( LitObject )
						LitObject.SetActive( false );
					if( LitObjectEventName != string.Empty )
						NotificationCenter.DefaultCenter().PostNotification( gameObject, LitObjectEventName, gameObject );
					else if( NormalObjectEventName != string.Empty )
						NotificationCenter.DefaultCenter().PostNotification( gameObject, NormalObjectEventName, gameObject );
				}
			}
			else
			{
				if( NormalObject )
					NormalObject.SetActive( true );
				if( LitObject )
					LitObject.SetActive( false );
				if( NormalObjectEventName != string.Empty )
					NotificationCenter.DefaultCenter().PostNotification( gameObject, NormalObjectEventName, gameObject );
			}
			
		}
		
	}
	
	// called when the cursor moves over the GUIElement or Collider.
	public void OnMouseMove()
	{
	}
	// called when the mouse leaves the GUIElement or Collider.
	public void OnMouseExit()
	{
		if( m_bEnabled && !m_bIgnoreInput && m_bIsTriggered){ 
			m_bIsTriggered = false;
			// Leaving while held cancels the press. A plain button drops the lit look, a toggle
			// flips its state back, and no event is posted.
			if( ToggleButton == false )
			{
				if( NormalObject )
					NormalObject.SetActive( true );
				if( LitObject )
					LitObject.SetActive( false );
			}
			else
			{
				m_bToggleState = !m_bToggleState;				
			}
		}
	}
	public void OnMouseUpAsButton()
	{
	}
	// called once when the mouse starts to hover over the GUIElement or Collider.
	public void OnMouseEnter()
	{
	}
	// called every frame while the mouse is down over the GUIElement or Collider.
	public void OnMouseDrag()
	{		 
	}	
	void Disable( Notification _message )
	{
		GameObject obj = _message.data as GameObject;
		
		if( obj == gameObject )
		{
			if( LitObject )
				LitObject.SetActive( false );
			if( NormalObject )
				NormalObject.SetActive( false );
			if( DisabledObject )
				DisabledObject.SetActive( true );
			if( FlashObject )
				FlashObject.SetActive( false );
			
			m_bEnabled = false;
			m_bVisiblyEnabled = false;
			m_bIgnoreInput = true;
		}
	}
	
	void Enable( Notification _message )
	{
		GameObject obj = _message.data as GameObject;
		
		if( obj == gameObject )
		{
			if( LitObject )
				LitObject.SetActive( false );
			if( NormalObject )
				NormalObject.SetActive( true );
			if( DisabledObject )
				DisabledObject.SetActive( false );
			
			m_bToggleState = false;
			
			m_bEnabled = true;
			m_bVisiblyEnabled = true;
			m_bIgnoreInput = false;
		}
	}
	
	void LightUp( Notification _message )
	{
		GameObject obj = _message.data as GameObject;
		
		if( obj == gameObject )
		{
			if( LitObject )
				LitObject.SetActive( true );
			if( NormalObject )
				NormalObject.SetActive( false );
			if( DisabledObject )
				DisabledObject.SetActive( false );
			
			m_bToggleState = true;
			
			m_bEnabled = true;
			m_bVisiblyEnabled = true;
			m_bIgnoreInput = false;
		}
	}
		
	public void Disable()
	{
		// Visuals change only while the GameObject is active, but the flags are set regardless,
		// and OnEnable redraws from them once the object is active again.
		if( gameObject.active )
		{
			if( LitObject )
				LitObject.SetActive( false );
			if( NormalObject )
				NormalObject.SetActive( false );
			if( DisabledObject )
				DisabledObject.SetActive( true );
			if( FlashObject )
				FlashObject.SetActive( false );

		}
		m_bEnabled = false;
		m_bVisiblyEnabled = false;
		m_bIgnoreInput = true;
	}
	
	public void Enable()
	{
		if( gameObject.active )
		{
			if( LitObject )
				LitObject.SetActive( false );
			if( NormalObject )
				NormalObject.SetActive( true );
			if( DisabledObject )
				DisabledObject.SetActive( false );		
		}
		// Enabling always clears the toggle state, including the call made from OnEnable.
		m_bToggleState = false;
		m_bVisiblyEnabled = true;
		m_bEnabled = true;
		m_bIgnoreInput = false;
	}
	
	public void OnEnable()
	{
		
		// Reapplies the look that matches m_bEnabled whenever the component becomes active, which
		// covers changes made while visuals could not update. An enabled toggle loses its on state
		// here, and a button whose input alone was disabled now shows the disabled look.
		if( m_bEnabled == true )
			Enable();
		else
			Disable();
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Unlike Enable, this changes no visuals and leaves the visible-enabled flag and the toggle
	/// state alone, so a toggle keeps the state its look shows.
	/// </summary>
	public void EnableInput()
	{
		m_bEnabled = true; 
		m_bIgnoreInput = false;
	}
	
	public void DisableInput()
	{
		m_bEnabled = false;
		m_bIgnoreInput = true;
	}	
	
	/// <summary>
	/// Unlike the notification handler of the same name, this needs no message and makes no target
	/// check.
	/// </summary>
	public void LightUp()
	{
		if( LitObject )
			LitObject.SetActive( true );
		if( NormalObject )
			NormalObject.SetActive( false );
		if( DisabledObject )
			DisabledObject.SetActive( false );
		
		m_bToggleState = true;
		m_bVisiblyEnabled = true;
		m_bEnabled = true;
		m_bIgnoreInput = false;
	}
	
	public void SetText( string _text )
	{
		// Passing true includes inactive children, so text on the hidden lit or disabled object is
		// updated as well.
		TextMesh[] textMeshes = GetComponentsInChildren<TextMesh>( true );

		for( int i = 0; i < textMeshes.Length; i++ )
		{
			textMeshes[i].text = _text;
		}
	}
	
	public void ToggleButtonState()
	{
		// Does nothing on a non-toggle button.
		if( ToggleButton == true )
		{
			m_bToggleState = !m_bToggleState;
			
			if( m_bToggleState == true )
			{
				if( NormalObject )
					NormalObject.SetActive( false );
				if( LitObject )
					LitObject.SetActive( true );
			}
			else
			{
				if( NormalObject )
					NormalObject.SetActive( true );
				if( LitObject )
					LitObject.SetActive( false );
			}
		}	
	}
	
	/// <summary>
	/// Sets the state and look even when ToggleButton is false.
	/// </summary>
	public void ToggleButtonState( bool _state )
	{
		m_bToggleState = _state;
		
		if( m_bToggleState == true )
		{
			if( NormalObject )
				NormalObject.SetActive( false );
			if( LitObject )
				LitObject.SetActive( true );
		}
		else
		{
			if( NormalObject )
				NormalObject.SetActive( true );
			if( LitObject )
				LitObject.SetActive( false );
		}
	}
		
	#endregion
	
	private void UpdateFlashing()
	{
		// The period is added to the timer rather than assigned, so time overshot this frame
		// carries over: a timer at -0.1 with FlashOnTime 0.5 becomes 0.4.
		m_fFlashTimer -= Time.deltaTime;
		
		if( m_fFlashTimer <= 0 )
		{
			// Uses the flash object when one is set, otherwise the lit object. Turning the flash
			// off also shows the normal object, while turning it on leaves the normal object as it
			// is.
			if( m_bFlashState == true )
			{
				if( FlashObject )
					FlashObject.SetActive( false );
				else if( LitObject )
					LitObject.SetActive( false );
				if( NormalObject )
					NormalObject.SetActive( true );
				
				// A period of zero or less would leave the timer at or below zero and blink every
				// frame, so it is forced to 1 second.
				if( FlashOffTime <= 0 )
				{
					if( Debug.isDebugBuild )
						Debug.LogWarning( "Invalid FlashOffTime assigned to button. [" + name + "]  Must be greater than zero! Forcing timer to be 1 second" );
					
					FlashOffTime = 1;
				}				
				
				m_fFlashTimer += FlashOffTime;
			}
			else
			{
				if( FlashObject )
					FlashObject.SetActive( true );
				else if( LitObject )
					LitObject.SetActive( true );
				
				if( FlashOnTime <= 0 )
				{
					if( Debug.isDebugBuild )
						Debug.LogWarning( "Invalid FlashOnTime assigned to button. [" + name + "]  Must be greater than zero! Forcing timer to be 1 second" );
					
					FlashOnTime = 1;
				}				
				
				m_fFlashTimer += FlashOnTime;
			}
			
			m_bFlashState = !m_bFlashState;
		}
	}

	
}
