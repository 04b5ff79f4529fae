/*
 * Central tuning store for gameplay. It holds values that can be edited in the Inspector, such as
 * grid size, delays, positions, scores, movement times, box distribution, timers and power-up
 * values, plus references to prefabs and scene objects, and callers read all of them through
 * getter methods. GetInstance finds the "helper_objects" object on first use and caches its
 * GameVariables component as a singleton. Awake loads several prefabs from Resources, finds the
 * GUI, board and smoke objects by name, checks that each one exists, and shuts down if either
 * round list is empty. Some getters return references cached in Awake, while others call
 * Resources.Load on every call. The "EasterTime" message sets a flag that GetZombieHump reports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameVariables : MonoBehaviour
{
    // Set the public variables to what ever you want
    //prefabs
    private GameObject m_BoxClearSmall;

    private GameObject m_BoxClearMedium;
    private GameObject m_BoxClearLarge;
    private GameObject m_GenericTextbox;
    private GameObject m_GuiParent;
    private GameObject m_Ghost;
    private GameObject m_PlayerWidget;
    private GameObject m_BoxClearSmoke;
    private GameObject m_TimerBonus;
    private GameObject m_PushWarning;

    /// <summary>
    /// Per-round box counts set in the Inspector. Awake shuts down if the list is empty.
    /// </summary>
    public List<int> NumBoxesPerRound = new List<int>();

    /// <summary>
    /// Same check as NumBoxesPerRound: Awake needs at least one entry.
    /// </summary>
    public List<int> NumBoxesPerMadnessRound = new List<int>();

    private GameHelper m_GameHelper;
    private DrabenexAchievementManager m_AchievementManager;
    private ManagerBoard m_BoardManager;

    /// <summary>
    /// Starts false, and only EasterTime sets it; this class never sets it back to false.
    /// </summary>
    private bool m_ZombieHump = false;

    /// <summary>
    /// None of the getters read these string fields; each one only holds a section label.
    /// </summary>
    public string ______Grid__ = "___Grid__";
    //grid
    public int GridWidth = 9;

    public int GridHeight = 7;

    public string ______Delays__ = "___Delays__";
    //Delays
    public float ClearRoundTextDelay = 1.5f;

    public float TimeUpDisplayDelay = 2.0f;
    public float GroundFXDelay = 0.7f;
    public float SmokeDelayBetweenBox = 0.01f;
    public float DelayAfterNoMoveText = 1.0f;

    public string ______OffSetsAndPositions__ = "___OffSetsAndPositions__";
    //Z positions and Offsets
    public float BoxClearZOffSet = -10f;

    public float MonsterDeathYPos = -430f;

    /// <summary>
    /// A Vector3 is assigned to a Vector2 field, so z is dropped and the value stored is (105, 72).
    /// </summary>
    public Vector2 BoxDistance = new Vector3(105.0f, 72.0f, 0.0f);
    /// <summary>
    /// new Vector3() is (0, 0, 0) until it is set in the Inspector.
    /// </summary>
    public Vector3 PowerUpDestroyOffset = new Vector3();

    public Vector3 MonsterOffset = new Vector3();

    public string ______ScoresAndValues__ = "___ScoresAndValues__";

    public int BoxMatchValueSmall = 100;
    public int BoxMatchValueMedium = 250;
    public int BoxMatchValueLarge = 500;
    public int MonsterClearValue = 1000;

    public float TimerBonusPerSecond = 100f;

    public string ______Movements__ = "*___Movements__";
    //Movement Controls within the Board
    public float MonsterDropTime = 2.0f;

    public float MonsterShiftTime = 0.3f;
    public float MonsterRiseTime = 0.3f;

    public float BoxDropTime = 0.3f;
    public float BoxRiseTime = 0.7f;

    public string ______CreatingAndMatchingBoxes__ = "___CreatingAndMatchingBoxes__";

    //distribution and matching of boxes
    public int MinNumberOfEachType = 5;

    /// <summary>
    /// Returned unchanged by GetChanceForBlocks, next to TotalPercentage, which is returned by
    /// GetTotalPercentage; the defaults are 70 and 100.
    /// </summary>
    public int ChanceOfGettingBlocks = 70;
    public int TotalPercentage = 100;
    /// <summary>
    /// The small and medium match sizes default to 4 and 8, and each is returned by its own getter.
    /// </summary>
    public int BoxMatchSizeSmall = 4;
    public int BoxMatchSizeMedium = 8;
    public int MinNumberColumnsToRise = 6;
    public int MinNumberBoxForRise = 1;

    //timers
    public string ______Timer__ = "__Timer__";

    public float GameTime = 180f;
    public float HurryUpTime = 15f;
    public float UpgradeTime = 30;

    //power ups
    public string ______PowerUps__ = "__Power Ups__";

    public int MinBoxesCleared = 5;
    public int PowerUpSpawnHeight = 100;

    /// <summary>
    /// Cached component for GetInstance; it stays null until the first successful lookup.
    /// </summary>
    private static GameVariables m_Instance = null;

    /// <summary>
    /// On the first call, finds "helper_objects" by name and caches its GameVariables component;
    /// later calls return the cached value. Error_Shutdown is called if the object or the component
    /// is missing.
    /// </summary>
    public static GameVariables GetInstance()
    {
        if (null == m_Instance)
        {
            GameObject obj = GameObject.Find("helper_objects");
            if (null == obj)
            {
                GameHelper.GetInstance().Error_Shutdown("no helper object");
            }
            m_Instance = obj.GetComponent<GameVariables>();
        }
        // Checked after the lookup so that a helper object without this component is reported on
        // its own.
        if (null == m_Instance)
        {
            GameHelper.GetInstance().Error_Shutdown("no game variables script on helper object");
        }
        return m_Instance;
    }

    private void Awake()
    {
        // Lets the EasterTime message set m_ZombieHump.
        NotificationCenter.DefaultCenter().AddObserver(gameObject, "EasterTime");
        m_GameHelper = GameHelper.GetInstance();
        // "as GameObject" gives null for a missing or non-GameObject resource, and the
        // Error_Assert calls below report that.
        m_BoxClearSmall = Resources.Load("Prefab/box_clear_small") as GameObject;
        m_BoxClearMedium = Resources.Load("Prefab/box_clear_medium") as GameObject;
        m_BoxClearLarge = Resources.Load("Prefab/box_clear_large") as GameObject;
        m_Ghost = Resources.Load("Prefab/ghost") as GameObject;
        m_TimerBonus = Resources.Load("Prefab/timer_bonus") as GameObject;
        m_PushWarning = Resources.Load("Prefab/push_notice") as GameObject;

        m_GameHelper.Error_Assert(m_BoxClearSmall, "no box_clear Small  prefab found in game var");
        m_GameHelper.Error_Assert(m_BoxClearMedium, "no box_clear Medium prefab found in game var");
        m_GameHelper.Error_Assert(m_BoxClearLarge, "no box_clear Large prefab found in game var");
        m_GameHelper.Error_Assert(m_Ghost, "cant load ghost");
        m_GameHelper.Error_Assert(m_TimerBonus, "cant find menu timer bonus prefab");
        m_GameHelper.Error_Assert(m_PushWarning, "cant find push warning prefab");

        m_GuiParent = GameObject.Find("GUI");
        m_GameHelper.Error_Assert(m_GuiParent, "no gui parent found in game var");
        // The GUI object is checked before its children are searched; each child transform and its
        // GameObject are then checked one after the other.
        Transform t_guiChild = m_GuiParent.transform.FindChild("generic_textbox");
        m_GameHelper.Error_Assert(t_guiChild, "no generic text box transform in game var");
        m_GenericTextbox = t_guiChild.gameObject;
        m_GameHelper.Error_Assert(m_GenericTextbox, "no generic text box in game var");

        // FindChild accepts a slash path, here the PlayerWidget3D object nested under
        // player_widget_3d.
        t_guiChild = m_GuiParent.transform.FindChild("player_widget_3d/PlayerWidget3D");
        m_GameHelper.Error_Assert(t_guiChild, "no generic player widget transform in game var");

        m_PlayerWidget = t_guiChild.gameObject;
        m_GameHelper.Error_Assert(m_PlayerWidget, "no player widget in game var");

        GameObject board = GameObject.Find("game_board");
        m_GameHelper.Error_Assert(board, "cant find board");

        m_BoardManager = board.GetComponent<ManagerBoard>();
        m_GameHelper.Error_Assert(m_BoardManager, "cant find board manager");

        // The round lists come from the Inspector, so an empty list stops the game here rather
        // than later.
        if (NumBoxesPerRound.Count < 1)
        {
            m_GameHelper.Error_Shutdown("list of boxes per round is zero!!");
        }

        if (NumBoxesPerMadnessRound.Count < 1)
        {
            m_GameHelper.Error_Shutdown("list of boxes per madness round is zero!!");
        }

        // The smoke object is an existing scene object, not a prefab loaded from Resources.
        m_BoxClearSmoke = GameObject.Find("BlockRemoveSmoke");
        m_GameHelper.Error_Assert(m_BoxClearSmoke, "no block clear smoke found");
    }

    /// <summary>
    /// From here down, most getters return their field unchanged, so a change made in the Inspector
    /// while the game runs is seen on the next call.
    /// </summary>
    public int GetGridWidth()
    {
        return GridWidth;
    }

    public int GetGridHeight()
    {
        return GridHeight;
    }

    public int GetMinBoxesPerType()
    {
        return MinNumberOfEachType;
    }

    public int GetChanceForBlocks()
    {
        return ChanceOfGettingBlocks;
    }

    public int GetTotalPercentage()
    {
        return TotalPercentage;
    }

    public int GetBoxMatchValueSmall()
    {
        return BoxMatchValueSmall;
    }

    public int GetBoxMatchValueMedium()
    {
        return BoxMatchValueMedium;
    }

    public int GetBoxMatchValueLarge()
    {
        return BoxMatchValueLarge;
    }

    public int GetBoxMatchSizeSmall()
    {
        return BoxMatchSizeSmall;
    }

    public int GetBoxMatchSizeMedium()
    {
        return BoxMatchSizeMedium;
    }

    public int GetMonsterClearValue()
    {
        return MonsterClearValue;
    }

    public int GetPowerUpSpawnHeight()
    {
        return PowerUpSpawnHeight;
    }

    public int GetMinBoxesCleared()
    {
        return MinBoxesCleared;
    }

    /// <summary>
    /// Returns the list object itself, so any change a caller makes to it changes the shared
    /// setting.
    /// </summary>
    public List<int> GetNumBoxesPerRound()
    {
        return NumBoxesPerRound;
    }

    public List<int> GetNumBoxesPerMadnessRound()
    {
        return NumBoxesPerMadnessRound;
    }

    public float GetBoxClearZOffSet()
    {
        return BoxClearZOffSet;
    }

    public float GetBoxRiseTime()
    {
        return BoxRiseTime;
    }

    public float GetBoxDropTime()
    {
        return BoxDropTime;
    }

    public float GetMonsterDropTime()
    {
        return MonsterDropTime;
    }

    public float GetMonsterShiftTime()
    {
        return MonsterShiftTime;
    }

    public float GetNoMovesDelay()
    {
        return DelayAfterNoMoveText;
    }

    public float GetGroundFXDelay()
    {
        return GroundFXDelay;
    }

    public float GetMonsterRiseTime()
    {
        return MonsterRiseTime;
    }

    public float GetMonsterDeathYPos()
    {
        return MonsterDeathYPos;
    }

    public float GetGameTime()
    {
        return GameTime;
    }

    public float GetHurryUpTime()
    {
        return HurryUpTime;
    }

    public float GetTimeUpDisplayDelay()
    {
        return TimeUpDisplayDelay;
    }

    public float GetClearRoundTextDelay()
    {
        return ClearRoundTextDelay;
    }

    public float GetSmokeDelayBetweenBox()
    {
        return SmokeDelayBetweenBox;
    }

    public float GetTimerBonusPerSecond()
    {
        return TimerBonusPerSecond;
    }

    public float GetUpgradeTime()
    {
        return UpgradeTime;
    }

    /// <summary>
    /// Returns the Vector2 set at declaration, which holds only x and y.
    /// </summary>
    public Vector2 GetBoxDistance()
    {
        return BoxDistance;
    }

    public Vector3 GetPowerUpDestroyOffset()
    {
        return PowerUpDestroyOffset;
    }

    public Vector3 GetMonsterOffset()
    {
        return MonsterOffset;
    }

    /// <summary>
    /// Returns the PlayerWidget3D scene object found in Awake, not a prefab.
    /// </summary>
    public GameObject GetPlayerWidget()
    {
        return m_PlayerWidget;
    }

    public GameObject GetBoxClearSmoke()
    {
        return m_BoxClearSmoke;
    }

    public GameObject GetBoxClearPrefabSmall()
    {
        return m_BoxClearSmall;
    }

    public GameObject GetBoxClearPrefabMedium()
    {
        return m_BoxClearMedium;
    }

    public GameObject GetBoxClearPrefabLarge()
    {
        return m_BoxClearLarge;
    }

    public GameObject GetGenericTextbox()
    {
        return m_GenericTextbox;
    }

    public GameObject GetGhost()
    {
        return m_Ghost;
    }

    /// <summary>
    /// Unlike the cached prefabs, this loads from Resources on every call and is not checked; a
    /// missing path returns null.
    /// </summary>
    public GameObject GetTallyScreen()
    {
        return Resources.Load("Prefab/tally2") as GameObject;
    }

    public GameObject GetAllClearFanFare()
    {
        return Resources.Load("Prefab/fanfare_all_clear") as GameObject;
    }

    public GameObject GetSlotPrefab()
    {
        return Resources.Load("Prefab/slot") as GameObject;
    }

    public GameObject GetPowerUpDestroy()
    {
        return Resources.Load("Prefab/power_ups/powerup_icon_disappear") as GameObject;
    }

    public GameObject GetShuffleButton()
    {
        return Resources.Load("Prefab/shuffle") as GameObject;
    }

    public GameObject GetCrossBombButton()
    {
        return Resources.Load("Prefab/row_bomb") as GameObject;
    }

    public GameObject GetHurryUp()
    {
        return Resources.Load("Prefab/HurryUp") as GameObject;
    }

    public GameObject GetMenuBase()
    {
        return Resources.Load("Prefab/Menu_Base") as GameObject;
    }

    public GameObject GetMenuOptions()
    {
        return Resources.Load("Prefab/Menu_Options") as GameObject;
    }

    public GameObject GetDrabenexPage()
    {
        return Resources.Load("Prefab/Menu_Magatouch") as GameObject;
    }

    public GameObject GetTimerBonus()
    {
        return m_TimerBonus;
    }

    public GameObject GetFinalFanFare()
    {
        return Resources.Load("Prefab/fanfare_all_clear_level12") as GameObject;
    }

    public GameObject GetPushWarning()
    {
        return m_PushWarning;
    }

    public GameObject GetCrossBombBonus()
    {
        return Resources.Load("Prefab/cross_bomb_bonus") as GameObject;
    }

    public GameObject GetShuffleBonus()
    {
        return Resources.Load("Prefab/shuffle_bonus") as GameObject;
    }

    public GameObject GetExitPrompt()
    {
        return Resources.Load("Prefab/ExitPrompt") as GameObject;
    }

    /// <summary>
    /// Loads the same "Prefab/ExitPrompt" resource as GetExitPrompt.
    /// </summary>
    public GameObject GetShowLeaderboards()
    {
        return Resources.Load("Prefab/ExitPrompt") as GameObject;
    }

    public ManagerBoard GetBoardManager()
    {
        return m_BoardManager;
    }

    /// <summary>
    /// Sets the flag one way only; later EasterTime messages leave it true.
    /// </summary>
    private void EasterTime()
    {
        m_ZombieHump = true;
    }

    public bool GetZombieHump()
    {
        return m_ZombieHump;
    }
}
