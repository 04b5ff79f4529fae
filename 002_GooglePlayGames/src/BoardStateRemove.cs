/*
 * Removes the player's selected group of boxes. OnEnable copies the board's selection, prices each
 * box with the group value for that count, scores the group and arms removal. FixedUpdate then
 * removes one box per physics step, noting each distinct box type, and pops the state after the
 * last box. OnDisable tells the board removal is done, resets the list and value, and in madness
 * mode awards achievements by the number of distinct types removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardStateRemove : BoardStateBase
{
	private ManagerBoard m_Board;
	private GameVariables m_GameVar;
	private ManagerScore M_ScoreMan;
    private ManagerPowerUp m_PowerMan;
	private List<ManagerSlots> m_SlotsRemoving = new List<ManagerSlots>();
	/// <summary>
	/// Distinct type indices seen during removal; slots without a box, or with a negative type, add
	/// nothing.
	/// </summary>
	private List<int> m_BoxTypesRemoved = new List<int>();
	private float m_CurrentDelay;
	private bool m_Remove;
	private int m_CurrentBoxNumber;
	private int m_BoxValue = 100;

	
	public BoardStateRemove():base(){
		
	}
	
	public override void Awake ()
	{
		base.Awake ();
	}
	
	public override void Start ()
	{
		base.Start ();
	}
	
	public override void Update ()
	{
		base.Update ();
	}
	
	private void FixedUpdate()
	{
		if(m_Remove && m_SlotsRemoving.Count > 0)
		{
			m_CurrentDelay += Time.fixedDeltaTime;
		}
		// One box per FixedUpdate: with 5 selected slots, removal takes 5 physics steps, each
		// passing the same per-box value.
		if(m_CurrentBoxNumber < m_SlotsRemoving.Count && m_Remove)
		{
            int t_boxType = -1;
            ManagerBox t_box = m_SlotsRemoving[m_CurrentBoxNumber].GetBox();
            if (t_box)
            {
                t_boxType = t_box.GetTypeIndex();
            }
            if (!m_BoxTypesRemoved.Contains(t_boxType) && t_boxType > -1)
            {
                m_BoxTypesRemoved.Add(t_boxType);
            }
			m_SlotsRemoving[m_CurrentBoxNumber].RemoveBox(m_BoxValue);
			m_CurrentDelay = 5f;
            m_CurrentBoxNumber++;


            

			// After the last box the smoke stops and the board is told clearing is done, before
			// the pop.
			if(m_CurrentBoxNumber >= m_SlotsRemoving.Count)
			{
				//board emitter
				m_GameVar.GetBoxClearSmoke().particleEmitter.emit = false; 
				// sanity check to make sure the boxes are switch to available
				m_Board.DoneClearingBoxes(false);
				DoneRemoving();
			}
		}
	}
	
	public override void OnEnable ()
	{
        if (null == m_GameVar)
        {
            m_GameVar = GameVariables.GetInstance();
        }
        if (null == m_Board)
        {
            m_Board = m_GameVar.GetBoardManager();
        }
        if (null == m_PowerMan)
        {
            m_PowerMan = ManagerPowerUp.GetInstance();
        }
		if(m_Board == null)
		{
			DoneRemoving();
			m_GameHelper.Error_Shutdown("board is null in state remove");
		}
		m_PowerMan = ManagerPowerUp.GetInstance();
		M_ScoreMan = ManagerScore.GetInstance();
		m_CurrentBoxNumber = 0;
		// Removal stays off until RemoveFX has played the sound and scored the group.
		m_Remove = false;
		List<ManagerSlots> t_selected = m_Board.GetSelected();
		for(int i = 0; i < t_selected.Count; ++i)
		{
			m_SlotsRemoving.Add(t_selected[i]);
		}
		// The per-box value depends on the group size and is reset to 100 in OnDisable.
		m_BoxValue = M_ScoreMan.GetGroupValue(m_SlotsRemoving.Count);
		
		m_Board.RemovingBoxes();
		RemoveSelection();
	}
	
	public override void OnDisable ()
	{
		base.OnDisable();
		m_Board.DoneRemovingBoxes();
		m_SlotsRemoving.Clear();
		m_BoxValue = 100;
        if (ManagerRound.GetInstance().IsMadnessMode())
        {
            // At least 8 distinct types earns one achievement and 4 to 7 earns the other, never
            // both.
            if (m_BoxTypesRemoved.Count >= 8)
            {
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.GONNA_STAY_UP_LATE, 1);
            }
            else if (m_BoxTypesRemoved.Count >= 4)
            {
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.WHATS_IN_THE_BOX, 1);
            }
        }
	}
	
	public override void OnStackPop (string sName)
	{
	}
	
	public override void OnStackPush (string sName)
	{
	}
	
	private void RemoveSelection()
	{
		RemoveFX();
	}
	
	private void RemoveFX()
	{
		int t_size = m_Board.GetSelected().Count;
		JALBEVIOAudioManager.GetInstance().PlayClip("BoxClear", 0.5f, true);
		M_ScoreMan.UpdateBoxesScore(t_size);
		m_Remove = true;
	}
	
	private void DoneRemoving()
	{
		m_StateMachine.SetState("BoardStateRemove",StateSystem.StateAction.Pop);
	}
}
