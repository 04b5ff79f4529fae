/*
 * Shows text on an in-game console through static calls, backed by one persistent GameObject that
 * carries ConsoleWindowObject. GetInstance makes that object lazily, and only in debug builds or
 * the editor. Elsewhere the window stays null and calls change only the shared visibility flag.
 */
using UnityEngine;

public class ConsoleWindow
{
	private static GameObject m_ConsoleWindow;
	private static ConsoleWindow m_Instance = null;
	private static bool m_bVisible = false;
	
	#region Accessors
	/// <summary>
	/// An instance property over the static flag, so every instance shares the same value.
	/// </summary>
	public bool Visible
	{
		get{ return m_bVisible; }
		set{ m_bVisible = value; }
	}
	#endregion
	
	#region Instance
	private static ConsoleWindow GetInstance()
	{
		if( m_Instance == null )
		{
			m_Instance = new ConsoleWindow();
			
			if( Debug.isDebugBuild == true || Application.isEditor == true )
			{
				Initialize();
			}
		}
		return m_Instance;
	}
	#endregion
	#region Methods
	public static void SwitchVisibility()
	{
		GetInstance();

		m_bVisible = !m_bVisible;
		
		if( (m_ConsoleWindow ) != null)
		{
			m_ConsoleWindow.GetComponent<ConsoleWindowObject>().SetVisibility( m_bVisible );
		}
	}
	
	public static void CheckOrientation()
	{
		GetInstance();
		// On iPhone, turning to landscape right shows the console and turning to landscape left
		// hides it. Other orientations leave it as it is.
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			if( m_bVisible == false && Input.deviceOrientation == DeviceOrientation.LandscapeRight )
			{
				m_bVisible = true;
				
				if( (m_ConsoleWindow ) != null)
				{
					m_ConsoleWindow.GetComponent<ConsoleWindowObject>().SetVisibility( m_bVisible );
				}
			}
			else if( m_bVisible == true && Input.deviceOrientation == DeviceOrientation.LandscapeLeft )
			{
				m_bVisible = false;
				
				if( (m_ConsoleWindow ) != null)
				{
					m_ConsoleWindow.GetComponent<ConsoleWindowObject>().SetVisibility( m_bVisible );
				}
			}
		}
	}
		
	private static void Initialize()
	{
		if( m_ConsoleWindow == null )
		{
			m_ConsoleWindow = new GameObject( "ConsoleWindow" );
			// kept across scene loads, as the static instance that made it is
			Object.DontDestroyOnLoad( m_ConsoleWindow );
			m_ConsoleWindow.transform.position = new Vector3( 0.0f, 0.0f, 0.0f );
			
			m_ConsoleWindow.AddComponent<ConsoleWindowObject>();
		}
	}
	
	/// <summary>
	/// Doesn't call GetInstance, so text is dropped until SwitchVisibility or CheckOrientation has
	/// created the window.
	/// </summary>
	public static void print( string outputString, bool bOutputToLog = false )
	{
		if( (m_ConsoleWindow ) != null)
		{
			m_ConsoleWindow.GetComponent<ConsoleWindowObject>().print( outputString );
		}
		
		if( Debug.isDebugBuild == true && bOutputToLog == true)
		{
			Debug.Log( outputString );
		}
	}
	#endregion
}
