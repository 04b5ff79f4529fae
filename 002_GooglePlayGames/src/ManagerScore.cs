/*
 * Holds the running score and computes bonuses: box groups by size tier, a round-clear bonus that
 * shrinks with the round's no-move events, and a timer bonus from the seconds left. Madness mode
 * is copied from ManagerRound on "StartButtonPressed", and that copy decides which achievements
 * the scoring calls feed. Scores go out through Unity's Social API. For a signed-in user, local
 * best scores are reconciled with the leaderboards, classic first and then madness from inside the
 * classic callback.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class ManagerScore : MonoBehaviour
{
	/// <summary>
	/// ReportLeaderboardScore picks one of these by the current mode, and the reconciliation loads
	/// use both.
	/// </summary>
	public static string m_MadnessLeaderboardId = "YOUR_MADNESS_LEADERBOARD_ID";
	public static string m_ClassicLeaderboardId = "YOUR_CLASSIC_LEADERBOARD_ID";
    //  singleton  //
    private static ManagerScore m_Instance;
    public static ManagerScore GetInstance()
    {
        if(null == m_Instance)
        {
            GameObject t_managerObject = GameObject.Find("helper_objects");
            if(null == t_managerObject)
            {
                GameHelper.GetInstance().Error_Shutdown("no helper object");
            }
            m_Instance = t_managerObject.GetComponent<ManagerScore>();
        }
        if(null == m_Instance)
        {
            GameHelper.GetInstance().Error_Shutdown("no Score Manager script on helper object");
        }
        return m_Instance;
    }
    //  singleton  //
    
    private int m_Score;
    private int m_RoundClearBonus;
	private bool m_MadnessMode;
    
    private GameVariables m_GameVar;
    
    private GameObject m_PlayerWidget;
    
    private PlayerWidget3D m_WidgetManager;
    
    private NotificationCenter m_Notification;
    
    private CrossPlatformData m_CrossData;

    void Awake()
    {
        // Subscribes to the four notifications matched by the private methods of the same names
        // below.
        m_Notification = NotificationCenter.DefaultCenter();
        m_Notification.AddObserver(gameObject,"ResetRoundClearBonus");
        m_Notification.AddObserver(gameObject, "PlayPlayerWidgetIntro");
        m_Notification.AddObserver(gameObject,"SetUpPlayerWidget");
        m_Notification.AddObserver(gameObject, "StartButtonPressed");
    }
    
    // Use this for initialization
    void Start () {
        m_GameVar = GameVariables.GetInstance();
        
        m_PlayerWidget = m_GameVar.GetPlayerWidget();
        
        m_WidgetManager = m_PlayerWidget.GetComponent<PlayerWidget3D>();
        m_CrossData = CrossPlatformData.GetInstance();

        GameHelper.GetInstance().Error_Assert(m_WidgetManager,"cant get player widget script");
    }
    
    private void StartButtonPressed()
    {
    	// Takes a snapshot of the mode. UpdateBoxesScore and GetTimerBonus use this copy, while
    	// ReportLeaderboardScore asks ManagerRound directly.
    	m_MadnessMode = ManagerRound.GetInstance().IsMadnessMode();
    }
	
	public int GetScore()
	{
		return m_Score;
	}
	
    /// <summary>
    /// Adds raw points and updates the widget only if it was found in Start.
    /// </summary>
    public void UpdateScore(int _points)
    {
        m_Score += _points;
        if (m_WidgetManager)
        {
            m_WidgetManager.SetScore(m_Score);
        }
    }
    
    /// <summary>
    /// Points are group size times the tier value from GetGroupValue. For example, 12 boxes in the
    /// large tier score 12 × the large value. In madness the box count, groups of 10 or more and
    /// single scores of 10000 or more feed three achievements.
    /// </summary>
    public void UpdateBoxesScore(int _numBoxes)
    {
        int t_score = _numBoxes * GetGroupValue(_numBoxes);
        m_Score += t_score;
        if (m_MadnessMode)
        {
            m_CrossData.IncrementAchievement("challenge_24",_numBoxes,0);
            if (_numBoxes >= 10)
            {
                m_CrossData.IncrementAchievement("challenge_23", 1, 0);
            }
            if (t_score >= 10000)
            {
                m_CrossData.IncrementAchievement("challenge_26", 1, 0);
            }
        }
        m_WidgetManager.SetScore(m_Score);
    }
    
    /// <summary>
    /// Stores the bonus as well as returning it, until ResetRoundClearBonus zeroes it. For example,
    /// two no-move events give 17500, and five or more give 10000.
    /// </summary>
    public int GetAllClearBonus()
    {
        int t_num = ManagerRound.GetInstance().GetNumberOfNoMoves();
        
        switch (t_num)
        {
            case 0:
                m_RoundClearBonus = 25000;
                break;
            case 1:
                m_RoundClearBonus = 20000;
                break;
            case 2:
                m_RoundClearBonus = 17500;
                break;
            case 3:
                m_RoundClearBonus = 15000;
                break;
            case 4:
                m_RoundClearBonus = 12500;
                break;
            default:
                m_RoundClearBonus = 10000;
                break;
        }
        return m_RoundClearBonus;
    }

    /// <summary>
    /// Called on the "ResetRoundClearBonus" notification that ManagerRound posts when a new round
    /// starts.
    /// </summary>
    private void ResetRoundClearBonus()
    {
        m_RoundClearBonus = 0;
    }
    
    private void PlayPlayerWidgetIntro()
    {
        // Plays the slide-in clip on the widget object cached in Start.
        m_PlayerWidget.animation.Play("player_widget_slide_in");
    }
    
    private void SetUpPlayerWidget()
    {
    }
    
    /// <summary>
    /// Tier thresholds use strict greater-than. A size equal to the small threshold scores the
    /// small value, and only sizes above the medium threshold score the large value.
    /// </summary>
    public int GetGroupValue(int _size)
    {
        if(_size > m_GameVar.GetBoxMatchSizeMedium())
        {
            return m_GameVar.GetBoxMatchValueLarge();
        }
        else if(_size > m_GameVar.GetBoxMatchSizeSmall())
        {
            return m_GameVar.GetBoxMatchValueMedium();
        }
        
        return m_GameVar.GetBoxMatchValueSmall();
    }

    public int GetTimerBonus()
    {
    	// Achievement checks use whole seconds. In madness that means 45 or more, or 1 or less
    	// (under 2 s); in classic it means exactly 5 (5.0 to 5.99 s).
    	float t_timeLeft = ManagerTimer.GetInstance().GetTimeLeft();

        if(m_MadnessMode)
        {
			if((int)t_timeLeft >= 45)
			{
				DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.LIGHTING_BOLT, 1);
			}
            else if ((int)t_timeLeft <= 1)
            {
                m_CrossData.IncrementAchievement("challenge_20", 1, 0);
        	}
        }
        else
        {
        	if((int)t_timeLeft == 5)
			{
				DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.FASTER_PUSSYCAT, 1);
			}
        }

    	// Truncation happens after multiplying. For example, 12.9 s at 100 per second gives 1290.
    	// The bonus is added to m_Score, but the widget only shows it after the next score update.
    	int t_totalBonus = (int)(t_timeLeft * m_GameVar.GetTimerBonusPerSecond());
    	m_Score += t_totalBonus;
    	return t_totalBonus;
    }

    /// <summary>
    /// The mode is read live from ManagerRound. The callback only logs the success flag.
    /// </summary>
    public void ReportLeaderboardScore(int currentScore)
	{
		string leaderboardId = string.Empty;
		if(ManagerRound.GetInstance().IsMadnessMode())
		{
			leaderboardId = m_MadnessLeaderboardId;
		}
		else
		{
			leaderboardId = m_ClassicLeaderboardId;
		}
		Social.ReportScore(currentScore, leaderboardId, success => {
            Debug.Log("Successfully reported high score " + success);
		});
	}

	public void UpdateLocalHighScoreFromServer()
	{
		// Does nothing unless the local user is authenticated.
		if (!Social.localUser.authenticated)
		{
			return;
		}
		LoadClassicScore();
	}

	/// <summary>
	/// Loads the local user's classic entry and compares it with the stored score, which defaults
	/// to 0. A higher server value is saved locally; otherwise the local value is reported. Madness
	/// loading is chained inside the callback, so the two requests run one after the other.
	/// </summary>
	void LoadClassicScore()
	{
		int localClassicScore = CrossPlatformData.GetInstance().GetIntData(CrossPlatformData.DataNamespace.Game, "PlayerScore_Classic", 0);

		var leaderboardClassic = Social.CreateLeaderboard();
		leaderboardClassic.id = m_ClassicLeaderboardId;
		leaderboardClassic.SetUserFilter(new string[] {Social.localUser.id});
		leaderboardClassic.LoadScores (resultClassic => {
			foreach(IScore score in leaderboardClassic.scores)
			{
				if (localClassicScore < (int)score.value)
				{
					CrossPlatformData.GetInstance().SetIntData(CrossPlatformData.DataNamespace.Game, (int)score.value, "PlayerScore_Classic", 0);
				}
				else
				{
					Social.ReportScore(localClassicScore, m_ClassicLeaderboardId, result => {});
				}
			}
			// With no server entry the local score is reported, and since the stored default is 0
			// that condition holds even for a player with no local score.
			if (leaderboardClassic.scores.Length == 0 && localClassicScore >= 0)
			{
				Social.ReportScore(localClassicScore, m_ClassicLeaderboardId, result => {});
			}
			LoadMadnessScore();
		});
	}

	/// <summary>
	/// Same reconciliation for the madness leaderboard and local key. It is the last step of the
	/// chain.
	/// </summary>
	void LoadMadnessScore()
	{
		int localMadnessScore = CrossPlatformData.GetInstance().GetIntData(CrossPlatformData.DataNamespace.Game, "PlayerScore_Madness", 0);

		var leaderboardMadness = Social.CreateLeaderboard();
		leaderboardMadness.id = m_MadnessLeaderboardId;
		leaderboardMadness.SetUserFilter(new string[] {Social.localUser.id});
		leaderboardMadness.LoadScores (resultMadness => {
			foreach(IScore score in leaderboardMadness.scores)
			{
				if (localMadnessScore < (int)score.value)
				{
					CrossPlatformData.GetInstance().SetIntData(CrossPlatformData.DataNamespace.Game, (int)score.value, "PlayerScore_Madness", 0);
				}
				else
				{
					Social.ReportScore(localMadnessScore, m_MadnessLeaderboardId, result => {});
				}
			}
			if (leaderboardMadness.scores.Length == 0 && localMadnessScore >= 0)
			{
				Social.ReportScore(localMadnessScore, m_MadnessLeaderboardId, result => {});
			}
		});
	}
}
