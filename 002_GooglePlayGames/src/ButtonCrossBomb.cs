/*
 * Keeps a count of cross bombs, capped at 9 and shown in child text meshes, and reacts to
 * notifications whose names match its methods. Clicking the button posts CrossBombSelected and
 * shows the help text. Unselecting or disabling input posts CrossBombFinished and hides it.
 * CrossBombDone spends one bomb, destroys the parent object once none remain, and posts the
 * finished, LastLevelCrossBomb and StartTimer notifications. ShowBonus spends every remaining
 * bomb, one every half second, before destroying the parent.
 */
using UnityEngine;
using System.Collections;

public class ButtonCrossBomb : MonoBehaviour {
	
	int m_NumBombsLeft;
	ButtonScript3D m_Button;
	NotificationCenter m_Notification;
	
	GameObject m_CrossBombText;
	
	void Awake ()
	{
		// The help text is created once per button and stays hidden until a bomb is selected.
		m_CrossBombText = Instantiate(Resources.Load("Prefab/CrossBombText")) as GameObject;
		GameHelper.GetInstance().Error_Assert(m_CrossBombText,"cant find cross bomb text object");
		m_CrossBombText.SetActiveRecursively(false);
		m_Notification = NotificationCenter.DefaultCenter();
		m_Notification.AddObserver(gameObject, "CrossBombClicked");
		m_Notification.AddObserver(gameObject, "EnableInput");
		m_Notification.AddObserver(gameObject, "DissableInput");
		m_Notification.AddObserver(gameObject, "CrossUnselected");
		m_Notification.AddObserver(gameObject, "CrossBombDone");
		m_Notification.AddObserver(gameObject, "ShowBonus");
	}
	
	// Use this for initialization
	void Start () {
		
		m_Button = GetComponent<ButtonScript3D>();
		// Input stays off until an EnableInput notification arrives.
		m_Button.DisableInput();
	}
	
	void CrossBombClicked()
	{
		m_Notification.PostNotification(null, "CrossBombSelected");
		JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f, false, false, false,false);
		m_CrossBombText.SetActiveRecursively(true);
	}
	
	void CrossUnselected()
	{
		m_Notification.PostNotification(null, "CrossBombFinished");
		JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f, false, false, false,false);
		m_CrossBombText.SetActiveRecursively(false);
	}
	
	void DissableInput()
	{
		m_Button.Enable();
		if(m_Button) m_Button.DisableInput();
		
		m_Notification.PostNotification(null, "CrossBombFinished");
		m_CrossBombText.SetActiveRecursively(false);
	}
	
	void DisableCrossHelp()
	{
		m_Button.Enable();
		if(m_Button) m_Button.DisableInput();
	}
	
	void EnableInput()
	{
		if(m_Button) m_Button.EnableInput();
	}
	
	public void SetNumCrossBomb()
	{
		m_NumBombsLeft++;
		// The count saturates: a tenth increment from 9 leaves it at 9.
		if(m_NumBombsLeft > 9) m_NumBombsLeft = 9;
		SetText();
	}
	
	void CrossBombDone()
	{
		if(m_Button) m_Button.ToggleButtonState();
		
		m_Button.Enable();
		m_NumBombsLeft--;
		// Destroy is deferred to the end of the frame, so the remaining steps and notifications
		// below still run.
		if(m_NumBombsLeft <= 0) Destroy(transform.parent.gameObject);
		SetText();
		EnableInput();
		m_CrossBombText.SetActiveRecursively(false);
		
		m_Notification.PostNotification(null, "CrossBombFinished");
		m_Notification.PostNotification(null, "LastLevelCrossBomb");
		m_Notification.PostNotification(null, "StartTimer");
	}
	
	void SetText()
	{
		TextMesh[] textMeshs = transform.GetComponentsInChildren<TextMesh>();
		// Both of the first two text meshes get the same count, and nothing is written when fewer
		// than two exist.
		if (textMeshs.Length > 1)
		{
			textMeshs[0].text = m_NumBombsLeft.ToString();
			textMeshs[1].text = m_NumBombsLeft.ToString();
		}
	}
	
	void ShowBonus()
	{
		StartCoroutine("ShowBonusFX");
	}
	
	IEnumerator ShowBonusFX()
	{
		GameVariables t_gameVar = GameVariables.GetInstance();
		// With 3 bombs left this spawns three bonus objects about half a second apart, then
		// removes the parent.
		while(m_NumBombsLeft > 0)
		{
			Instantiate(t_gameVar.GetCrossBombBonus());
			
			yield return new WaitForSeconds(0.5f);
			m_NumBombsLeft--;
			SetText();
		}
		
		Destroy(transform.parent.gameObject);
	}
}
