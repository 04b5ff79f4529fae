/*
 * Plain data holder that pairs an achievement ID with a step count; Create fills both properties
 * and returns a new instance.
 */
using UnityEngine;

public class DrabenexAchievement
{
    public int NumSteps { get; set; }

    public string AchievementId { get; set; }

    public static DrabenexAchievement Create(int numSteps, string achievementId)
    {
        DrabenexAchievement achievement = new DrabenexAchievement();
        achievement.NumSteps = numSteps;
        achievement.AchievementId = achievementId;
        return achievement;
    }
}
