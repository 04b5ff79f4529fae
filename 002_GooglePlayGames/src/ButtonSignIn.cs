/*
 * Menu button that opens the settings screen with a burst effect. Awake registers for
 * notifications, and Start looks up the glow particle and burst emitter children, shutting the
 * application down if either path is missing. A press is ignored while disabled. Otherwise it
 * locks itself and posts DisableStartButtons, which the other menu buttons also observe, plays the
 * burst animation and effects, and after half a second posts OptionsClicked. LeftSettings plays
 * the same animation backwards and hides the glow. Presses are accepted again only after
 * EnableStartButtons.
 */
using UnityEngine;
using System.Collections;

public class ButtonSignIn : MonoBehaviour {
	//======================================
	//==============MONO METHODS============
	//======================================
	void Awake() {
		//----observers---
		m_Notification = NotificationCenter.DefaultCenter();
		m_GameHelper = GameHelper.GetInstance();
		m_Notification.AddObserver(gameObject, "stop_start_button_fx");	//uses quick burst
		m_Notification.AddObserver(gameObject, "DisableStartButtons");
		m_Notification.AddObserver(gameObject, "EnableStartButtons");
		m_Notification.AddObserver(gameObject, "LeftSettings");
	}
	void Start() {
		//particle fx here
		Transform t_transform = gameObject.transform.FindChild("signin_orange_holder/signin_particle");
		if(null == t_transform)
		{
			m_GameHelper.Error_Shutdown("cant find sign in particle transform, shutting down");
		}
		else {	//set particle
			m_Particle = t_transform.gameObject;
			if(null == m_Particle)
			{
				m_GameHelper.Error_Shutdown("cant find sign in particle, shutting down");
			}
		}

		//grab emitter
		t_transform = gameObject.transform.FindChild("signin_orange_holder/signin_burst");
		if(null == t_transform)
		{
			m_GameHelper.Error_Shutdown("cant find sign in burst transform, shutting down");
		}
		else {	//set burst
			m_Burst = t_transform.gameObject;
			if(null == m_Burst)
			{
				m_GameHelper.Error_Shutdown("cant find sign in burst, shutting down");
			}
		}
	}
	//======================================
	//===============ACTIONS================
	//======================================
	public void OnMouseDown() {
		if(m_Disabled)
		{
			return;
		}
		DisableStartButtons();
		m_Notification.PostNotification(null, "DisableStartButtons");
		JALBEVIOAudioManager.GetInstance().PlayClip("MenuBlockClick", 0.7f, false, false, false, false);
		StartCoroutine(SettingsFX());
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
	IEnumerator SettingsFX() {
		// The speed is set to forward because LeftSettings leaves this clip at speed -1; without
		// the reset, a second opening would play the clip reversed.
		string t_animation = "sign_in_burst";
		this.animation[t_animation].speed = 1f;
		gameObject.animation.Play(t_animation);
		ParticleRenderer t_partical = m_Particle.GetComponent<ParticleRenderer>();
		if(null != t_partical)
		{
			t_partical.enabled = true;
		}
		if(m_Burst)
		{
			m_Burst.particleEmitter.emit = true;
		}

		// The burst emits for this half second only; the glow renderer stays on until LeftSettings
		// turns it off.
		yield return new WaitForSeconds(.5f);
		if(m_Burst)
		{
			m_Burst.particleEmitter.emit = false;
		}
		m_Notification.PostNotification(null, "OptionsClicked");
	}
	void LeftSettings() {
		//play reverse
		string t_animation = "sign_in_burst";
		this.animation[t_animation].speed = -1;
		// With speed -1 the clip has to start at its end time; starting at 0 would leave nothing
		// to play backwards.
		this.animation[t_animation].time = this.animation[t_animation].length;
		this.animation.Play();

		ParticleRenderer t_partical = m_Particle.GetComponent<ParticleRenderer>();
		if(null != t_partical)
		{
			t_partical.enabled = false;
		}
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


}
