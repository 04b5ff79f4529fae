/*
 * Lazily created singleton that logs an error and asks the application to quit; Error_Assert does
 * this only when the given object is null.
 */
using UnityEngine;

public class GameHelper {
	private static GameHelper m_Instance = null;
	
	public static GameHelper GetInstance () {
		if (m_Instance == null)
		{
			m_Instance = new GameHelper ();
		}
		return m_Instance;
	}
	
	public void Error_Shutdown(string _error) {
		Debug.LogError(_error);
		Application.Quit();
	}
	public void Error_Assert(Object _object, string _error) {
		if(null == _object) {
			Debug.LogError(_error);
			Application.Quit();
		}
	}
}
