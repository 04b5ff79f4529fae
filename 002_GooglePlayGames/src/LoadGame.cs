/*
 * Counts launches to decide when to show the rate prompt, then loads MasterScene asynchronously.
 * Until has_rated is set, each launch adds one to num_plays; on the third launch it sets show_rate
 * and resets the count to 0, and otherwise it saves the new count and clears show_rate.
 */
using UnityEngine;

public class LoadGame : MonoBehaviour
{
    #region Unity Methods

    private void Awake()
    {
        bool hasRated = CrossPlatformData.GetInstance().GetBoolData(CrossPlatformData.DataNamespace.PREFS, "has_rated");
        if (!hasRated)
        {
            // A missing count reads as -1, so it is taken as 0 and the first launch counts 1.
            int numTimesPlayed = Mathf.Max(0, CrossPlatformData.GetInstance().GetIntData(CrossPlatformData.DataNamespace.PREFS, "num_plays"));
            numTimesPlayed++;
            // Example: a stored 2 becomes 3, so show_rate is set and num_plays goes back to 0; a
            // stored 1 becomes 2 and is saved.
            if (numTimesPlayed >= 3)
            {
                CrossPlatformData.GetInstance().SetBoolData(CrossPlatformData.DataNamespace.PREFS, true, "show_rate");
                CrossPlatformData.GetInstance().SetIntData(CrossPlatformData.DataNamespace.PREFS, 0, "num_plays");
            }
            else
            {
                CrossPlatformData.GetInstance().SetIntData(CrossPlatformData.DataNamespace.PREFS, numTimesPlayed, "num_plays");
                CrossPlatformData.GetInstance().SetBoolData(CrossPlatformData.DataNamespace.PREFS, false, "show_rate");
            }
        }

        // The scene loads whether or not the player has rated.
        Application.LoadLevelAsync("MasterScene");
    }

    #endregion Unity Methods
}
