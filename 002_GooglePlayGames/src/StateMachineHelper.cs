/*
 * Keeps its GameObject alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class StateMachineHelper : MonoBehaviour 
{
    //------------------------------------------------
    public StateMachineHelper() { }

	//------------------------------------------------
	void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}
    //------------------------------------------------
}
