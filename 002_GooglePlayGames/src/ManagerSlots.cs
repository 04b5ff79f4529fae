/*
 * A board cell holding at most one box and one monster reference, plus grid coordinates and a
 * checked flag. Attaching either reparents it to the slot and targets its local origin. SetBox
 * also starts the box moving, while NewBox only sets the target. Clicking a slot with a box posts
 * "SlotSelected" with the slot. RemoveBox and RemoveExtraBox tell the box to remove itself before
 * forgetting it, while DropBox and DropMonster only forget the reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagerSlots : MonoBehaviour {
	
	//  MEMBERS  //
	
	
	private int m_iX;
	private int m_iY;

	/// <summary>
	/// Set and read only through SetChecked and GetChecked; the slot itself never changes it.
	/// </summary>
	private bool m_bChecked;

	private ManagerBox m_Box;
	private ManagerMonster m_Monster;
	
	//  Get/Set  //
	public int Get_iX()
	{
		return m_iX;
	}
	public int Get_iY()
	{
		return m_iY;
	}
	public void Set_iX(int _iX)
	{
		m_iX = _iX;
	}
	public void Set_iY(int _iY)
	{
		m_iY = _iY;
	}
	public void Set_iXiY(int _iX, int _iY)
	{
		m_iX = _iX;
		m_iY = _iY;
	}
	
		
	public bool GetChecked()
	{
		return m_bChecked;
	}
	public void SetChecked(bool _checked)
	{
		m_bChecked = _checked;
	}
	
	public ManagerBox GetBox()
	{
		return m_Box;
	}
    
	/// <summary>
	/// Passing null just clears the box. A box arriving where a monster already sits is removed
	/// through RemoveExtraBox instead of being reparented.
	/// </summary>
	public void SetBox(ManagerBox _box)
	{
		m_Box = _box;
		if(m_Box == null)
		{
			Debug.Log("null box");
			return;
		}
		
		if(m_Monster)
		{
			Debug.Log("slot has monster and box, killing box");
			RemoveExtraBox();
			return;
		}
        m_Box.transform.parent = this.transform;
        m_Box.SetTargetPos(new Vector3(0,0,0));
        m_Box.MoveBox();
	}
	
	public ManagerMonster GetMonster()
	{
		return m_Monster;
	}
	
    /// <summary>
    /// Only sets the target position; no move call is made here.
    /// </summary>
    public void SetMonster(ManagerMonster _monster)
	{
		m_Monster = _monster;
		if(m_Monster == null)
		{
			Debug.Log("null monster");
			return;
		}
        m_Monster.transform.parent = this.transform;
        m_Monster.SetTargetPos(new Vector3(0,0,0));
	}
	
	public void NewBox(ManagerBox _box)
	{
		m_Box = _box;
		if(m_Box == null)
		{
			Debug.Log("null");
			return;
		}
		
        m_Box.transform.parent = this.transform;
        m_Box.SetTargetPos(new Vector3(0,0,0));

		// Placing a new box in a row above 6 (y of 7 or more) sets the board's madness bust flag.
		if(m_Box && m_iY > 6)
		{
			GameVariables.GetInstance().GetBoardManager().SetMadnessBust(true);
		}

	}
	
	
	// -- MOUSE/TOUCH CALLBACKS -- //
	
	public void OnMouseDown()
	{
		// Clicks on empty slots post nothing.
		if(null == m_Box)
		{
			return;
		}
          
        NotificationCenter.DefaultCenter().PostNotification(null,"SlotSelected", this);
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
	
	/// <summary>
	/// Does nothing on an empty slot.
	/// </summary>
	public void Select(bool bSelect)
	{
		if(m_Box == null)
			return;
		
		m_Box.Select(bSelect);
	}


    /// <summary>
    /// Passes the score to the box's own Remove, then forgets the box.
    /// </summary>
    public void RemoveBox(int _score)
    {
        if (m_Box == null)
            return;
        
        m_Box.Remove(_score);
        m_Box = null;
    }

    public void RemoveExtraBox()
    {
        if (m_Box == null)
            return;

        m_Box.RemoveExtraBox();
        m_Box = null;
    }
    
    public void DropBox()
    {
        m_Box = null;
    }
    public void DropMonster()
    {
        m_Monster = null;
    }
}
