/*
 * Draws a list of console lines with OnGUI while shown, the newest at the bottom of the screen and
 * older lines above it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsoleWindowObject : MonoBehaviour
{
	bool m_bShowUI;
	static List<string> TextStrings = new List<string>();
	static float YSpacing = 25f;
	/// <summary>
	/// The number of lines that fit at 25 pixels each, less one: an 800-pixel screen gives 31.
	/// </summary>
	int numOfLines = (int)(Screen.height/YSpacing)-1;
	
	#region Unity callbacks
	void OnGUI()
	{
		if( m_bShowUI == false )
			return;
		
		GUI.Label( new Rect ( 0, 0, 100, 100 ), "Console Window" );
		for( int i = 0; i < numOfLines; i++ )
		{
			int textPosition = Screen.height - (int)((i+1)*YSpacing);
			if( i <= TextStrings.Count - 1 )
				GUI.Label( new Rect( 0, textPosition, Screen.width, textPosition ), TextStrings[i] );
		}
	}
	
	void Awake()
	{
		for( int i=0; i < numOfLines; i++ )
		{
			TextStrings.Add( "..." );
		}		
	}
	#endregion
	
	#region public methods
	public void SetVisibility( bool bVisibility )
	{
		m_bShowUI = bVisibility;
	}
	
	public void print( string outputString )
	{
		TextStrings.Insert( 0, outputString );
		
		if( TextStrings.Count > numOfLines )
			TextStrings.RemoveAt(TextStrings.Count - 1);
	}
	#endregion
}
