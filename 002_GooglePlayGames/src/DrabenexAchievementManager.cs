/*
 * Tracks achievement progress and reports it through the active Social platform, casting to the
 * Google Play Games platform for step-based achievements. Init must run first: it starts an
 * asynchronous load of the platform's achievements into m_Achievements and builds AchievementIds,
 * which maps each enum value to a step count and a platform ID. IncrementProgress turns a step
 * increment into a percent, adds it to the matching cached IAchievement or appends a new entry,
 * then submits the progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class DrabenexAchievementManager
{
	public enum DrabenexAchievementId
	{
		BUFFY_BOX_SLAYER,
		EIGHT_DOWN,
		DONT_HATE_DETONATE,
		WHATS_IN_THE_BOX,
		QUICK_AND_DEAD,
		BOXIC_AVENGER,
		LEFT_FOUR_DEAD,
		DESTRUCTIVE_TENDENCIES,
		BOMB_DIGGITY,
		FASTER_PUSSYCAT,
		THE_BOXORCIST,
		DEEP_SIXED,
		BOX_MURDERER,
		BOMBITYVILLE_HORROR,
		LIGHTING_BOLT,
		SPIT_ON_YOUR_BOXES,
		SKIN_OF_YOUR_TEETH,
		TOUCH_OF_EVIL,
		TWELVE_GAUGES_DEATH,
		HURTS_DOZEN_IT,
		GONNA_STAY_UP_LATE,
		HELSING_I_PRESUME,
		DIRT_NAP,
		NILBOG,
		MONSTER_SQUAD,
		GRAVEYARD_SHIFT,
		NIGHT_SHUFFLING_DEAD,
		WEREWOLF_BAR,
		ALL_OUTTA_BUBBLEGUM

    }

	/// <summary>
	/// Filled by InitLocalAchievements. Until Init runs it is empty, so every IncrementProgress
	/// call only logs an error.
	/// </summary>
	private Dictionary<DrabenexAchievementId, DrabenexAchievement> AchievementIds = new Dictionary<DrabenexAchievementId, DrabenexAchievement>();
    /// <summary>
    /// Starts as an empty array so the loop in IncrementProgress works before the asynchronous load
    /// answers. It is grown one entry at a time by AddAchievementToCache.
    /// </summary>
    private IAchievement[] m_Achievements = new IAchievement[0];

    private static DrabenexAchievementManager m_Instance = null;

	public DrabenexAchievementManager() {

	}

	/// <summary>
	/// The instance is created on the first call. The constructor is public, so other instances can
	/// exist, each with its own caches.
	/// </summary>
	public static DrabenexAchievementManager GetInstance()
    {
		if( m_Instance == null )
        {
			m_Instance = new DrabenexAchievementManager( );
		}

        return m_Instance;
	}

	public void Init()
    {
		LoadAchievements( );

		InitLocalAchievements( );
	}

	private void LoadAchievements( )
    {
		// The callback runs whenever the platform answers. A non-empty result replaces the whole
		// array, including any entries appended by IncrementProgress in the meantime. An empty
		// result keeps the current array.
		Social.LoadAchievements( achievements => {
			if( achievements.Length > 0 )
			{
				m_Achievements = achievements;
			}
		});
	}
	
	private void InitLocalAchievements( )
    {
		// The first argument is the step count. A count of 1 is reported as a percent, and any
		// larger count goes through the step-increment branch in SubmitAchievementProgress.
		AchievementIds = new Dictionary<DrabenexAchievementId, DrabenexAchievement>()
        {
			{ DrabenexAchievementId.BUFFY_BOX_SLAYER, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_BUFFY_BOX_SLAYER" ) },
			{ DrabenexAchievementId.EIGHT_DOWN, DrabenexAchievement.Create( 8, "YOUR_ACHIEVEMENT_ID_EIGHT_DOWN" ) },
			{ DrabenexAchievementId.DONT_HATE_DETONATE, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_DONT_HATE_DETONATE" ) },
			{ DrabenexAchievementId.WHATS_IN_THE_BOX, DrabenexAchievement.Create( 4, "YOUR_ACHIEVEMENT_ID_WHATS_IN_THE_BOX" ) },
			{ DrabenexAchievementId.QUICK_AND_DEAD, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_QUICK_AND_DEAD" ) },
			{ DrabenexAchievementId.BOXIC_AVENGER, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_BOXIC_AVENGER" ) },
			{ DrabenexAchievementId.LEFT_FOUR_DEAD, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_LEFT_FOUR_DEAD" ) },
			{ DrabenexAchievementId.DESTRUCTIVE_TENDENCIES, DrabenexAchievement.Create( 10, "YOUR_ACHIEVEMENT_ID_DESTRUCTIVE_TENDENCIES" ) },
			{ DrabenexAchievementId.BOMB_DIGGITY, DrabenexAchievement.Create( 100, "YOUR_ACHIEVEMENT_ID_BOMB_DIGGITY" ) },
			{ DrabenexAchievementId.FASTER_PUSSYCAT, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_FASTER_PUSSYCAT" ) },
			{ DrabenexAchievementId.THE_BOXORCIST, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_THE_BOXORCIST" ) },
			{ DrabenexAchievementId.DEEP_SIXED, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_DEEP_SIXED" ) },
			{ DrabenexAchievementId.BOX_MURDERER, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_BOX_MURDERER" ) },
			{ DrabenexAchievementId.BOMBITYVILLE_HORROR, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_BOMBITYVILLE_HORROR" ) },
			{ DrabenexAchievementId.LIGHTING_BOLT, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_LIGHTING_BOLT" ) },
			{ DrabenexAchievementId.SPIT_ON_YOUR_BOXES, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_SPIT_ON_YOUR_BOXES" ) },
			{ DrabenexAchievementId.SKIN_OF_YOUR_TEETH, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_SKIN_OF_YOUR_TEETH" ) },
			{ DrabenexAchievementId.TOUCH_OF_EVIL, DrabenexAchievement.Create( 10000, "YOUR_ACHIEVEMENT_ID_TOUCH_OF_EVIL" ) },
			{ DrabenexAchievementId.TWELVE_GAUGES_DEATH, DrabenexAchievement.Create( 12, "YOUR_ACHIEVEMENT_ID_TWELVE_GAUGES_DEATH" ) },
			{ DrabenexAchievementId.HURTS_DOZEN_IT, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_HURTS_DOZEN_IT" ) },
			{ DrabenexAchievementId.GONNA_STAY_UP_LATE, DrabenexAchievement.Create( 8, "YOUR_ACHIEVEMENT_ID_GONNA_STAY_UP_LATE" ) },
			{ DrabenexAchievementId.HELSING_I_PRESUME, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_HELSING_I_PRESUME" ) },
			{ DrabenexAchievementId.DIRT_NAP, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_DIRT_NAP" ) },
			{ DrabenexAchievementId.NILBOG, DrabenexAchievement.Create( 10000, "YOUR_ACHIEVEMENT_ID_NILBOG" ) },
			{ DrabenexAchievementId.MONSTER_SQUAD, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_MONSTER_SQUAD" ) },
			{ DrabenexAchievementId.GRAVEYARD_SHIFT, DrabenexAchievement.Create( 4000, "YOUR_ACHIEVEMENT_ID_GRAVEYARD_SHIFT" ) },
			{ DrabenexAchievementId.NIGHT_SHUFFLING_DEAD, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_NIGHT_SHUFFLING_DEAD" ) },
			{ DrabenexAchievementId.WEREWOLF_BAR, DrabenexAchievement.Create( 10, "YOUR_ACHIEVEMENT_ID_WEREWOLF_BAR" ) },
			{ DrabenexAchievementId.ALL_OUTTA_BUBBLEGUM, DrabenexAchievement.Create( 1, "YOUR_ACHIEVEMENT_ID_ALL_OUTTA_BUBBLEGUM" ) }
        };
	}

    public void IncrementProgress(DrabenexAchievementId achievementKey, double incrementValue)
    {
        DrabenexAchievement drabenexAchievement;
        if (AchievementIds.TryGetValue(achievementKey, out drabenexAchievement))
        {
            // Example: EIGHT_DOWN has 8 steps, so an increment of 1 gives 12.5. If 25 is already
            // cached, the stored and submitted value becomes 37.5.
            double percentComplete = (incrementValue / drabenexAchievement.NumSteps) * 100;
            bool found = false;
            foreach (var item in m_Achievements)
            {
                if(item.id == (drabenexAchievement.AchievementId))
                {
                    // The percent is added to the cached value, so the figure submitted is the
                    // running total and not just this increment.
                    percentComplete += item.percentCompleted;
                    item.percentCompleted = percentComplete;
                    found = true;
                    break;
                }
            }
            // With no cached entry, a new one is added holding only this increment's percent.
            if(found == false)
            {
                AddAchievementToCache(drabenexAchievement, percentComplete);
            }
            
            SubmitAchievementProgress(drabenexAchievement, percentComplete);
            return;
        }

        Debug.LogError("There was no string found for achievement key " + achievementKey);
    }

    private void SubmitAchievementProgress(DrabenexAchievement drabenexAchievement, double incrementPercent)
    {
        // Achievements with more than one step are advanced by one step per call through the
        // Google Play Games API, and the percent argument is not used in this branch. The cast
        // requires PlayGamesPlatform to be the active Social platform, or it throws
        // InvalidCastException.
        if( drabenexAchievement.NumSteps > 1 )
        {
            ((PlayGamesPlatform)Social.Active).IncrementAchievement(drabenexAchievement.AchievementId, 1, (bool success) => {
                
            });
        }
        else
        {
            // Single-step achievements get the running total. For example, an increment of 1 on a
            // one-step achievement reports 100.
            Social.ReportProgress(drabenexAchievement.AchievementId, incrementPercent, (bool success) => {
                
            });
        }
    }

	/// <summary>
	/// Arrays have a fixed length, so the cache is copied into a list, extended by one entry and
	/// turned back into an array.
	/// </summary>
	private void AddAchievementToCache(DrabenexAchievement drabenexAchievement, double progress)
    {
		IAchievement newAchievement = Social.CreateAchievement();

		newAchievement.id = drabenexAchievement.AchievementId;
		newAchievement.percentCompleted = progress; 
		
		List<IAchievement> achievements = new List<IAchievement>();
		
		foreach(IAchievement achievement in m_Achievements)
        {
			achievements.Add(achievement);
		}
		
		achievements.Add(newAchievement);
		m_Achievements = achievements.ToArray();
	}
}
