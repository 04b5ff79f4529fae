/*
 * Holds game-wide settings and achievement progress, stored in PlayerPrefs, behind a single
 * instance found on the CrossPlatformUtils GameObject. GetInstance finds that component and runs
 * Init, which sets per-player defaults and loads achievement limits from an XML text asset in
 * Resources into a dictionary. IncrementAchievement uses those limits to turn counts into a stored
 * percentage and reports it through Unity's Social API. Bools are kept as ints, with 0 meaning
 * true and 1 meaning false, and the getters write a default for any missing key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

public class CrossPlatformData : MonoBehaviour
{	
	public enum GameType
	{
		Standard,
		Tournamaxx
	}
	
	public enum RuleSet
	{
		Standard,
		Classic
	}
	
	private static CrossPlatformData m_Instance;
	
	private bool m_bDebugChallengeOutput = false;

    private string[] PlayerNames;
    private string[] AvatarLocations;
    private string[] Upgrades;

    // iOS Data
    private iOSAchievementData m_AchievementData = new iOSAchievementData();

    #region Accessors

	public string GameID{ get; set; }
	public int PlayerCount{ get; set; }

    public int WindowWidth
    {
        get;
        set;
    }

    public int WindowHeight
    {
        get;
        set;
    }
	
    public bool DebugChallengeOutput
    {
        get
        {
            return m_bDebugChallengeOutput;
        }
    }

    public string[] GetUpgrade
    {
        get
        {
            return Upgrades;
        }
    }

    /// <summary>
    /// Reads the Allow_Music flag, which defaults to true and is stored as true the first time.
    /// </summary>
    public bool AllowMusic
    {
        get
        {
            return GetBoolData(DataNamespace.Game, "Allow_Music", 0, true);
        }
    }

    /// <summary>
    /// Always true in the editor. Elsewhere it reads the stored flag, which is true when missing.
    /// </summary>
    private bool ReadMouseInputEnabled()
    {
        if (Application.isEditor == true)
        {
            return true;
        }
        else
        {
            return GetBoolData(DataNamespace.Game, "mouse_input_enabled", 0, true);
        }
    }
		
    #endregion

    #region Instance

	public static CrossPlatformData GetInstance()
	{
		// Unity's object test is also true for a destroyed instance, so a new one is then found
		// and initialised again.
		if (!m_Instance)
		{
			m_Instance = GameObject.Find("CrossPlatformUtils").GetComponent<CrossPlatformData>();
            m_Instance.Init();
		}
		
		return m_Instance;
	}
    #endregion
	
    #region Methods

	public void Awake()
	{
        // When more than one of these components exists at this Awake, this object is destroyed
        // immediately and the rest of Awake is skipped.
        CrossPlatformData[] objects = FindObjectsOfType(typeof(CrossPlatformData)) as CrossPlatformData[];
        if (objects.Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }
	}

    private void Init()
    {
        m_bDebugChallengeOutput = ReadDebugChallengeOutput();
        GameID = string.Empty;

        // PlayerCount is fixed at 1 here and sizes the three per-player arrays. PlayerNames is
        // allocated, but its entries are left null.
        PlayerCount = 1;

        WindowWidth = Screen.width;
        WindowHeight = Screen.height;
        PlayerNames = new string[PlayerCount];
        AvatarLocations = new string[PlayerCount];
        Upgrades = new string[PlayerCount];

        for (int playerIndex = 0; playerIndex < PlayerCount; playerIndex++)
        {
            AvatarLocations[playerIndex] = string.Empty;
            Upgrades[playerIndex] = string.Empty;
        }

        // The path is relative to a Resources folder and has no extension. A missing asset leaves
        // the limits empty, so every IncrementAchievement call then only logs a warning.
        TextAsset xml = Resources.Load("CrossplatformData/iOSAchievementValues") as TextAsset;
        if (xml != null)
        {
            m_AchievementData.DeserializeObject(xml);
        }
        else
        {
            Debug.LogError("We couldn't find iOSAchievementValues.xml. Make sure it is in your resources folder");
        }
    }

    private bool ReadDebugChallengeOutput()
    {
        return GetBoolData(DataNamespace.Game, "challenge_debug_output", 0, true);
    }

    private void UserAuthenticated()
    {
    }
    #endregion

	#region Data Manipulation

    public int GetIntData(DataNamespace dataNamespace, string KeyIdentifier, int PlayerNumber = 0)
    {
        // A missing key is written as -1 and -1 is returned, so later reads find it.
        int ReturnInt = -1;

        if (PlayerPrefs.HasKey(KeyIdentifier) == true)
        {
            ReturnInt = PlayerPrefs.GetInt(KeyIdentifier);
        }
        else
        {
            PlayerPrefs.SetInt(KeyIdentifier, -1);
        }

        return ReturnInt;
    }

    public bool GetBoolData(DataNamespace dataNamespace, string KeyIdentifier, int PlayerNumber = 0, bool StartingDefault = false)
    {
        bool Return = false;

        // A stored 0 reads as true and any other value as false, the inverse of the usual int
        // meaning. SetBoolData writes the same way.
        if (PlayerPrefs.HasKey(KeyIdentifier) == true)
        {
            int NumericBool = PlayerPrefs.GetInt(KeyIdentifier);

            if (NumericBool == 0)
            {
                Return = true;
            }
            else
            {
                Return = false;
            }
        }
        else
        {
            // A missing key returns StartingDefault and stores it, writing true as 0 and false as
            // 1.
            int NumericBool = 0;
            Return = true;
            if(StartingDefault == false)
            {
                Return = false;              
                NumericBool = 1;
            }

            PlayerPrefs.SetInt(KeyIdentifier, NumericBool);
        }

        return Return;
    }

    public void SetIntData(DataNamespace dataNamespace, int DataToSet, string KeyIdentifier, int PlayerNumber = 0)
    {
        PlayerPrefs.SetInt(KeyIdentifier, DataToSet);
    }

    public void SetFloatData(DataNamespace dataNamespace, float DataToSet, string KeyIdentifier, int PlayerNumber = 0)
    {
        PlayerPrefs.SetFloat(KeyIdentifier, DataToSet);
    }

    public void SetBoolData(DataNamespace dataNamespace, bool DataToSet, string KeyIdentifier, int PlayerNumber = 0)
    {
        if (DataToSet == true)
        {
            PlayerPrefs.SetInt(KeyIdentifier, 0);
        }
        else
        {
            PlayerPrefs.SetInt(KeyIdentifier, 1);
        }
    }

	public void IncrementAchievement(string AchievementName, int IncrementValue, int PlayerNumber = 0)
	{
        if(DebugChallengeOutput)
        {
            Debug.Log("Increment Achievement - Name: " + AchievementName + " Increment Value: " + IncrementValue + " Player Number: " + PlayerNumber);
        }

		//Get our achievement limit
        int AchievementLimit = -1;
		// TryGetValue sets the limit to 0 when the name isn't listed, so unknown names fall to the
		// warning branch.
		m_AchievementData.AchievementLimits.TryGetValue(AchievementName, out AchievementLimit);
		
        if (AchievementLimit > 0)
        {
			//now get our new value.
			float ProgressValue = PlayerPrefs.GetFloat(AchievementName + "_total_percent") + ((float)IncrementValue / (float)AchievementLimit)*100.0f;
			// The new percent adds IncrementValue divided by the limit, times 100, to the stored
			// total: with a limit of 20, a stored 50 and an increment of 5, it becomes 75.
			SetFloatData(DataNamespace.Player, ProgressValue, AchievementName + "_total_percent", PlayerNumber);
			
            // Ok, well we've gotten more data and need a new event value. Give an update the value
			Social.ReportProgress(AchievementName, ProgressValue, delegate(bool success) {
			});
        }
        else
        {
            Debug.LogWarning("Your limit: " + AchievementName + " was <= 0, so we would have divided by zero. Either you have too small a limit or " + AchievementName + " isn't in your iOSAchievementData");
        }        
	}
	
	public void ResetAchievementData(string AchievementName)
	{
        if (DebugChallengeOutput)
        {
            Debug.Log("Reset Achievement Data - Name: " + AchievementName);
        }

		// Stores the unlocked flag as false, written as 1, and the progress percent as 0. Nothing
		// is reported to Social here.
		SetBoolData(DataNamespace.Player, false, AchievementName + "_achievement_unlocked", 0);
		SetFloatData(DataNamespace.Player, 0.0f, AchievementName + "_total_percent", 0);
	}
    #endregion
	
	#region iOS Data Store

    private class iOSAchievementData
    {
        public Dictionary<string, int> AchievementLimits = new Dictionary<string, int>();

        public void DeserializeObject(TextAsset TextFile)
        {
            // Each deserialized Achievement entry's t becomes a dictionary key, and its v becomes
            // that achievement's limit.
            XmlSerializer x = new XmlSerializer( typeof(iOSAchievementValues) );

            StringReader textReader = new StringReader(TextFile.text);
            
            XmlReader reader = XmlReader.Create( textReader );
                
            iOSAchievementValues loadedData = (iOSAchievementValues)x.Deserialize(reader);
            textReader.Close();

            for (int CurrentAchievement = 0; CurrentAchievement < loadedData.Achievement.Length; CurrentAchievement++)
            {
                // Add throws on a repeated name, so every achievement name in the XML must be
                // unique.
                AchievementLimits.Add(loadedData.Achievement[CurrentAchievement].t, loadedData.Achievement[CurrentAchievement].v);
            }
        }
    }
    #endregion

    public enum DataNamespace
    {
        Game,
        
        Player,
        LOCAL,
        PREFS,
        Current,
        eMetadata,
    };
}
