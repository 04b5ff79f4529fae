/*
 * Shuffle power-up button that keeps a count of shuffles, filled through SetShuffles and capped at
 * 9, and shows it in two child text meshes. Start registers its notifications and leaves the
 * button disabled until an EnableInput notification arrives. A click spends one shuffle and pauses
 * input and timers across the game through notifications. It then shuffles the board and resumes
 * them half a second later, and once the count reaches zero it destroys the button's parent
 * object. ShowBonus instead turns the remaining shuffles into bonus objects.
 */
using UnityEngine;
using System.Collections;

public class ButtonShuffle : MonoBehaviour {
	void Start() {
		//-------observers-------
		m_Notification = NotificationCenter.DefaultCenter();
		m_Notification.AddObserver(gameObject, "ShuffleClicked");
		m_Notification.AddObserver(gameObject, "EnableInput");
		m_Notification.AddObserver(gameObject, "DissableInput");
		m_Notification.AddObserver(gameObject, "ShowBonus");
		m_Notification.AddObserver(gameObject, "AddNextLevelTime");
		m_Notification.AddObserver(gameObject, "TurnOffLazerWarning");

		m_Button = GetComponent<ButtonScript3D>();
		m_Button.DisableInput();
		m_Notification.PostNotification(null, "HasShuffle");
	}
	//======================================
	//=================ACTIONS==============
	//======================================
	void ShuffleClicked() {
		DissableInput();
		m_Notification.PostNotification(null, "DissableInput");
		// There is no lower bound here; the zero check in ShuffleFX removes the button once the
		// last shuffle is spent.
		m_NumShufflesLeft--;
		m_Notification.PostNotification(null, "ResetPushTimer");
		StartCoroutine(ShuffleFX());

		SetText();
	}
	IEnumerator ShuffleFX() {
		m_Notification.PostNotification(null, "StopTimer");
		m_Notification.PostNotification(null, "DisableHelpExit");
		m_Notification.PostNotification(null, "LastLevelShuffle");
		//play clip
		JALBEVIOAudioManager.GetInstance().PlayClip("Shuffle", 0.7f, true, false, false, false);
		GameVariables.GetInstance().GetBoardManager().ShuffleBoxes(true);
		yield return new WaitForSeconds(.5f);
		m_Notification.PostNotification(null, "EnableInput");
		m_Notification.PostNotification(null, "StartTimer");
		m_Notification.PostNotification(null, "EnableHelpExit");

		if (m_NumShufflesLeft <= 0) {
			m_Notification.PostNotification(null, "NoShuffle");
			Destroy(transform.parent.gameObject);
		}
	}
	//=======================================
	//===============HELPERS=================
	//=======================================
	void DissableInput() {
		if (m_Button) {
			m_Button.DisableInput();
		}
	}
	void EnableInput() {
		if (m_Button) {
			m_Button.EnableInput();
		}
	}
	void AddNextLevelTime() {
		m_Notification.PostNotification(null, "HasShuffle");
	}
	void TurnOffLazerWarning() {
		m_Notification.PostNotification(null, "HasShuffle");
	}
	public void SetShuffles() {
		m_NumShufflesLeft++;
		// Example: with nine shuffles held, one more earned makes 10, which is clamped back to 9.
		if (m_NumShufflesLeft > 9) {
			m_NumShufflesLeft = 9;
		}
		SetText();
	}
	void SetText() {
		TextMesh[] t_textMesh = transform.GetComponentsInChildren<TextMesh>();
		//main
		if (t_textMesh.Length > 1) {
			t_textMesh[0].text = m_NumShufflesLeft.ToString();
			//shadow
			t_textMesh[1].text = m_NumShufflesLeft.ToString();
		}

	}
	//=================
	void ShowBonus() {
		StartCoroutine("ShowBonusFX");
	}
	IEnumerator ShowBonusFX() {
		GameVariables t_gameVar = GameVariables.GetInstance();
		// Example: with 3 left it spawns three bonus objects over 1.5 seconds while the text reads
		// 2, 1, 0, then destroys the parent.
		while (m_NumShufflesLeft > 0) {
			Instantiate(t_gameVar.GetShuffleBonus());
			yield return new WaitForSeconds(.5f);
			m_NumShufflesLeft--;
			SetText();
		}

		Destroy(transform.parent.gameObject);
	}
	//======================================
	//===============VARIABLES==============
	//======================================
	int m_NumShufflesLeft;
	NotificationCenter m_Notification;
	ButtonScript3D m_Button;

}
//end
