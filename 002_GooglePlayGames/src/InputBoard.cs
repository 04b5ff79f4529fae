/*
 * Turns slot taps into board actions. A first tap selects a group of matching slots through the
 * board's search. A second tap on a member removes the group, and a tap elsewhere reselects from
 * that slot. While cross-bomb mode is on, a tap clears a cross instead. Each accepted tap disables
 * input, and only some paths enable it again. Madness mode, read when the start button is pressed,
 * skips the confirming second tap.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputBoard : MonoBehaviour {

    bool m_AllowInput = false;
    bool m_CrossBomb = false;
    bool m_MadnessMode = false;
    ManagerBoard m_Board;
    NotificationCenter m_Notification;

    void Awake() {
        m_Notification = NotificationCenter.DefaultCenter();
        m_Notification.AddObserver(gameObject, "DissableInput");
        m_Notification.AddObserver(gameObject, "EnableInput");
        m_Notification.AddObserver(gameObject, "SlotSelected");
        m_Notification.AddObserver(gameObject, "CrossBombSelected");
        m_Notification.AddObserver(gameObject, "CrossBombFinished");
        m_Notification.AddObserver(gameObject, "StartButtonPressed");
    }

    void Start() {
        m_Board = GetComponent<ManagerBoard>();
        if(m_Board == null)
            Debug.Log("no board manager");
    }

    void StartButtonPressed() {
        m_MadnessMode = ManagerRound.GetInstance().IsMadnessMode();
    }

    void DissableInput() {
        m_AllowInput = false;
    }
    void EnableInput() {
        m_AllowInput = true;
    }
    /// <summary>
    /// The notification path checks the payload and the input gate, then calls the public overload.
    /// Direct callers of that overload bypass m_AllowInput.
    /// </summary>
    void SlotSelected(Notification _message) {
        if(!m_AllowInput) return;

        ManagerSlots vSelectedSlot;
        vSelectedSlot = _message.data as ManagerSlots;
        if(null == vSelectedSlot || null == vSelectedSlot.GetBox()) return;

        DissableInput();
        SlotSelected(vSelectedSlot);
    }
    public void SlotSelected(ManagerSlots selectedSlot) {
        if(null == selectedSlot) { return; }
        if(null == selectedSlot.GetBox()) { return; }

        // m_CrossBomb stays true until CrossBombFinished arrives, so every tap until then goes
        // down this path.
        if(m_CrossBomb) {
            m_Notification.PostNotification(null, "StopTimer");
            DissableInput();
            selectedSlot.Select(true);
            JALBEVIOAudioManager.GetInstance().PlayClip("CrossBomb", 0.75f, true, false);
            m_Board.AddToSelectedForBomb(selectedSlot);
            m_Board.AddToSelectedForBomb((m_Board.CrossBomb()));
            m_Notification.PostNotification(null, "RemoveSelectedBlocks");
            m_Notification.PostNotification(null, "CrossBombDone");
            return;
        }

        List<ManagerSlots> vSelectedSlots = m_Board.GetSelected();
        // With nothing selected, Search fills the board's own selection list, using
        // EvalSlotForMatch as the match test.
        if(vSelectedSlots.Count <= 0) {
            m_Board.Search(selectedSlot, vSelectedSlots, EvalSlotForMatch);

            if(vSelectedSlots.Count > 1) {
                JALBEVIOAudioManager.GetInstance().PlayClip("BoxSelect", 0.7f, false, false);
                foreach (ManagerSlots item in vSelectedSlots) {
                    item.Select(true);
                }
                // In madness mode the recursive call sees a non-empty selection. If the tapped
                // slot is in it, removal is posted at once and input stays disabled.
                if(m_MadnessMode) {
                    SlotSelected(selectedSlot);
                    return;
                }
            }
            else {
                // A lone match is cleared, so single blocks never stay selected.
                vSelectedSlots.Clear();
            }
            EnableInput();
            return;
        }

        if(vSelectedSlots.Count > 0) {
            foreach (ManagerSlots slot in vSelectedSlots) {
                // Tapping a member of the current group posts removal and leaves input disabled
                // for the removal.
                if(slot == selectedSlot) {//take care of blocks
                    m_Notification.PostNotification(null, "RemoveSelectedBlocks");
                    return;
                }
            }
            m_Board.ClearSelection();
            SlotSelected(selectedSlot);
            return;
        }
    }

    /// <summary>
    /// Matches by comparing the slot's box type index with that of the first listed slot. For
    /// example, type 3 against a group of type 3 gives true, and type 5 gives false. An empty list
    /// or an empty slot gives false.
    /// </summary>
    private bool EvalSlotForMatch(ManagerSlots slot, List<ManagerSlots> vSlots) {
        if(vSlots.Count == 0) return false;
        if(slot.GetBox() == null) return false;

        return (slot.GetBox().GetTypeIndex() == vSlots[0].GetBox().GetTypeIndex());
    }
    /// <summary>
    /// Clearing first means the bomb selection starts from an empty list.
    /// </summary>
    void CrossBombSelected() {
        m_Board.ClearSelection();
        m_CrossBomb = true;
    }
    void CrossBombFinished() {
        m_CrossBomb = false;
    }
}
