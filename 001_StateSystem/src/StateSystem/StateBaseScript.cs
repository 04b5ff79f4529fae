/*
 * Defines what a state machine works with: a state name paired with an action, and an abstract
 * component base. The machine finds each state by its Name, uses its enabled flag to mark it
 * active, and calls its push and pop hooks on states already on the stack.
 */
using UnityEngine;
using System;
using StateSystem;

namespace StateSystem  {
	public class ChangeStateData {
		
		private string m_sState = string.Empty;
		private StateAction m_eAction;
		
		public ChangeStateData(){}
		
		public ChangeStateData( string sState,StateAction eAction ) {
			m_sState = sState;
			m_eAction= eAction;
		}
		
		public string State {
			get{return m_sState;}
			set{m_sState= value;}
		}
		
		public StateAction Action {
			get{return m_eAction;}
			set{m_eAction = value;}
		}
		
		/// <summary>
		/// Resets to an empty name and the Change action.
		/// </summary>
		public void Clear() {
			m_sState = string.Empty;
			m_eAction = StateAction.Change;
		}
	}

	public abstract class StateBaseScript : MonoBehaviour {
		public string Name = "DefaultState";

		// Use this for initialization
		public virtual void Awake () {
		
		}
		
		// Use this for initialization
		public virtual void Start () {
		
		}
		
		// Update is called once per frame
		public virtual void Update () {
		
		}
		
		public virtual void OnEnable() {
		
		}
		
		public virtual void OnDisable() {
		
		}
		
		public virtual void OnStackPop(string sName) {
		
		}
		
		public virtual void OnStackPush(string sName) {
		
		}
	}
}
