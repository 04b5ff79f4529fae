using UnityEngine;
using System.Collections.Generic;

using StateSystem;

/// <summary>
/// Holds every StateBaseScript on this GameObject; the current-state list works as a stack whose
/// last entry is the top state.
/// </summary>
public class StateMachineScript : MonoBehaviour {
	public string StartState = "DefaultState";

	List<StateBaseScript> m_vStates = new List<StateBaseScript>();
	List<StateBaseScript> m_vCurrentStates = new List<StateBaseScript>();

	// Use this for initialization
	public virtual void Awake() {
		// Only states on this same GameObject are found, so each state component must sit beside
		// this script.
		StateBaseScript[] vScripts = GetComponents<StateBaseScript>();
		foreach( StateBaseScript vState in vScripts ) {
			m_vStates.Add( vState );
		}
	}

	public virtual void Start() {
		// Runs in Start rather than Awake so every state's Awake has already run before the first
		// one is enabled.
		SetState ( StartState, StateAction.Change );
	}
	
	// Update is called once per frame
	public virtual void Update() {
		// A machine with an empty stack (the board's, between clears) posts nothing on Escape.
		if(Input.GetKeyDown(KeyCode.Escape) && m_vCurrentStates.Count > 0)
		{
			string _command = string.Empty;
			if(GetCurrentState() == "StatePlay")
			{
				_command = "ResumeClicked";
			}
			else
			{
				_command = "BackClicked";
			}
			// The top state is "StatePlay" for resume; any other top state sends a back command
			// instead.
			NotificationCenter.DefaultCenter ().PostNotification(null,_command);

		}		
	}

	// call this function directly to set the state
	public void SetState(string sName, StateAction eAction) {
		// Any other enum value is ignored without a log.
		switch( eAction ) {
		case StateAction.Change:
			ChangeState(sName);
			break;
		case StateAction.Pop:
			PopState(sName);
			break;
		case StateAction.Push:
			PushState(sName);
			break;
		}
	}

	private StateBaseScript GetState(string sName) {
		foreach( StateBaseScript vState in m_vStates ) {
			if( vState.Name == sName ) {
				return vState;
			}
		}
		return null;
	}
	
	public string GetCurrentState() {
		// Reads the top of the stack; with an empty stack the index is -1 and this throws.
		return m_vCurrentStates[ m_vCurrentStates.Count - 1 ].Name;
	}
	
	private void ChangeState(string sName) {
		// find the new state first; an unknown name leaves the machine as it was
		StateBaseScript vNewState = GetState(sName);
		if( vNewState == null ) {
			Debug.Log("STATE " + sName + " DOES NOT EXIST");
			return;
		}
		
		// turn off all current states
		List<StateBaseScript> vStates = new List<StateBaseScript>( m_vCurrentStates );
		foreach( StateBaseScript vState in vStates ) {
			vState.enabled = false;
		}
		
		// clear current states
		m_vCurrentStates.Clear();
		
		// enable it!
		m_vCurrentStates.Add(vNewState);
		vNewState.enabled = true;
	}
	
	private void PushState(string sName) {
		// find state and push to current stack
		StateBaseScript vState = GetState(sName);
		if( vState == null ) {
			Debug.Log("STATE " + sName + " DOES NOT EXIST");
			return;
		}
		
		// Uses the enabled flag as the "already on the stack" test, so a state enabled in the
		// scene outside this machine is refused too.
		if( vState.enabled == true ) {
			Debug.Log("STATE " + sName + " IS ALREADY PUSHED!");
			return;
		}
		
		// notify stack is pushed
		List<StateBaseScript> vStates = new List<StateBaseScript>( m_vCurrentStates );
		// Existing states hear about the push before the new state is enabled.
		foreach( StateBaseScript vCurrState in vStates ) {
			vCurrState.OnStackPush( sName );
		}
		// enable it!
		m_vCurrentStates.Add(vState);
		
		vState.enabled = true;
	}
	
	private void PopState(string sName) {
		// find state in stack
		StateBaseScript vState = m_vCurrentStates.Find( delegate( StateBaseScript vStateToFind ) 
		                                               { return ( vStateToFind.Name == sName ); } );
		
		if( vState == null ) {
			Debug.Log("STATE " + sName + " DOES NOT EXIST IN STACK");
			return;
		}
		
		// disable it!
		vState.enabled = false;
		// Removes the first match by name wherever it sits, not only the top entry.
		m_vCurrentStates.Remove(vState);
		
		// notify stack is being popped
		List<StateBaseScript> vStates = new List<StateBaseScript>( m_vCurrentStates );
		// Remaining states are told after the popped one is already disabled and removed.
		foreach( StateBaseScript vCurrState in vStates ) {
			vCurrState.OnStackPop( sName );
		}
	}
}
