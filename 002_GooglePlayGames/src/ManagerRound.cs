/*
 * Tracks the round number and madness mode, and awards end-of-round achievements. MoveToNextRound
 * checks achievement conditions for the current round, advances the counter, and returns false
 * once it passes the maximum of 12 set in Start. Two notifications mark shuffle or cross bomb use
 * in the final round, which blocks the matching achievement. The per-round count of no-move events
 * is read by ManagerScore to size its round-clear bonus.
 */
using UnityEngine;

public class ManagerRound : MonoBehaviour {
    //  singleton  //
    private static ManagerRound m_Instance = null;
    /// <summary>
    /// Caches the component from "helper_objects" on the first call. Missing pieces are reported
    /// through Error_Assert rather than Error_Shutdown.
    /// </summary>
    public static ManagerRound GetInstance()
    {
        if(null == m_Instance)
        {
            GameObject t_managerObject = GameObject.Find("helper_objects");
            GameHelper.GetInstance().Error_Assert(t_managerObject,"no helper object");
            m_Instance = t_managerObject.GetComponent<ManagerRound>();
        }
        GameHelper.GetInstance().Error_Assert(m_Instance,"no Round Manager script on helper object");
        
        return m_Instance;
    }
    //  END singleton  //
    
    private int m_MaxRounds;
    /// <summary>
    /// Rounds count from 1.
    /// </summary>
    private int m_CurrentRound = 1;
    private int m_NumberOfNoMoves;
    private bool m_MadnessMode;
    private bool m_UsedShuffle;
    private bool m_UsedCrossBomb;

    private NotificationCenter m_Notification;
    
    
    /// <summary>
    /// Puts the counter past the maximum. With a maximum of 12 it becomes 13, so the next
    /// MoveToNextRound raises it to 14 and returns false.
    /// </summary>
    public void Debug_TallyFanFar()
    {
        m_CurrentRound = m_MaxRounds + 1;
    }
    
    void Awake()
    {
        m_Notification = NotificationCenter.DefaultCenter();
        // Subscribes to the final-round notifications handled by LastLevelCrossBomb and
        // LastLevelShuffle.
        m_Notification.AddObserver(gameObject,"LastLevelCrossBomb");
        m_Notification.AddObserver(gameObject,"LastLevelShuffle");
    }
    
    // Use this for initialization
    void Start () {
        // Set in Start, so the maximum reads 0 before Start has run.
        m_MaxRounds = 12;
    }
    
    public bool MoveToNextRound()
    {
        // In madness, round 6 always advances one achievement, and a second one if the score is at
        // least 250000. The 500000 check applies only on the final round, which is also where an
        // achievement is given when no shuffle was used.
        if(IsMadnessMode())
        {
            if(m_CurrentRound == 6)
            {
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.DEEP_SIXED, 1);
            }
            if (m_CurrentRound == 6 && ManagerScore.GetInstance().GetScore() >= 250000)
            {
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.MONSTER_SQUAD, 1);
            }
            else if (m_CurrentRound == m_MaxRounds && ManagerScore.GetInstance().GetScore() >= 500000) 
            {
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.ALL_OUTTA_BUBBLEGUM, 1);
            }
            if(m_CurrentRound == m_MaxRounds && !m_UsedShuffle)
            {
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.NIGHT_SHUFFLING_DEAD, 1);
            }
        }
        else
        {
            if(m_CurrentRound == m_MaxRounds && !m_UsedCrossBomb)
            {
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.DIRT_NAP, 1);
            }
        }

        // For example, finishing round 12 makes the counter 13, which exceeds 12. It returns false
        // without resetting the no-move count or posting the next-round notifications.
        m_CurrentRound++;
        if(m_CurrentRound > m_MaxRounds)
        {
            return false;
        }
        
        m_NumberOfNoMoves = 0;
        // Other listeners add time for the new round, and ManagerScore zeroes its round-clear
        // bonus on "ResetRoundClearBonus".
        m_Notification.PostNotification(null,"AddNextLevelTime");
        m_Notification.PostNotification(null,"ResetRoundClearBonus");
        
        return true;
    }

    /// <summary>
    /// Only counts while the counter equals the maximum. Neither used flag is ever cleared in this
    /// class.
    /// </summary>
    private void LastLevelCrossBomb()
    {
        if (m_CurrentRound == m_MaxRounds)
        {
            m_UsedCrossBomb = true;
        }
    }

    private void LastLevelShuffle()
    {
        if(m_CurrentRound == m_MaxRounds)
        {
            m_UsedShuffle = true;
        }
    }
    public int GetCurrentRound()
    {
        return m_CurrentRound;
    }
    
    public int GetMaxNumRounds()
    {
        return m_MaxRounds;
    }
    
    public int GetNumberOfNoMoves()
    {
        return m_NumberOfNoMoves;
    }
    
    /// <summary>
    /// Each call adds one no-move event. MoveToNextRound resets the count, and GetAllClearBonus
    /// reads it.
    /// </summary>
    public void NoMoreMoves()
    {
        m_NumberOfNoMoves++;
    }
    
    public bool IsMadnessMode()
    {
    	return m_MadnessMode;
    }
    
    public void SetMadnessMode(bool _madness)
    {
    	m_MadnessMode = _madness;
    }
}
