/*
 * Hides the scene object named GameCenterButton when this component awakes.
 */
using UnityEngine;

public class ManagerPlatform : MonoBehaviour
{
	void Awake()
	{
		GameObject.Find("GameCenterButton").SetActive(false);
	}
}
