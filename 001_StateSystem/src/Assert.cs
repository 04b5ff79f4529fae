/*
 * Provides static checks that, in debug builds, turn a false condition or a missing GameObject,
 * child or component into a fatal error. Each public method first calls GetInstance, which creates
 * the shared instance and, in debug builds or the editor, registers CustomLogging as the log
 * callback. On failure a check prefixes "Assert Failed!" to the message, passes it to
 * DisplayDebugGui to show the DebugGui prefab outside the editor, and then passes it to AssertQuit
 * to log it, capture a screenshot and quit. In release builds the checks return early, and the
 * finders return whatever they found, possibly null. CustomLogging stores the last log text and
 * stack trace in public static fields and sends each log it receives down the same
 * display-and-quit path.
 */
using UnityEngine;
using System;
using System.IO;

/***************************************************************************
	Assert

	Custom assert functions to put in place of  the default Assert.
	In these asserts, functionality will still occur.

	This class is a simple static class.
***************************************************************************/

public class Assert
{
	/// <summary>
	/// Created lazily by GetInstance; every other member is static, so this instance carries no
	/// state of its own.
	/// </summary>
	private static Assert m_Instance;
	
	public Assert() { }
	
	/// <summary>
	/// Root folder that FindRevisionNumber combines with the GameID read from CrossPlatformUtils to
	/// locate the build's data folder.
	/// </summary>
	private static string m_sVersionFilePath	= "C:\\Users\\player\\arcadehub\\games\\";
	/// <summary>
	/// File name searched for inside that data folder; its whole text becomes the revision string.
	/// </summary>
	private static string m_sVersionFileName	= "version.txt";
	
	/// <summary>
	/// Last log message received by CustomLogging; empty until a log arrives.
	/// </summary>
	public static string output = string.Empty;
	/// <summary>
	/// Stack trace that came with that same log message.
	/// </summary>
	public static string stack = string.Empty;
	
	/// <summary>
	/// Returns the shared instance, creating it on first use. The log callback is registered again
	/// on every call in debug builds or the editor, not only the first time.
	/// </summary>
	private static Assert GetInstance()
	{
		if( m_Instance == null) 
		{
            m_Instance = new Assert();
		}
		
		
		if (UnityEngine.Debug.isDebugBuild || UnityEngine.Application.isEditor)
		{	
			UnityEngine.Application.RegisterLogCallback(CustomLogging);
		}
		
		return m_Instance;
	}
	
	#region Asserts
	
	// NOTE:: Make sure Player Settings -> Other Settings -> Logging is set to  Event-Based Logging
	
	//---------------------------------------------
	// !assert
	// Unity basic assert functionality.
	//---------------------------------------------
	public static void ASSERT(bool _bCondition, string _sError = "")
	{
		GetInstance();

		// Release builds skip the check entirely, so a false condition there neither shows the GUI
		// nor quits.
		if (UnityEngine.Debug.isDebugBuild == false)
		{
			return;
		}

		if(_bCondition == false)
		{
			// Example: ASSERT(false, "no player") builds "Assert Failed! no player", which is then
			// shown, logged and followed by a quit.
			_sError = "Assert Failed! " + _sError;
		
			// Display GUI that says assert occurred.
			DisplayDebugGui(_sError);
			
			// Cast same error as a UnityEngine.Debug.Log Error.
			AssertQuit(_sError);
		}
	}
		
	//---------------------------------------------
	// Assert
	// Asserts the instance of a component.
	//---------------------------------------------	
	public static void ASSERT(UnityEngine.Component _component, string _sError = "")
	{
		GetInstance();

		if (UnityEngine.Debug.isDebugBuild == false)
		{
			return;
		}

		// Compared with Unity's overloaded null test, so a destroyed component fails this check as
		// well as a true null.
		if(null == _component)
		{
			_sError  = "Assert Failed! " + _sError + " Also, this Component is null.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
		}
	}

	//---------------------------------------------
	// Assert
	// Assert the instance of a GameObject.
	//---------------------------------------------		
	public static void ASSERT(UnityEngine.GameObject _obj, string _sError = "")
	{
		GetInstance();
		
		if (UnityEngine.Debug.isDebugBuild == false)
		{
			return;
		}
		
		// Same overloaded null test, so a destroyed GameObject also fails here.
		if (null == _obj)
		{
			_sError  = "Assert Failed! " + _sError + " Also, this GameObject is null.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
		}
	}
	
	//---------------------------------------------
	// Assert
	// Find and assert the instance of a GameObject.
	//---------------------------------------------		
	public static void ASSERT(string _sGameObject, string _sError = "")
	{
		GetInstance();
		
		if (UnityEngine.Debug.isDebugBuild == false)
		{
			return;
		}
		
		// GameObject.Find only returns active objects, so an inactive object with this name also
		// fails the check.
		if(null == UnityEngine.GameObject.Find(_sGameObject))
		{
			_sError  = "Assert Failed! " + _sError + " Also, GameObject: " + _sGameObject + " is null/couldn't be found.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
		}
	}
	

	//---------------------------------------------
	// Find with Assert
	// Find with assert of GameObject.
	//---------------------------------------------	
	public static UnityEngine.GameObject FindGameObject(string _sGameObject, string _sError = "")
	{
		GetInstance();
		
		// The lookup runs before the build check, so release builds still receive the found
		// object; only the failure reporting is limited to debug builds.
		UnityEngine.GameObject obj = UnityEngine.GameObject.Find(_sGameObject);
		if(null != obj)
		{
			return obj;
		}

		if (UnityEngine.Debug.isDebugBuild == false)
		{
			return null;
		}
		
		_sError  = "Assert Failed! " + _sError + " Also, GameObject: " + _sGameObject + " is null/couldn't be found.";
		DisplayDebugGui(_sError);
		AssertQuit(_sError);
		
		// Execution continues after AssertQuit returns, so callers still get null and must handle
		// it.
		return null;
	}
	
	//---------------------------------------------
	// Find Child with Assert
	// Find Child of GameObject with assert.
	//---------------------------------------------	
	public static UnityEngine.GameObject FindChild(string _sGameObject, string _sChild, string _sError = "")
	{
		GetInstance();
		
		UnityEngine.GameObject parentObj = UnityEngine.GameObject.Find(_sGameObject);
		UnityEngine.GameObject childObj = null;
		
		if(null == parentObj)
		{
			if (UnityEngine.Debug.isDebugBuild == false)
			{
				return null;
			}
			
			_sError  = "Assert Failed! " + _sError + " Also, GameObject: " + _sGameObject + " is null/couldn't be found.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
			return null;
		}
		
		// Transform.FindChild matches a direct child by name, or a slash-separated path below the
		// parent.
		UnityEngine.Transform childTransform = parentObj.transform.FindChild(_sChild);
		childObj = (null != childTransform) ? childTransform.gameObject : null;
		
		// In release builds the child, or null if it is absent, is returned without any report.
		if (UnityEngine.Debug.isDebugBuild == false)
		{
			return childObj;
		}
		
		if(null == childObj)
		{
			_sError  = "Assert Failed! " + _sError + " Also, child GameObject: " + _sChild + " is null/couldn't be found.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
		}
		
		return childObj;
	}
	
	//---------------------------------------------
	// Find Component with Assert
	// Find with assert of Component.
	//---------------------------------------------	
	public static UnityEngine.Component FindComponent(string _sGameObject, string _sComponent, string _sError = "")
	{
		GetInstance();
		
		UnityEngine.GameObject obj = UnityEngine.GameObject.Find(_sGameObject);
		UnityEngine.Component  comp = null;
		
		if(null == obj)
		{
			if (UnityEngine.Debug.isDebugBuild == false)
			{
				return null;
			}
			
			_sError  = "Assert Failed! " + _sError + " Also, GameObject: " + _sGameObject + " is null/couldn't be found.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
			return null;
		}
		
		// The component is looked up by its type name; a name that matches no attached component
		// yields null.
		comp = obj.GetComponent(_sComponent);
		
		if (UnityEngine.Debug.isDebugBuild == false)
		{
			return comp;
		}
		
		if(null == comp)
		{
			_sError  = "Assert Failed! " + _sError + " Also, Component of type: " + _sComponent + " is null/couldn't be found.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
		}
		
		return comp;
	}
	
	//---------------------------------------------
	// Find Child Component with Assert
	// Find Child with assert of Component within.
	//---------------------------------------------
	public static UnityEngine.Component FindChildComponent(string _sGameObject, string _sChild, string _sChildComponent, string _sError = "")
	{
		GetInstance();
		
		UnityEngine.GameObject parentObj	= UnityEngine.GameObject.Find(_sGameObject);
		UnityEngine.GameObject childObj		= null;
		
		if(null == parentObj)
		{
			if (UnityEngine.Debug.isDebugBuild == false)
			{
				return null;
			}
			
			_sError  = "Assert Failed! " + _sError + " Also, GameObject: " + _sGameObject + " is null/couldn't be found.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
			return null;
		}
		
		UnityEngine.Transform childTransform = parentObj.transform.FindChild(_sChild);
		childObj = (null != childTransform) ? childTransform.gameObject : null;
		
		// Each failing step checks the build type on its own and returns null, so release builds
		// get null from whichever lookup failed first.
		if(null == childObj)
		{
			if (UnityEngine.Debug.isDebugBuild == false)
			{
				return null;
			}
			
			_sError  = "Assert Failed! " + _sError + " Also, child GameObject: " + _sChild + " is null/couldn't be found.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
			return null;
		}
		
		UnityEngine.Component comp = childObj.GetComponent(_sChildComponent);
		
		if(null == comp)
		{
			if (UnityEngine.Debug.isDebugBuild == false)
			{
				return null;
			}
			
			_sError  = "Assert Failed! " + _sError + " Also, child's Component: " + _sChildComponent + " is null/couldn't be found.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
			return null;
		}
		
		return comp;
	}
	
	
	//---------------------------------------------
	// Get Component with assert
	// GetComponent with Assert.
	//---------------------------------------------	
	public static UnityEngine.Component GetComponent(UnityEngine.GameObject _Obj, string _sComponent, string _sError)
	{
		GetInstance();
		
		// A null object and a missing component both end in null; only debug builds report them.
		if(null == _Obj)
		{
			if (UnityEngine.Debug.isDebugBuild == false)
			{
				return null;
			}
			
			_sError  = "Assert Failed! " + _sError + " Also, GameObject is null/couldn't be found.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
			return null;
		}
		
		UnityEngine.Component comp = _Obj.GetComponent(_sComponent);
		
		if(null == comp)
		{
			if (UnityEngine.Debug.isDebugBuild == false)
			{
				return null;
			}
			
			_sError  = "Assert Failed! " + _sError + " Also, GameObject: " + _sComponent + " is null/couldn't be found.";
			DisplayDebugGui(_sError);
			AssertQuit(_sError);
			return null;
		}
		
		return comp;
	}
	
	#endregion
	
	//---------------------------------------
	// Debug Gui
	// Display GUI pertaining to the Assert
	// Enter a string for error to be displayed.
	//---------------------------------------
	private static void DisplayDebugGui(string _sError)
	{
		GetInstance();
		
		// No GUI is built in the editor, so the log entry written by AssertQuit is the only report
		// there.
		if (UnityEngine.Application.isEditor)
		{
			return;
		}
		
		// An existing DebugGui is left untouched, so only the first error's message and revision
		// number are written into it.
		UnityEngine.GameObject obj	= UnityEngine.GameObject.Find("DebugGui");
		
		// Wasn't found, instantiate
		if(null == obj)
		{
			obj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/DebugGui"));

			if (null == obj)
            {
				return;
			}
			
			// Renamed so later Find("DebugGui") calls locate this clone instead of creating
			// another.
			obj.name = "DebugGui";

			// Static white background / Assert message
			obj.transform.FindChild("AssertMessage").GetComponent<UnityEngine.GUIText>().text += _sError;
			
			// Appends the text from FindRevisionNumber, or its fallback text, to the label's
			// existing text.
			obj.transform.FindChild("RevisionNumber").GetComponent<UnityEngine.GUIText>().text += FindRevisionNumber();

		}
	}
	
	//---------------------------------------------
	// Assert Quit
	// Display GUI pertaining to the Assert
	// Display appropriate error message before quitting.
	//---------------------------------------------
	private static void AssertQuit(string _sError)
	{
		GetInstance();
		
		// Logged as an error before the screenshot and quit, so the message is in the log before
		// the application closes.
		UnityEngine.Debug.LogError(_sError);
		
		// Take a screenshot.
		UnityEngine.Application.CaptureScreenshot("Error.png");
	
		// Application.Quit has no effect in the editor, so there the error is only logged and a
		// screenshot taken.
		UnityEngine.Application.Quit();
	}

	//---------------------------------------------
	// Find Revision Number
	// Finds the SVN revision number of the build.
	//---------------------------------------------
	private static string FindRevisionNumber()
	{
		GetInstance();
		// Fallback returned when the object, the folder or the version file is missing.
		string version = "Could not be found";
		
		UnityEngine.GameObject obj			= UnityEngine.GameObject.Find("CrossPlatformUtils");
		
		if(!obj)
		{
			UnityEngine.Debug.LogError("No CrossPlatformUtils GameObject found!");
			return version;
		}

		// Example: with GameID "Pong", the path becomes the root folder followed by
		// "Pong/Pong_Data/".
		string path	= m_sVersionFilePath + obj.GetComponent<CrossPlatformUtils>().GameID + "/" + 
						obj.GetComponent<CrossPlatformUtils>().GameID + "_Data/";
		
		if(false == Directory.Exists(path))
		{
			return version;
		}
		
		DirectoryInfo di = new DirectoryInfo(path);
		FileInfo[] rgFiles = di.GetFiles();
		
		
		// Files are matched by exact, case-sensitive name before reading, so a version file with
		// different casing is not read.
		foreach(FileInfo file in rgFiles)
		{
			if(m_sVersionFileName == file.Name)
			{
				// The file's entire content, including any trailing newline, becomes the revision
				// text.
				version = File.ReadAllText(path + m_sVersionFileName);
				return version;
			}
		}

		return version;
	}
	
	//-------------------------------------
	// Custom Logging
	// Override Debug.Log behavior, allowing 
	// us to assert at any Debug.Logs.
	//-------------------------------------
	public static void CustomLogging(string logString, string stackTrace, LogType type)
	{
		// Once registered, this receives log messages of every type, since the type is never
		// checked; each one is stored, then displayed, and then ends the application.
		GetInstance();
		output = logString;
		stack = stackTrace;
		
		DisplayDebugGui(logString);
		AssertQuit(logString);
	}
}
