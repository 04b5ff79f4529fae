/*
 * Counts mouse presses on this object and, on the tenth, plays a clip and posts EasterTime once;
 * every other mouse handler does nothing.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
	public void OnMouseDown()
	{
		m_TouchCount++;
		if(m_TouchCount >= 10 && !m_EasterOn)
		{
			m_EasterOn = true;
			JALBEVIOAudioManager.GetInstance().PlayClip("PersonalBest", 0.8f, false, false, false, false);
			NotificationCenter.DefaultCenter().PostNotification(null, "EasterTime");
		}
	}
	public void OnMouseUp()
	{
	}
	public void OnMouseMove()
	{
	}
	public void OnMouseUpAsButton()
	{
	}
	public void OnMouseEnter()
	{
	}
	public void OnMouseDrag()
	{
	}
	public void OnMouseExit()
	{
	}

	int m_TouchCount;
	bool m_EasterOn;
}
