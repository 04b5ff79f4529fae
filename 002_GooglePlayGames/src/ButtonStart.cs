/*
 * Menu button that begins a round. Awake registers for notifications, and Start finds the glow
 * particle and burst children under start_green_holder, shutting down if either is missing. A
 * press and a start_time_out notification take the same path: it is ignored while disabled, and
 * otherwise it locks the menu buttons, stops the menu intro music, plays the burst and posts
 * StartButtonPressed at once. The other menu buttons wait half a second first; this one does not.
 * stop_start_button_fx later turns off the glow's emission.
 */
using UnityEngine;

public class ButtonStart : MonoBehaviour {
	//======================================
	//==============MONO METHODS============
	//======================================
	void Awake() {
		//----observers---
		m_Notification = NotificationCenter.DefaultCenter();
		m_GameHelper = GameHelper.GetInstance();
		m_Notification.AddObserver(gameObject, "stop_start_button_fx");	//uses quick burst
		m_Notification.AddObserver(gameObject, "start_time_out");
		m_Notification.AddObserver(gameObject, "DisableStartButtons");
		m_Notification.AddObserver(gameObject, "EnableStartButtons");
	}
	void Start() {
		//particle fx here
		Transform t_transform = gameObject.transform.FindChild("start_green_holder/start_particle");
		if(null == t_transform)
		{
			m_GameHelper.Error_Shutdown("cant find start particle transform, shutting down");
		}
		else {	//set particle
			m_Particle = t_transform.gameObject;
			if(null == m_Particle)
			{
				m_GameHelper.Error_Shutdown("cant find start particle, shutting down");
			}
		}

		//grab emitter
		t_transform = gameObject.transform.FindChild("start_green_holder/start_burst");
		if(null == t_transform)
		{
			m_GameHelper.Error_Shutdown("cant find start burst transform, shutting down");
		}
		else {	//set burst
			m_Burst = t_transform.gameObject;
			if(null == m_Burst)
			{
				m_GameHelper.Error_Shutdown("cant find start burst, shutting down");
			}
		}
	}
	//======================================
	//===============ACTIONS================
	//======================================
	void start_time_out() {
		// Because this goes through OnMouseDown, a time-out is also ignored once a press has
		// disabled the button.
		OnMouseDown();
	}
	public void OnMouseDown() {
		if(m_Disabled)
		{
			return;
		}
		DisableStartButtons();
		m_Notification.PostNotification(null, "DisableStartButtons");
		JALBEVIOAudioManager.GetInstance().StopClip("MenuIntro");
		JALBEVIOAudioManager.GetInstance().PlayClip("MenuBlockClick", 0.7f, false, false, false, false);
		gameObject.animation.Play("start_burst");

		ParticleRenderer t_partical = m_Particle.GetComponent<ParticleRenderer>();
		if(null != t_partical)
		{
			t_partical.enabled = true;
		}

		m_Burst.particleEmitter.emit = true;



		// Posted immediately, so the round starts while the burst animation and particles are
		// still playing.
		NotificationCenter.DefaultCenter().PostNotification(null, "StartButtonPressed");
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
	void DisableStartButtons() {
		m_Disabled = true;
	}
	void EnableStartButtons() {
		m_Disabled = false;
	}
	//======================================
	//===============VARIABLES==============
	//======================================
	GameObject m_Particle;
	GameObject m_Burst;
	GameHelper m_GameHelper;
	NotificationCenter m_Notification;
	bool m_Disabled;
	void stop_start_button_fx() {
		// Removes itself as an observer of stop_start_button_fx, then turns off the glow
		// particle's emission rather than the burst's.
		NotificationCenter.DefaultCenter().RemoveObserver(gameObject, "stop_start_button_fx");
		m_Particle.particleEmitter.emit = false;
	}

}
