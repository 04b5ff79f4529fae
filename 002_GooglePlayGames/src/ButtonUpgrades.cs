/*
 * Menu button whose press, after a burst effect, starts a round in madness mode. Awake registers
 * for notifications, and Start finds the glow particle and burst children under
 * upgrade_blue_holder, shutting down if either is missing. A press is ignored while disabled.
 * Otherwise it locks itself and posts DisableStartButtons for the other menu buttons, then plays
 * the burst animation and effects. After half a second it turns madness mode on and posts
 * StartButtonPressed. LeftStore plays the animation backwards and hides the glow.
 */
using UnityEngine;
using System.Collections;

public class ButtonUpgrades : MonoBehaviour {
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
		m_Notification.AddObserver(gameObject, "LeftStore");
	}
	void Start() {
		//particle fx here
		Transform t_transform = gameObject.transform.FindChild("upgrade_blue_holder/upgrade_particle");
		if(null == t_transform)
		{
			m_GameHelper.Error_Shutdown("cant find upgrades particle transform, shutting down");
		}
		else {	//set particle
			m_Particle = t_transform.gameObject;
			if(null == m_Particle)
			{
				m_GameHelper.Error_Shutdown("cant find upgrades particle, shutting down");
			}
		}

		//grab emitter
		t_transform = gameObject.transform.FindChild("upgrade_blue_holder/upgrade_burst");
		if(null == t_transform)
		{
			m_GameHelper.Error_Shutdown("cant find upgrades burst transform, shutting down");
		}
		else {	//set burst
			m_Burst = t_transform.gameObject;
			if(null == m_Burst)
			{
				m_GameHelper.Error_Shutdown("cant find upgrades burst, shutting down");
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
		StartCoroutine(StoreClicked());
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
	IEnumerator StoreClicked() {
		string t_animation = "upgrades_burst";
		// The speed is set to forward because LeftStore leaves the clip at speed -1; without the
		// reset, a second press would play it reversed.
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

		yield return new WaitForSeconds(.5f);
		if(m_Burst)
		{
			m_Burst.particleEmitter.emit = false;
		}
		// Madness mode is set before StartButtonPressed is posted, so it is already in place when
		// that notification is handled; ButtonStart posts the same notification without setting
		// it.
		ManagerRound.GetInstance().SetMadnessMode(true);
		NotificationCenter.DefaultCenter().PostNotification(null, "StartButtonPressed");
	}
	void LeftStore() {
		//play reverse
		string t_animation = "upgrades_burst";
		this.animation[t_animation].speed = -1;
		// Starting at the clip's length lets the negative speed play it from its end back to the
		// beginning.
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
