using UnityEngine;

public class BombFXRemoveBox : MonoBehaviour {
	//animation event
	public void KillBox() {
		//grab box manager
		ManagerBox t_box = transform.GetComponentInChildren<ManagerBox>();
		if(t_box)
		{
			t_box.RemoveBoxFromFX();
		}
	}
}
