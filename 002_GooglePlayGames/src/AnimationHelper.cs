/*
 * Drives the ground dirt particle effects and answers animation events. Awake registers for the
 * StartGroundFX and StopGroundFX notifications, whose names match methods below, and caches every
 * object tagged DirtBurst and DirtSmoke. Starting turns emission on for both sets at once.
 * Stopping waits GetGroundFXDelay seconds in a coroutine and then turns both sets off. The
 * animation event methods hand work to the power-up, score and audio singletons.
 */
using UnityEngine;
using System.Collections;

public class AnimationHelper : MonoBehaviour {
	void Awake() {
		NotificationCenter.DefaultCenter().AddObserver(gameObject, "StartGroundFX");
		NotificationCenter.DefaultCenter().AddObserver(gameObject, "StopGroundFX");
		//particles
		m_DirtBursts = GameObject.FindGameObjectsWithTag("DirtBurst");
		//assert
		if(m_DirtBursts.Length < 1)
		{
			// Error_Shutdown does not return from Awake, so with no tagged objects the arrays stay
			// empty and the start and stop loops run zero times.
			GameHelper.GetInstance().Error_Shutdown("Cant find dirt bursts");
		}
		m_DirtSmoke = GameObject.FindGameObjectsWithTag("DirtSmoke");
		//assert
		if(m_DirtSmoke.Length < 1)
		{
			GameHelper.GetInstance().Error_Shutdown("Cant find dirt smoke");
		}
	}
	
	
	void StartGroundFX() {
		StartGroundRocks();
		StartGroundSmoke();
	}
	public void StopGroundFX() {
		// A later StartGroundFX does not cancel this stop, so effects started during the delay are
		// still switched off when the wait ends.
		StartCoroutine(StopGroundFXDelay());
	}
	public void StartGroundSmoke() {
		for(int x=0; x < m_DirtSmoke.Length; x++) {
			m_DirtSmoke[x].particleEmitter.emit = true;
		}
	}
	public void StopGroundSmoke() {
		for(int x=0; x < m_DirtSmoke.Length; x++) {
			m_DirtSmoke[x].particleEmitter.emit = false;
		}
	}
	
	public void StartGroundRocks() {
		for(int x=0; x < m_DirtBursts.Length; x++) {
			m_DirtBursts[x].particleEmitter.emit = true;
		}
	}
	public void StopGroundRocks() {
		for(int x=0; x < m_DirtBursts.Length; x++) {
			m_DirtBursts[x].particleEmitter.emit = false;
		}
	}
	
	IEnumerator StopGroundFXDelay()
	{
		yield return new WaitForSeconds(GameVariables.GetInstance().GetGroundFXDelay());
		StopGroundSmoke();
		StopGroundRocks();
	}
	
	
	//animation events
	void GotCrossBomb() {
		ManagerPowerUp.GetInstance().EarnedCrossBomb();
	}
	void GotShuffle() {
		ManagerPowerUp.GetInstance().EarnShuffle();
	}
	void GiveGhostPoints() {
		ManagerScore.GetInstance().UpdateScore(GameVariables.GetInstance().GetMonsterClearValue());
	}
	void PlayGhostSound() {
		JALBEVIOAudioManager.GetInstance().PlayClip("GhostFX", 0.3f, true, false, false, false);
	}
	void EarnCrossBomb() {
		JALBEVIOAudioManager.GetInstance().PlayClip("EarnCrossBomb", 0.7f, false, false, false, false);
	}
	void EarnShuffle() {
		// Plays the same EarnCrossBomb clip as EarnCrossBomb above.
		JALBEVIOAudioManager.GetInstance().PlayClip("EarnCrossBomb", 0.7f, false, false, false, false);
	}
	void GiveCrossshuffleAward() {
		ManagerScore.GetInstance().UpdateScore(1500);
	}

	GameObject[] m_DirtBursts;
	GameObject[] m_DirtSmoke;
}
