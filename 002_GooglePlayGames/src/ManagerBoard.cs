/*
 * Runs a Unity grid puzzle board. It builds a row-major grid of slots with one extra top row for
 * monsters and spawns typed boxes and monsters from Resources prefabs. After each clear it lets
 * boxes fall, drops or buries monsters, and pulls columns toward the centre. DoneClearingBoxes
 * runs those passes in a fixed order, then posts notifications that end the round, report no moves
 * or no time, or give input back. Refills are planned by FindColorsLeftOnBoard, built into
 * m_vBoxesForFill by GetBoxesForBoard and pushed in from below by MoveBoardUp. Recursive searches
 * hand back their results through shared scratch fields, and each search resets its field before
 * it starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ManagerBoard : MonoBehaviour
{
    /// <summary>
    /// Step of one row, used to walk up a column in SearchForBoxToDrop.
    /// </summary>
    private const int ONE_SLOT = 1;
    /// <summary>
    /// Monster drop delay is 0.5 s plus a random whole number divided by 10.0. With seven monsters
    /// the number is 0 to 6, so each waits between 0.5 and 1.1 s.
    /// </summary>
    private const float m_InitailDelayForDrop = 0.5f;
    private const float m_InitialDelayAdjustment = 10.0f;
    /// <summary>
    /// Every slot in row-major order, so a slot's index is y * m_GridWidth + x. There are
    /// m_GridHeight + 1 rows, and the last row holds the monsters.
    /// </summary>
    private List<ManagerSlots> m_vSlots = new List<ManagerSlots>();
    /// <summary>
    /// Every live box, placed or still queued for a refill. CheckForAllClearBoxes tests this list
    /// for emptiness.
    /// </summary>
    List<ManagerBox> m_vBoxes = new List<ManagerBox>();
    /// <summary>
    /// Refill queue filled by GetBoxesForBoard. MoveUpNewBoxs always takes the front entry, so the
    /// list order decides which column each new box enters.
    /// </summary>
    List<ManagerBox> m_vBoxesForFill = new List<ManagerBox>();
    List<ManagerSlots> m_vSelected = new List<ManagerSlots>();
    List<Vector2> m_vSearchDirections = new List<Vector2>();
    /// <summary>
    /// Row y = 0, one slot per column, and index x is column x. Every column walk in this class
    /// starts from here and goes up.
    /// </summary>
    List<ManagerSlots> m_vBottomSlots = new List<ManagerSlots>();
    /// <summary>
    /// Bottom slots ordered from the centre outward, alternating right and left, so gaps are closed
    /// toward the middle.
    /// </summary>
    List<ManagerSlots> m_vShiftingSlots = new List<ManagerSlots>();
    /// <summary>
    /// Per column, how many boxes the next MoveBoardUp pushes in from below. FindColorsLeftOnBoard
    /// sets the counts.
    /// </summary>
    List<int> m_NumBoxSlotsPerColumn = new List<int>();
    List<int> m_BoxTypes = new List<int>();
    List<ManagerMonster> m_vMonsters = new List<ManagerMonster>();
    List<ManagerSlots> m_vCrossBombSlots = new List<ManagerSlots>();
    /// <summary>
    /// Distinct box types now on the board. FindColorsLeftOnBoard rebuilds the list, and refills
    /// choose their types from it.
    /// </summary>
    List<int> m_BoxTypesLeft = new List<int>();
    /// <summary>
    /// Distinct monster types that have fallen through the bottom row. MonsterKilled keeps each
    /// type in the list only once.
    /// </summary>
    List<int> m_MonsterTypesRemoved = new List<int>();
    private Vector2 m_Distance;
    //Is used as a helper to set up the game board.
    private GameObject m_StartingPos;
    //Is the prefab that holds the square around the game board.
    private GameObject m_SlotPrefab;
    private GameObject m_LevelBox;
    private int m_NumBoxesInSet;
    /// <summary>
    /// Awake fills m_BoxTypes with 0 up to this value minus one.
    /// </summary>
    private int m_NumBoxesPerSet = 24;
    /// <summary>
    /// Number of distinct box types in play. GetRandomBoxTypes raises any value below 2 to 2 before
    /// it uses it.
    /// </summary>
    private int m_NumCurrentLevelBoxes = 3;
    //Is used to check the size of the game board.
    private int m_GridWidth;
    private int m_GridHeight;
    /// <summary>
    /// Monsters buried during one DoneClearingBoxes pass. It is reset to zero after the
    /// four-monster achievement check.
    /// </summary>
    private int m_NumMonstersDropped;
    /// <summary>
    /// Highest y holding a box in an unbroken stack from the bottom. CheckSlotForHeight writes it
    /// and CheckForDanger reads it.
    /// </summary>
    private int m_HeighestBox;
    private bool m_ShowAdds = true;
    private GameHelper m_GameHelper;
    private GameVariables m_GameVars;
    /// <summary>
    /// m_BoxToDrop, m_MonsterToDrop, m_SlotToShift and m_SlotForMonster carry results out of the
    /// recursive searches to their callers.
    /// </summary>
    private ManagerBox m_BoxToDrop;
    private ManagerMonster m_MonsterToDrop;
    private ManagerSlots m_SlotToShift;
    private ManagerSlots m_SlotForMonster;
    private NotificationCenter m_Notification;
    private ManagerPowerUp m_PowerMan;
    private JALBEVIOAudioManager m_AudioMan;
    private ManagerRound m_RoundMan;
    /// <summary>
    /// Set while a bomb is resolving. On each branch where DoneClearingBoxes returns early for a
    /// bomb, it clears this flag.
    /// </summary>
    private bool m_BombGoingOff;
    private bool m_MovingBoxesDown;
    private bool m_MovingColumnOver;
    private bool m_RemovingBoxes;
    /// <summary>
    /// Set when a monster falls through the bottom row. It is read for achievements and, after
    /// round 8, to end play, then cleared.
    /// </summary>
    private bool m_MonsterDropped;
    /// <summary>
    /// Read from the round manager when play starts. In this mode monsters do not fall, the board
    /// never reports all monsters cleared, and refills follow different rules.
    /// </summary>
    private bool m_MadnessMode;
    private bool m_MadnessBust;
    private bool m_MadnessFinalPush;
    private bool m_MadnessHasPushedFinal;
    private bool m_HasShuffle;
    /// <summary>
    /// While true, DoneClearingBoxes returns at once. The RoundOver and NewRound notifications set
    /// and clear it.
    /// </summary>
    public bool m_RoundOver;
    /// <summary>
    /// Number of consecutive monster types used per board. NextRound adds one, and CreateMonsters
    /// resets it to 2 when the monster set advances.
    /// </summary>
    private int m_MonstersPerLevel = 2;

    private string m_PackName;

    /// <summary>
    /// First monster prefab number of the current set. It advances by 4 on rounds 4, 7, 10 and so
    /// on.
    /// </summary>
    private int m_StartingMonsterIndex;
    /// <summary>
    /// First of the six box types the current rounds draw from. It advances by 6 on the same rounds
    /// as the monster set.
    /// </summary>
    private int m_StartingBoxIndex;

    public List<ManagerSlots> GetSelected() {
        return m_vSelected;
    }

    public void SetSelected(List<ManagerSlots> _selected) {
        m_vSelected = _selected;
    }

    public List<ManagerBox> GetBoxes()
    {
        return m_vBoxes;
    }

    public void SetBoxes(List<ManagerBox> _boxes)
    {
        m_vBoxes = _boxes;
    }

    public List<ManagerSlots> GetSlots()
    {
        return m_vSlots;
    }

    public List<ManagerBox> GetBoxesToFill()
    {
        return m_vBoxesForFill;
    }

    public string GetPackName()
    {
        return m_PackName;
    }

    public void SetPackName(string _name)
    {
        m_PackName = _name;
    }

    public bool GetMadnessFinalPush()
    {
        return m_MadnessFinalPush;
    }

    public void SetMadnessFinalPush(bool _push)
    {
        m_MadnessFinalPush = _push;
    }

    public bool GetHasPushedFinal()
    {
        return m_MadnessHasPushedFinal;
    }

    public void SetHasPushedFinal(bool _pushed)
    {
        m_MadnessHasPushedFinal = _pushed;
    }

    public void SetMadnessBust(bool _bust)
    {
        m_MadnessBust = _bust;
    }
 
    /// <summary>
    /// Row-major index with no upper bound on y; GetSlot rejects indices past the end of the list.
    /// With width 7, (2, 3) gives 23.
    /// </summary>
    public int GetSlotIndex(int iX, int iY) {
        if (iX < 0 || iX >= m_GridWidth)
            return -1;

        if (iY < 0)
            return -1;

        return (iY * m_GridWidth + iX);
    }

    public ManagerSlots GetSlot(Vector2 vPos) {
        // The int casts truncate each coordinate toward zero.
        return GetSlot((int) vPos.x, (int) vPos.y);
    }

    //Is used to get the positioin over a certain spot on the game board.
    public ManagerSlots GetSlot(int iX, int iY) {
        // Off the board in any direction this returns null, and the column walks use that to stop.
        int iDest = GetSlotIndex(iX, iY);

        if (iDest < 0 || iDest >= m_vSlots.Count)
            return (null);

        return (m_vSlots[iDest]);
    }
    //Is used to get the positioin over a certain spot on the game board.
    public ManagerSlots GetMonsterSlot(int iX, int iY)
    {
        // Same bounds rules as GetSlot. The monster row is y = m_GridHeight.
        int iDest = GetMonsterSlotIndex(iX, iY);

        if (iDest < 0 || iDest >= m_vSlots.Count)
            return (null);

        return (m_vSlots[iDest]);
    }

    /// <summary>
    /// Gives the same index as GetSlotIndex.
    /// </summary>
    public int GetMonsterSlotIndex(int iX, int iY)
    {
        if (iX < 0 || iX >= m_GridWidth)
            return (-1);

        if (iY < 0)
            return (-1);

        return (iY * m_GridWidth + iX);
    }

    private void DebugKillMonsters()
    {
        Debug.LogWarning("Killing monsters");
        // Walking up each column, the lowest monster found is removed. DoneClearingBoxes then runs
        // once per removed monster.
        for (int i = 0; i < m_vBottomSlots.Count; ++i)
            DebugSubKillMonsters(m_vBottomSlots[i]);
    }

    private void DebugSubKillMonsters(ManagerSlots _currentSlot)
    {
        if (null == _currentSlot)
            return;

        ManagerMonster monster = _currentSlot.GetMonster();
        
        if (null == monster)
        {
            DebugSubKillMonsters(GetSlot(_currentSlot.Get_iX(), _currentSlot.Get_iY() + 1));
            return;
        }
        else
        {
            _currentSlot.DropMonster();
            m_vMonsters.Remove(monster);
            monster.Fall();
            monster.DropDeadMonster();
            DoneClearingBoxes(false);
        }
    }

    private void DebugKillBoxes()
    {
        Debug.LogWarning("killing boxes");
         StartCoroutine(DebugKillBoxesFX());
    }

    private System.Collections.IEnumerator DebugKillBoxesFX()
    {
        // Goes one slot at a time with the smoke delay between slots, and turns the emitter off
        // after each wait.
        for (int i = 0; i < m_vSlots.Count; ++i)
        {
            m_vSlots[i].RemoveExtraBox();
            yield return new WaitForSeconds(m_GameVars.GetSmokeDelayBetweenBox());
            m_GameVars.GetBoxClearSmoke().particleEmitter.emit = false;
        }

        // With the boxes gone, DoneClearingBoxes reaches its all-clear checks.
        DoneClearingBoxes(false);
    }

    private void DebugShuffleBoxes()
    {
        ShuffleBoxes(true);
    }

    private void DebugClearType()
    {
        // -1 makes ClearAllOfType pick a random type that is still on the board.
        ClearAllOfType(-1);
    }

    private void DebugSpawnPowerUp()
    {
        m_PowerMan.Reset();
        GetMonsterForPowerUp();
    }

    private void DebugShowEndFX()
    {
        m_Notification.PostNotification(null, "ShowBonus");
    }

    private void Awake()
    {
        // Each observed name matches a method of the same name on this class.
        m_Notification = NotificationCenter.DefaultCenter();
        m_Notification.AddObserver(this.gameObject, "DebugKillMonsters");
        m_Notification.AddObserver(this.gameObject, "DebugKillBoxes");
        m_Notification.AddObserver(this.gameObject, "DebugShuffleBoxes");
        m_Notification.AddObserver(this.gameObject, "DebugClearType");
        m_Notification.AddObserver(this.gameObject, "DebugSpawnPowerUp");
        m_Notification.AddObserver(this.gameObject, "DebugShowEndFX");
        m_Notification.AddObserver(this.gameObject, "StartButtonPressed");
        m_Notification.AddObserver(this.gameObject, "NoShuffle");
        m_Notification.AddObserver(this.gameObject, "HasShuffle");
        m_Notification.AddObserver(this.gameObject, "NewRound");
        m_Notification.AddObserver(this.gameObject, "RoundOver");
        m_GameHelper = GameHelper.GetInstance();
        m_GameVars = GameVariables.GetInstance();
        m_PowerMan = ManagerPowerUp.GetInstance();
        m_AudioMan = JALBEVIOAudioManager.GetInstance();
       
        // Grid size and spacing are read here, before a StartButtonPressed notification builds the
        // board from them.
        m_GridWidth = m_GameVars.GetGridWidth();
        m_GridHeight = m_GameVars.GetGridHeight();
        m_Distance = m_GameVars.GetBoxDistance();
        m_SlotPrefab = m_GameVars.GetSlotPrefab();
        // The board root is moved to this helper object. If the helper is missing, the game shuts
        // down.
        m_StartingPos = GameObject.Find("helper_objects/board_start_pos");
        
        if (null == m_StartingPos)
            m_GameHelper.Error_Shutdown("no helper box in Create()");
        
        transform.position = m_StartingPos.transform.position;
        
        // One refill counter per column, all zero until FindColorsLeftOnBoard sets them.
        for (int i = 0; i < m_GridWidth; ++i)
            m_NumBoxSlotsPerColumn.Add(0);

        for (int i = 0; i < m_NumBoxesPerSet; ++i)
            m_BoxTypes.Add(i);
    }

    private void Start()
    {
        // The order is down, right, up, left. SubSearch starts at a random one of these and wraps
        // around.
        m_vSearchDirections.Add(new Vector2(0, -1));
        m_vSearchDirections.Add(new Vector2(1, 0));
        m_vSearchDirections.Add(new Vector2(0, 1));
        m_vSearchDirections.Add(new Vector2(-1, 0));
        m_RoundMan = ManagerRound.GetInstance();
    }

    private void StartButtonPressed()
    {
        // Create fills m_vSlots before SetUpBottomSlots reads row 0, and SetUpCenterSlots reads
        // m_vBottomSlots, so these calls must run in this order.
        m_MadnessMode = m_RoundMan.IsMadnessMode();
        Create();
        SetUpBottomSlots();
        SetUpCenterSlots();
    }

    /// <summary>
    /// Adds a slot for the purpose of bomb use
    /// Preconditions: 
    ///     _selectedSlot is a slot that must be added to the bomb group for use
    ///     it is also preformanging to ensure that the slot isnt already picked
    /// Postconditions:
    ///     adds the passed slot to the m_vSelected list for use on bomb compleation
    /// </summary>
    public void AddToSelectedForBomb(ManagerSlots _selectedSlot)
    {
        m_vSelected.Add(_selectedSlot);
    }

    /// <summary>
    /// Adds a passed list to the m_vSelected list for use on bomb commands
    /// 
    /// Preconditions:
    ///     _selectedSlot is a list of preselected slots, not matching currently for bomb use
    ///     useage is for for cross or lazer bomb use to increase the selected pool
    ///     
    /// Postconditions:
    ///     increases the m_vSelected list for use on the next current command 
    /// </summary>
    public void AddToSelectedForBomb(List<ManagerSlots> _selectedSlot)
    {
        // Appends the slots in the given order, without filtering duplicates.
        for (int i = 0; i < _selectedSlot.Count; ++i)
            m_vSelected.Add(_selectedSlot[i]);
    }

    private void SetUpBottomSlots()
    {
        for (int i = 0; i < m_GridWidth; ++i)
            m_vBottomSlots.Add(GetSlot(i, 0));

        if (m_vBottomSlots.Count < m_GridWidth)
            m_GameHelper.Error_Shutdown("couldnt get bottom boxes");
    }

    private void SetUpCenterSlots()
    {
        int iDest;
        
        // The step alternately adds and subtracts a growing number, so indices spread out from the
        // centre. Width 7 gives 3, 4, 2, 5, 1, 6, 0; width 8 gives 3, 4, 2, 5, 1, 6, 0, 7.
        iDest = (m_GridWidth - 1) / 2;
        for (int i = 0; i < m_GridWidth; ++i)
        {
            if (i % 2 > 0)
            {
                iDest += i;
                m_vShiftingSlots.Add(m_vBottomSlots[iDest]);
            }
            else
            {
                iDest -= i;
                m_vShiftingSlots.Add(m_vBottomSlots[iDest]);
            }    
        }

        if (m_vShiftingSlots.Count < m_GridWidth)
            m_GameHelper.Error_Shutdown("couldnt get all (or any) shifting boxes. size : " + m_vShiftingSlots.Count);
    }
    
    // Creates the game board.
    //Precondition: m_GridSize was called and specified the size of the game board.
    //Post condition: A grid around the game board was created with a slot in each grod space.
    private void Create()
    {
        // Cleared so type tracking starts fresh for the new board.
        m_BoxTypesLeft.Clear();

        if (null == m_SlotPrefab)
            m_GameHelper.Error_Shutdown("SLOT PREFAB IS NULL");
        
        //Creates the cube grid.
        Vector3 vOffset = m_StartingPos.transform.localPosition;
        
        // Spawn in the cubes for the grid.
        float zOffset = 0f;
        // Builds m_GridHeight + 1 rows; CreateMonsters places the monsters in the extra top row.
        for (int y = 0; y < (m_GridHeight + 1); ++y)
        {
            // zOffset grows more negative each row and is added to z once per slot, so z falls
            // from slot to slot. It drops by 0.1 per slot in the first row, 0.2 per slot in the
            // second row, and so on.
            zOffset -= .1f;
            for (int x = 0; x < m_GridWidth; ++x)
            {
                vOffset.x = x * m_Distance.x;
                vOffset.y = y * m_Distance.y;
                GameObject newObj = (GameObject)Instantiate(m_SlotPrefab, transform.position, Quaternion.identity);
                
                newObj.transform.parent = transform;
                vOffset.z += zOffset;
                newObj.transform.localPosition = vOffset;
                ManagerSlots script = newObj.GetComponent<ManagerSlots>();
                
                if (null == script)
                    m_GameHelper.Error_Shutdown("NO SLOTSCRIPT COMPONENT ON PREFAB");

                // x runs fastest in these loops, so each slot's list position equals y * width +
                // x.
                script.Set_iXiY(x, y);
                m_vSlots.Add(script);
            }
        }

        CreateBoxes();
        //Instantiate the blocks at the beginning of the level.
    }

    private void CreateBoxes()
    {
        int numToCreate;

        // Madness starts with five rows of boxes; otherwise the whole grid below the monster row
        // is counted. Width 7 and height 8 give 56.
        if (m_MadnessMode)
            numToCreate = 5 * m_GridWidth;
        else
            numToCreate = m_GridHeight * m_GridWidth;
        
        List<int> boxTypes = GetRandomBoxTypes(false);
        int createTotal = 0;
        int minPerType = GameVariables.GetInstance().GetMinBoxesPerType();
        // Each chosen type first gets minPerType boxes. With 3 types and a minimum of 4, 12 boxes
        // are made here and 44 of the 56 get random types. A negative remainder makes the next
        // loop do nothing.
        for (int i = 0; i < boxTypes.Count; ++i)
        {
            for (int j = 0; j < minPerType; ++j)
            {
                // CreateBox reaches no yield return on success, so the box is already in m_vBoxes
                // when this call returns. This method does not assign the boxes to slots.
                StartCoroutine("CreateBox", boxTypes[i]);
                createTotal++;
            }
        }
        
        numToCreate -= createTotal;
        
        for (int i = 0; i < numToCreate; ++i)
        {
            int current = UnityEngine.Random.Range(0, boxTypes.Count);
            StartCoroutine("CreateBox", boxTypes[current]);
        }
    }
    public void CreateMonsters()
    {
        m_vMonsters.Clear();
        
        ManagerSlots theSlot;

        GameObject newObj = null;
        
        // On rounds 4, 7, 10 and so on, (round - 1) % 3 is 0. The set then moves to the next four
        // monster prefabs and the number of types per board returns to 2.
        int curRound = ManagerRound.GetInstance().GetCurrentRound();
        int currentStartingMonster = m_StartingMonsterIndex;

        if ((curRound - 1) % 3 == 0 && curRound > 1)
        {
            m_StartingMonsterIndex += 4;
            currentStartingMonster = m_StartingMonsterIndex;
            m_MonstersPerLevel = 2;
        }

        // Places one monster per column in the top row, cycling through m_MonstersPerLevel
        // consecutive types. A start of 0 with 2 types over width 5 gives 0, 1, 0, 1, 0.
        for (int i = 0; i < m_GridWidth; ++i)
        {
            theSlot = GetMonsterSlot(i, m_GridHeight);

            m_GameHelper.Error_Assert(theSlot, "cant get slot for monster");

            // The monster row must hold no box.
            if (null != theSlot.GetBox())
                m_GameHelper.Error_Shutdown("slot has box cant fit monster slot already has box!");
            // Monster prefabs are loaded by number from Resources/DefaultMonsters.
            newObj = Instantiate(Resources.Load("DefaultMonsters/" + currentStartingMonster),
                transform.position, Quaternion.identity) as GameObject;

            m_GameHelper.Error_Assert(newObj, "NO monster PREFAB");
            newObj.transform.parent = transform;

            ManagerMonster newMonsterScript = newObj.GetComponent<ManagerMonster>();

            m_GameHelper.Error_Assert(newMonsterScript, "NO monster manager COMPONENT ON PREFAB");

            newMonsterScript.Create();

            Vector3 newMonsterPos = newMonsterScript.GetPosition();
            // Only x follows the slot, plus a configured offset; y and z keep the values the
            // monster set up in Create.
            newMonsterPos.x = theSlot.transform.localPosition.x + GameVariables.GetInstance().GetMonsterOffset().x;

            newMonsterScript.SetPosition(newMonsterPos);
            
            newMonsterScript.SetMonsterType(currentStartingMonster);

            newMonsterScript.Fall();
            newMonsterScript.DropMonsterInitial();

            theSlot.SetMonster(newMonsterScript);
            m_vMonsters.Add(newMonsterScript);

            currentStartingMonster++;

            if (currentStartingMonster >= m_StartingMonsterIndex + m_MonstersPerLevel)
            {
                currentStartingMonster = m_StartingMonsterIndex;
            }
        }

        // Every monster is placed before any timed drop starts, so all of them are in m_vMonsters
        // when the delays are drawn.
        DropInMonsters();
    }

    public void DropInMonsters()
    {
        for (int i = 0; i < m_vMonsters.Count; ++i)
        {
            // Delay indices can repeat, so several monsters may drop at the same moment.
            int delayValue = UnityEngine.Random.Range(0, m_vMonsters.Count);
            float delayAmount = m_InitailDelayForDrop + (delayValue/m_InitialDelayAdjustment);

            m_vMonsters[i].DropMonster(delayAmount);
        }
    }

    //Is used to clear a list of slots after the check.
    public void ClearSelection() {
        // Deselects each slot before emptying the list.
        foreach (ManagerSlots slot in m_vSelected) {
            slot.Select(false);
        }

        m_vSelected.Clear();
    }

    private List<int> GetRandomBoxTypes(bool _oneLeft)
    {
        // At least two types are always requested.
        if (m_NumCurrentLevelBoxes <= 1)
        {
            m_NumCurrentLevelBoxes = 2;
        }

        List<int> typesToLoadFrom = new List<int>();
        List<int> returnList = new List<int>();

        int curRounds = ManagerRound.GetInstance().GetCurrentRound();
        int rand = 0;

        // Except for refills, rounds 4, 7, 10 and so on move the window to the next six types.
        if ((curRounds - 1) % 3 == 0 && curRounds > 1 && !_oneLeft)
        {
            m_StartingBoxIndex += 6;
        }

        for (int i = m_StartingBoxIndex; i < m_StartingBoxIndex + 6; ++i)
        {
            typesToLoadFrom.Add(i);
        }

        // Refills pass true and keep the current type count. Otherwise the count comes from the
        // per-round table for normal or madness play, or is 6 past the end of that table.
        if (!_oneLeft)
        {

            int currentRound = m_RoundMan.GetCurrentRound() - 1;

            List<int> ourValues;
        
            if (m_MadnessMode)
                ourValues = m_GameVars.GetNumBoxesPerMadnessRound();
            else
                ourValues = m_GameVars.GetNumBoxesPerRound();
        
            if (currentRound < ourValues.Count)
            {
                m_NumCurrentLevelBoxes = ourValues[currentRound];
            }
            else
            {
                m_NumCurrentLevelBoxes = 6;
            }

        
        }

        // Draws without replacement, so the returned types are distinct. A window of 6 to 11 with
        // 3 types might give 9, 6, 11.
        for (int i = 0; i < m_NumCurrentLevelBoxes; ++i)
        {
            rand = UnityEngine.Random.Range(0, typesToLoadFrom.Count);
            returnList.Add(typesToLoadFrom[rand]);
            typesToLoadFrom.RemoveAt(rand);
            
        }

        if (returnList.Count < 2)
        {
            Debug.Log("not enough blocks : " + returnList.Count);
        }

        return returnList;
    }

    
    //Ran after we have finished all clearing
    public void DoneClearingBoxes(bool _bombUsed)
    {
        // Follow-up after any clear, bomb or debug removal. Boxes fall first so monster drops see
        // settled columns, then columns shift to the centre. After that the end conditions are
        // tested in order: monsters, boxes, time, moves. Only then is input given back. A round
        // already marked over makes the whole call a no-op.
        if (m_RoundOver)
        {
            return;
        }
        
        // Counted before ClearSelection empties the list, and used later for the power-up
        // threshold.
        int startClearingTotal = m_vSelected.Count;
        Debug.Log("num cleared : " + startClearingTotal);
        ClearSelection();
        
        CheckForBlocksToMoveDown();
        
        if (!m_MadnessMode)
        {
            // Monsters fall only in normal mode. Burying four or more in one pass adds progress to
            // an achievement.
            SearchForMonstersToDrop();
            if (m_NumMonstersDropped >= 4)
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.LEFT_FOUR_DEAD, 1);
            m_NumMonstersDropped = 0;
        }
        // Runs after the falls, so columns they emptied are filled from the side.
        CheckForBlocksToCenter();

        if (m_MadnessMode)
        {
            CheckForDanger();
            // In madness the round ends only when no boxes remain at all.
            if (CheckForAllClearBoxes())
            {
                m_Notification.PostNotification(null, "StopTimer");
                m_Notification.PostNotification(null, "DisableHelpExit");
                m_Notification.PostNotification(null, "DissableInput");
                m_Notification.PostNotification(null, "NoMoreBlocks");
                return;
            }
        }
        else if (CheckForAllClearMonsters())
        {
            // While a bomb is resolving, the end is left to a later call and the bomb flag is
            // consumed.
            if (m_BombGoingOff)
            {
                m_BombGoingOff = false;
                return;
            }
            m_Notification.PostNotification(null, "StopTimer");
            m_Notification.PostNotification(null, "DisableHelpExit");
            m_Notification.PostNotification(null, "DissableInput");

            // No boxes and no monsters means the board is clear. Bomb achievements apply when the
            // call came from a bomb clear (_bombUsed).
            if (CheckForAllClearBoxes())
            {
                if (_bombUsed && !m_MadnessMode)
                {
                    DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.BOMBITYVILLE_HORROR, 1);
                }

                if (_bombUsed && !m_MadnessMode && m_MonsterDropped)
                {
                    DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.DONT_HATE_DETONATE, 1);
                }
                m_Notification.PostNotification(null, "NoMoreBlocks");
                return;
            }

            if (_bombUsed && !m_MadnessMode && m_MonsterDropped)
            {
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.DONT_HATE_DETONATE, 1);
            }
            m_Notification.PostNotification(null, "NoMoreMonsters");
            return;
        }

        // Running out of time is checked before the move checks.
        if (ManagerTimer.GetInstance().GetTimeLeft() <= 0)
        {
            m_Notification.PostNotification(null, "StopTimer");
            NotificationCenter.DefaultCenter().PostNotification(null, "BoardOutOfTime");
            return;
        }
        else if (!CheckForMovesLeft())
        {
            // Here no two adjacent boxes share a type. Madness and normal play post different
            // notifications for this case.
            if (m_BombGoingOff)
            {
                m_BombGoingOff = false;
                return;
            }

            if (m_MadnessMode)
            {
                m_Notification.PostNotification(null, "NoMoreMovesTimer");
            }
            else
            {
                m_Notification.PostNotification(null, "NoMoreMoves");
                ManagerRound.GetInstance().NoMoreMoves();
            }
            
            m_MonsterDropped = false;
            return;
        }

        // This was a normal move: the upgrades manager is told, and a big enough clear outside
        // madness spawns a power-up.
        ManagerUpgrades.GetInstance().MoveMade();

        if (startClearingTotal >= m_GameVars.GetMinBoxesCleared() && !m_MadnessMode)
        {
            GetMonsterForPowerUp();            
        }

        if (m_BombGoingOff)
        {
            m_BombGoingOff = false;
            return;
        }
        
        // After round 8, burying a monster ends play by posting NoMoreMoves; otherwise input is
        // turned back on.
        if(m_MonsterDropped && m_RoundMan.GetCurrentRound() > 8)
        {
            m_Notification.PostNotification(null, "StopTimer");
            m_Notification.PostNotification(null, "DisableHelpExit");
            m_Notification.PostNotification(null, "DissableInput");
            m_Notification.PostNotification(null, "NoMoreMoves");
        }
        else
        {
            m_Notification.PostNotification(null, "EnableInput");
        }

        // Reset so the next move starts with no monster dropped.
        m_MonsterDropped = false;
    }

    private void CheckForBlocksToMoveDown()
    {
        // Each column is compacted starting from its bottom slot.
        for (int i = 0; i < m_vBottomSlots.Count; ++i)
            SearchForBoxToDrop(m_vBottomSlots[i]);

        if (m_MovingBoxesDown)
            m_MovingBoxesDown = false;
    }

    private void CheckForBlocksToCenter()
    {
        // The order of m_vShiftingSlots, from the centre outward, decides which gaps are filled
        // first.
        for (int i = 0; i < m_vShiftingSlots.Count; ++i)
            SearchForCollumsToMove(m_vShiftingSlots[i]);

        if (m_MovingColumnOver)
        {
            // Plays one sound per pass, however many columns moved.
            m_AudioMan.PlayClip("ColumnShift", .7f, true, false, false, false);
            m_MovingColumnOver = false;
        }
    }

    /// <summary>
    /// Decides whether the search grows into slot; vSlots holds the result collected so far.
    /// </summary>
    public delegate bool EvalSlot(ManagerSlots slot, List<ManagerSlots> vSlots);

    //Is used to search for a number of ManagerSlots from a give position.
    public void Search(ManagerSlots startSlot, List<ManagerSlots> vSlots, EvalSlot callback) {
        // Flood fill from startSlot, after clearing every slot's checked flag. The start slot is
        // always in the result. Each neighbour for which callback returns true is added and
        // searched from in turn.
        vSlots.Clear(); 

        foreach (ManagerSlots slot in m_vSlots)
            slot.SetChecked(false);

        SubSearch(startSlot, vSlots, callback);
    }

    private void SubSearch(ManagerSlots currentSlot, List<ManagerSlots> vSlots, EvalSlot callback) {
        vSlots.Add(currentSlot);
        currentSlot.SetChecked(true);

        ManagerSlots newSlot = null;
        // Each recursion starts at a random direction and tries the rest in order, so the order of
        // results varies from call to call.
        int iRand = UnityEngine.Random.Range(0, m_vSearchDirections.Count);

        for (int i = 0; i < m_vSearchDirections.Count; ++i) {
            newSlot = GetSlot(currentSlot.Get_iX() + (int)m_vSearchDirections[iRand].x, currentSlot.Get_iY() + (int)m_vSearchDirections[iRand].y);
        
            if (newSlot != null && !newSlot.GetChecked()) {
                // Marked before the callback runs, so a rejected slot is not tried again from
                // another neighbour during this search.
                newSlot.SetChecked(true);
            
                if (callback(newSlot, vSlots)) {
                    SubSearch(newSlot, vSlots, callback);
                }
            }

            iRand++;
            if (iRand >= m_vSearchDirections.Count)
                iRand = 0;
        }
    }

    private void SearchForBoxToDrop(ManagerSlots _currentSlot)
    {
        // Walks the column upward from this slot and pulls the nearest box above into each empty
        // slot. Box, empty, empty, box becomes box, box, empty, empty. The walk stops when nothing
        // is left above to pull.
        m_BoxToDrop = null;

        while (_currentSlot)
        {
            //if there isnt a box , get the next available and drop it down
            m_BoxToDrop = _currentSlot.GetBox();
            if (null == m_BoxToDrop)
            {
                SubSearchForBoxToDrop(_currentSlot);
                if (null == m_BoxToDrop)
                    return;

                // The box is assigned to its new slot first and then animated there.
                _currentSlot.SetBox(m_BoxToDrop);
                m_BoxToDrop.MoveBox();
                m_BoxToDrop = null;
            }

            _currentSlot = GetSlot(_currentSlot.Get_iX(), _currentSlot.Get_iY() + ONE_SLOT);
        }
    }


    /// <summary>
    /// SubSearchForBoxToDrop.
    /// Does a recursive search for the next available box to drop, starting at the passed slot then moving UP to the starting point
    /// _startSlot is the slot to being the search on :)
    /// </summary>
    /// <param name="_startSlot">_start slot.</param>
    private void SubSearchForBoxToDrop(ManagerSlots _startSlot)
    {
        //the slot that is over of the current for the search to happen
        ManagerSlots newSlot = GetSlot(_startSlot.Get_iX(), _startSlot.Get_iY() + 1);

        //check to make sure its not null
        if (null == newSlot)
            return;

        //grab the next box up, i
        ManagerBox newBox = newSlot.GetBox();

        //checks to see if the new box is empty, and will recursive search up until otherwise
        if (null == newBox)
        {
            // Slots without a box are skipped, including ones that hold only a monster, since only
            // GetBox is checked.
            SubSearchForBoxToDrop(newSlot);
            return;
        }

        //else it will wipe out the newSlots box, and set it to be the boxToDrop for moving down the line..
        newSlot.DropBox();
        // The box is taken out of its old slot and handed back through m_BoxToDrop.
        m_BoxToDrop = newBox;
        m_MovingBoxesDown = true;
    }

    /// <summary>
    /// searches the middle row to see if any of the monsters need to milled into the center
    /// _currentSlot is the current slot to check
    /// </summary>
    /// <param name="_currentSlot">_current slot.</param>
    private void SearchForCollumsToMove(ManagerSlots _currentSlot)
    {
        // Only an empty bottom slot pulls a column in, and then the nearest occupied column on the
        // outer side is shifted over whole. With width 5 and column 2 empty, the order is 2, 3, 1,
        // 4, 0. Column 3 moves into 2, then the newly empty column 3 pulls in column 4.
        m_SlotToShift = null;

        ManagerBox theBox = _currentSlot.GetBox();

        if (null == theBox)
            SubSearchForCollumsToMove(_currentSlot);

        if (null != m_SlotToShift)
            ShiftBoxesToCenter(_currentSlot.Get_iX());
    }

    /// <summary>
    /// Subs the search for collums to move.
    /// will check to see the direction it needs to head and recursive search until hit another monster
    /// _currentSlot is the current slot
    /// </summary>
    /// <param name="_currentSlot">_current slot.</param>
    private void SubSearchForCollumsToMove(ManagerSlots _currentSlot)
    {
        ManagerSlots nextSlot = null;
        // Columns with x >= width / 2 look right and the rest look left, so both sides move toward
        // the middle. With width 7, x 3 to 6 look right and 0 to 2 look left.
        if (_currentSlot.Get_iX() >= m_GridWidth >> 1)
        {
            //if its on the right side of the screen
            nextSlot = GetSlot(_currentSlot.Get_iX() + 1, _currentSlot.Get_iY());
            if (null == nextSlot)
                return;

            // Only bottom-row slots are examined here, so a column counts as empty when its bottom
            // slot has no box.
            if (null == nextSlot.GetBox())
            {
                SubSearchForCollumsToMove(nextSlot);
            }
            else
            {
                m_MovingColumnOver = true;
                m_SlotToShift = nextSlot;
            }
        }
        else
        {
            nextSlot = GetSlot(_currentSlot.Get_iX() - 1, _currentSlot.Get_iY());
            if (null == nextSlot)
                return;

            //if its on the left side if the screen
            if (null == nextSlot.GetBox())
            {
                SubSearchForCollumsToMove(nextSlot);
            }
            else
            {
                m_MovingColumnOver = true;
                m_SlotToShift = nextSlot;
            }
        }
    }

    /// <summary>
    /// ShiftBoxesToCenter.
    /// Will shift the boxes from one column to the other, used when a column is empty to move
    /// </summary>
    /// <param name="_destXPos">_dest X position.</param>
    private void ShiftBoxesToCenter(int _destXPos)
    {

        if (null == m_SlotToShift)
        {
            Debug.Log("shiftBoxesToCenter called with null slot to shift slot");
            return;
        }

        // Moves the source column row by row, including the monster row, into column _destXPos. It
        // stops at the first row holding neither a box nor a monster.
        int startXPos = m_SlotToShift.Get_iX();

        for (int i = 0; i <= m_GridHeight; ++i)
        {
            ManagerSlots shiftSlot = GetSlot(startXPos, i);
            if (null == shiftSlot)
                return;

            ManagerBox BoxToShift = shiftSlot.GetBox();
            ManagerMonster monsterToShift = shiftSlot.GetMonster();
            if (null == BoxToShift && null == monsterToShift)
                return;
            
            ManagerSlots destSlot = GetSlot(_destXPos, i);

            if (null == destSlot)
                return;

            // For a box the destination is set before the source is cleared; for a monster the
            // source is cleared first.
            if (BoxToShift)
            {
                destSlot.SetBox(BoxToShift);
                shiftSlot.DropBox();
                BoxToShift.MoveBox();
            }
            else if (monsterToShift)
            {
                shiftSlot.DropMonster();
                destSlot.SetMonster(monsterToShift);
                monsterToShift.ShiftMonster();
            }
        }

        m_SlotToShift = null;
    }

    /// <summary>
    /// CheckForPossibleMatches.
    /// Is used to check to see if there are any possible matches, returns false if null
    /// </summary>
    /// <returns><c>true</c>, if for possible matches was checked, <c>false</c> otherwise.</returns>
    public bool CheckForMovesLeft()
    {
        // Two orthogonally adjacent boxes of the same type count as a move, and the scan returns
        // at the first such pair. A board without boxes returns false.
        ManagerSlots newSlot = null;
        ManagerBox box;
        ManagerBox currentBox;
        
        foreach(ManagerSlots slot in m_vSlots)
        {
            currentBox = slot.GetBox();

            if (null == currentBox)
                continue;

            for (int j = 0; j < m_vSearchDirections.Count; ++j)
            {
                newSlot = GetSlot(slot.Get_iX() + (int)m_vSearchDirections[j].x, slot.Get_iY() + (int) m_vSearchDirections[j].y);
                if (null == newSlot)
                    continue;

                box = newSlot.GetBox();
                if (null == box)
                    continue;

                if (box.GetTypeIndex() == currentBox.GetTypeIndex())
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// FindColorsLeftOnBoard.
    /// Searches the board and finds the colors left on the board, used in the powerup swtich to 
    /// past the colors along with the number of blocks in the column, so new blocks can be passed to fill the board up to par
    /// </summary>
    public void FindColorsLeftOnBoard()
    {
        // Zeroes every column's refill count and rebuilds the type list. SearchForBoxType fills in
        // both during one bottom-up walk per column.
        for (int i = 0; i < m_NumBoxSlotsPerColumn.Count; ++i)
        {
            m_NumBoxSlotsPerColumn[i] = 0;
        }

        m_BoxTypesLeft.Clear();

        for (int i = 0; i < m_vBottomSlots.Count; ++i)
        {
            SearchForBoxType(m_vBottomSlots[i]);
        }

        // The distinct count becomes the type count for later refills. In madness, two or fewer
        // types starts the final push.
        m_NumCurrentLevelBoxes = m_BoxTypesLeft.Count;

        if (m_NumCurrentLevelBoxes <= 2 && m_MadnessMode)
        {
            m_MadnessFinalPush = true;
            m_Notification.PostNotification(null, "SetFinalLaunch");
        }
    }

    private void SearchForBoxType(ManagerSlots _currentSlot)
    {
        // Recurses up through the boxes. At the first empty slot it sets the column's refill count
        // and stops, so only the unbroken stack from the bottom is counted.
        if (null == _currentSlot)
            return;

        ManagerBox boxForType = null;
        boxForType = _currentSlot.GetBox();
        
        if (null == boxForType)
        {

            // The roll is in [0, total). In normal mode, a roll above the block chance in a column
            // with no monster gives that column no new boxes.
            int randomNumber = UnityEngine.Random.Range(0, m_GameVars.GetTotalPercentage());
            
            if (randomNumber > m_GameVars.GetChanceForBlocks() && !CheckColumnForMonster(_currentSlot.Get_iX()) && !m_MadnessMode)
            {
                return;
            }

            if (!m_MadnessMode)
            {
                // Normal refill size depends on the height of the first gap, and Random.Range
                // excludes its upper bound. With height 8 and after round 3, a gap at y 4 or lower
                // gives 3 or 4 boxes. A gap up to y 5 gives 2 or 3 (as do lower gaps in rounds 1
                // to 3), y 6 gives 1 or 2, and y 7 gives 1. A gap at y 8 leaves the count at 0.
                if (_currentSlot.Get_iY() <= m_GridHeight - 4 && m_RoundMan.GetCurrentRound() > 3)
                    m_NumBoxSlotsPerColumn[_currentSlot.Get_iX()] = UnityEngine.Random.Range(3, 5);
                else if (_currentSlot.Get_iY() <= m_GridHeight - 3)
                    m_NumBoxSlotsPerColumn[_currentSlot.Get_iX()] = UnityEngine.Random.Range(2, 4);
                else if (_currentSlot.Get_iY() <= m_GridHeight - 2)
                    m_NumBoxSlotsPerColumn[_currentSlot.Get_iX()] = UnityEngine.Random.Range(1, 3);
                else if (_currentSlot.Get_iY() <= m_GridHeight - 1)
                    m_NumBoxSlotsPerColumn[_currentSlot.Get_iX()] = 1;
            }
            else
            {
                // Madness always adds two rows, or one when the gap is in the monster row.
                m_NumBoxSlotsPerColumn[_currentSlot.Get_iX()] = 2;

                if (_currentSlot.Get_iY() == m_GridHeight)
                    m_NumBoxSlotsPerColumn[_currentSlot.Get_iX()] = 1;
            }

            return;
        }

        // Each type is listed only once.
        int typeForBox = boxForType.GetTypeIndex();

        if (!m_BoxTypesLeft.Contains(typeForBox))
            m_BoxTypesLeft.Add(typeForBox);

        SearchForBoxType(GetSlot(_currentSlot.Get_iX(), _currentSlot.Get_iY() + 1));
        
    }

    public void GetBoxesForBoard()
    {
        // Builds the refill queue. It makes sure at least two types are in play, then creates as
        // many boxes as the column counts add up to. Last it shuffles them and swaps out one box
        // so the first pushed row matches a box above it.
        m_vBoxesForFill.Clear();

        ManagerBox newBox = null;

        // With fewer than two types left, one more is added from the current six-type window. It
        // is never the type already on the board.
        if (m_BoxTypesLeft.Count < 2)
        {
            List<int> boxesPerRound = GetRandomBoxTypes(true);

            if (m_BoxTypesLeft.Count > 0)
            {
                boxesPerRound.Remove(m_BoxTypesLeft[0]);
            }

            if (boxesPerRound.Count < 1)
            {
                Debug.Log("No types");
            }
            
            m_BoxTypesLeft.Add(boxesPerRound[UnityEngine.Random.Range(0, boxesPerRound.Count)]);
        }

        int toBeFilledTotal = 0; 

        for (int i = 0; i < m_NumBoxSlotsPerColumn.Count; ++i)
        {
            toBeFilledTotal += m_NumBoxSlotsPerColumn[i];
        }

        int minPerType = m_GameVars.GetMinBoxesPerType();

        int currentType = 0;

        // Each type first gets up to minPerType boxes, and one box of a random type follows each
        // such run. The inner loop also advances i, so exactly toBeFilledTotal boxes are made.
        // With 2 types, a minimum of 2 and a total of 6: A, A, random, B, B, random.
        for (int i = 0; i < toBeFilledTotal; ++i)
        {
            if (currentType < m_BoxTypesLeft.Count)
            {
                for (int j = 0; j < minPerType && i < toBeFilledTotal; ++j, ++i)
                {
                    StartCoroutine("CreateBox", m_BoxTypesLeft[currentType]);
                    // CreateBox finishes inside StartCoroutine, so the new box is the last element
                    // of the list.
                    newBox = m_vBoxes[m_vBoxes.Count - 1];
                    m_vBoxesForFill.Add(newBox);
                }
                currentType++;
            }

            if (i < toBeFilledTotal)
            {
                StartCoroutine("CreateBox", m_BoxTypesLeft[UnityEngine.Random.Range(0, m_BoxTypesLeft.Count)]);
                newBox = m_vBoxes[m_vBoxes.Count - 1];
                m_vBoxesForFill.Add(newBox);

            }
        }

        // The shuffle must run before PrepNewBoxesWithMatch, which picks one box by its position
        // in the queue.
        ShuffleNewBoxes();

        PrepNewBoxesWithMatch();
    }

    //check for game over but out of blocks
    private bool CheckForAllClearBoxes()
    {
        // Queued refill boxes are also in m_vBoxes, so this is true only when no box exists
        // anywhere.
        if (m_vBoxes.Count > 0) 
            return false;

        return true;
    }
    //check for round over
    public bool CheckForAllClearMonsters()
    {
        // Madness mode never reports the monsters cleared.
        if (m_vMonsters.Count > 0 || m_MadnessMode)
            return false;

        return true;
    }

    private System.Collections.IEnumerator CreateBox(int _type)
    {
        GameObject boxObject = null;
        
        // Boxes are loaded by type number from Resources/DefaultBoxes. A missing prefab is logged
        // and nothing is added to the list.
        if (m_PackName == null)
        {
            var t_box = Resources.Load("DefaultBoxes/" + _type) as GameObject;

            if (null == t_box)
            {
                Debug.Log("box type null, type : " + _type);
                yield break;
            }
          boxObject = Instantiate(t_box, transform.position, Quaternion.identity) as GameObject;          
        }
        
        boxObject.transform.parent = transform;
        
        ManagerBox boxComp = boxObject.GetComponent<ManagerBox>();
        m_GameHelper.Error_Assert(boxComp, "NO BOXSCRIPT COMPONENT ON PREFAB");

        boxComp.Create();
        boxComp.SetTypeIndex(_type);
        boxComp.SetStateNormal();
        
        // Callers find the new box at the end of m_vBoxes.
        m_vBoxes.Add(boxComp);
    }

    /// <summary>
    /// Used for when a bomb item is used:
    /// Takes in the _type of box and instantiates the box and returns it
    /// </summary>
    /// <param name="_type">_type.</param>
    public ManagerBox CreateBoxForBombFX(int _type)
    {
        // Unlike CreateBox, the box is neither parented to the board nor added to m_vBoxes; it is
        // only returned to the caller.
        GameObject newObj = null;

        newObj = (GameObject)Instantiate(Resources.Load("DefaultBoxes/" + _type), transform.position, Quaternion.identity);
        ManagerBox newBoxScript = newObj.GetComponent<ManagerBox>();
        m_GameHelper.Error_Assert(newBoxScript, "NO BOXSCRIPT COMPONENT ON PREFAB");
        
        newBoxScript.Create();
        newBoxScript.SetTypeIndex(_type);
        newBoxScript.SetStateNormal();

        return newBoxScript;
    }

    /// <summary>
    /// Starts the coroutine for the Moving board up function
    /// </summary>
    public void MoveBoardUp()
    {
        // Runs as a coroutine because it waits 0.6 s between rows.
        StartCoroutine(MovingBoardUp());
    }

    /// <summary>
    /// Moves the board up, and checks to make sure its not empty
    /// </summary>
    /// <returns>The board up.</returns>
    private System.Collections.IEnumerator MovingBoardUp()
    {
        // Pushes each column up by its refill count, one row per step. With counts 2, 0, 3 there
        // are three steps: column 0 rises twice and column 2 three times. The counters end below
        // zero until they are zeroed after the loop.
        NotificationCenter.DefaultCenter().PostNotification(null, "StartGroundFX");
        int t_loops = 0;
        
        
        for (int i = 0; i < m_NumBoxSlotsPerColumn.Count; ++i)
        {
            if (m_NumBoxSlotsPerColumn[i] > t_loops)
                t_loops = m_NumBoxSlotsPerColumn[i];
        }

        for (int i = 0; i < t_loops; ++i)
        {
            for (int j = 0; j < m_vBottomSlots.Count; ++j)
            {
                // The existing stack moves up before the next queued box enters the bottom slot.
                // Within each row, columns take boxes from m_vBoxesForFill in column order.
                if (m_NumBoxSlotsPerColumn[j] > 0)
                {
                    MoveCollumnUp(m_vBottomSlots[j]);
                    MoveUpNewBoxs(m_vBottomSlots[j]);
                }
                // Decremented even at zero, so a counter can go negative until the reset after the
                // loop.
                --m_NumBoxSlotsPerColumn[j];
            }

            m_AudioMan.PlayClip("BoxRow", .7f, true, false, false, false);
            yield return new WaitForSeconds(.6f);
        }

        // A madness bust stops here: the counts are not zeroed, the ground effect does not stop
        // and input is not restored. The MadnessBust notification takes over.
        if (m_MadnessBust)
        {
            m_MadnessBust = false;
            m_Notification.PostNotification(null, "MadnessBust");
            yield break;
        }

        for (int i = 0; i < m_NumBoxSlotsPerColumn.Count; ++i)
        {
            m_NumBoxSlotsPerColumn[i] = 0;
        }

        m_Notification.PostNotification(null, "StopGroundFX");
        
        // After the rise, madness rechecks stack heights and columns are pulled to the centre
        // before input, timer and help are restored.
        if (m_MadnessMode)
        {
            CheckForDanger();
        }

        CheckForBlocksToCenter();

        m_Notification.PostNotification(null, "EnableInput");
        m_Notification.PostNotification(null, "StartTimer");
        m_Notification.PostNotification(null, "EnableHelpExit");
    }

    private void MoveCollumnUp(ManagerSlots _currentSlot)
    {
        // Recurses to the top of the occupied stack first, so each slot above is vacated before
        // the one below moves into it. It stops at the first slot with neither a box nor a
        // monster. An occupied slot in the top row has no slot above, so it is not moved.
        if (null == _currentSlot)
            return;

        ManagerSlots aboveSlot = null;
        ManagerBox belowBox = _currentSlot.GetBox();
        ManagerMonster belowMonster = _currentSlot.GetMonster();
        
        //if its not clear, we need to move up
        if (null != belowBox || null != belowMonster)
        {
            //get the slot above
            aboveSlot = GetSlot(_currentSlot.Get_iX(), _currentSlot.Get_iY() + 1);
            MoveCollumnUp(aboveSlot);
        }

        if (null == aboveSlot)
            return;

		// A box is handed over with NewBox; a monster is cleared from this slot and then set in
		// the slot above.
		if (null != belowBox)
		{
			//we now have an empty slot above, and a the box to move up, this will move to a new slot and move it up
			aboveSlot.NewBox(belowBox);
			belowBox.RiseBox();
		}
		else if (null != belowMonster)
		{
			_currentSlot.DropMonster();
			aboveSlot.SetMonster(belowMonster);
			belowMonster.RiseMonster();
 
		}

    }

    /// <summary>
    /// Moves the up new boxes.
    /// will check to see how many boxes we need to move up after moving up the columns
    /// </summary>
    /// <param name="_currentSlot">_current slot.</param>
    private void MoveUpNewBoxs(ManagerSlots _currentSlot)
    {
        // Takes the front of the queue and places it in this column's bottom slot. The box keeps
        // its own y and z and takes the column's x.
        if (m_vBoxesForFill.Count < 1 || m_vBoxesForFill.Count <= 0)
            Debug.Log("trying to add more boxes then i have");

        ManagerBox boxToMove = m_vBoxesForFill[0];
        Vector3 tempPos = boxToMove.GetPosition();

        boxToMove.SetPosition(new Vector3(_currentSlot.transform.localPosition.x, tempPos.y, tempPos.z));

        boxToMove.RiseNewBox(0f);
        _currentSlot.NewBox(boxToMove);

        m_vBoxesForFill.RemoveAt(0);
    }

    /// <summary>
    /// Checks to see if we need to shift a box, before putting it on the board, this way are boards arnet brand new
    /// </summary>
    private void PrepNewBoxesWithMatch()
    {
        // Skipped during a madness bust.
        if (m_MadnessBust)
        {
            return;
        }

        // Finds the first column that gets refills and already has a bottom box. checkIndex counts
        // the refilled columns up to it. That is the queue position that enters this column's
        // bottom slot on the first rise, right under the current bottom box. With counts 1, 0, 2,
        // column 0 empty and a red box at the bottom of column 2, checkIndex is 1, so queue entry
        // 1 must be red.
        int lookIndex = -1;
        
        int checkIndex = -1;
        
        for (int i = 0; i < m_vBottomSlots.Count; ++i)
        {
            if (m_NumBoxSlotsPerColumn[i] > 0) 
                checkIndex++;

            if (null != m_vBottomSlots[i].GetBox() && m_NumBoxSlotsPerColumn[i] > 0)
            {
                lookIndex = i;
                break;
            }
        }
        
        
        if (checkIndex < 0 || lookIndex < 0)
        {
            Debug.LogWarning("index or count never set count : " + checkIndex + " index : " + lookIndex);
            for (int i = 0; i < m_NumBoxSlotsPerColumn.Count; ++i)
            {
                Debug.Log("number of slots per column : " + m_NumBoxSlotsPerColumn[i]);
                Debug.Log("Bottom slot box : " + m_vBottomSlots[i].GetBox());
            }

            Debug.LogWarning("done Outputting");
            return;
        }
        
        ManagerBox box = null;
        ManagerSlots compSlot = null;
        if (checkIndex >= m_vBoxesForFill.Count)
        {
            Debug.LogWarning("count is bigger then fill");
            return;
        }
        compSlot = m_vBottomSlots[lookIndex];
        if (null == compSlot)
        {
            Debug.LogWarning("cant get bottom slot");
            return;
        }

        box = compSlot.GetBox();
        if (null == box )
        {
            Debug.LogWarning("cant get slots box");
            return;
        }

        // Already the same type, so the pair exists and nothing changes.
        if (m_vBoxesForFill[checkIndex].GetTypeIndex() == box.GetTypeIndex())
        {
            return;
        }

        
        //box types are match... replace thte new box with another one...
        ManagerBox tempBox = m_vBoxesForFill[checkIndex];
        
        // The old box is removed from both lists and destroyed. Its replacement has the bottom
        // box's type and goes into the same queue position.
        m_vBoxes.Remove(tempBox);
        m_vBoxesForFill.Remove(tempBox);
        
        Destroy(tempBox.gameObject);
        
        StartCoroutine("CreateBox", box.GetTypeIndex());
        tempBox = m_vBoxes[m_vBoxes.Count - 1];
        
        if (checkIndex >= m_vBoxesForFill.Count)
            m_vBoxesForFill.Add(tempBox);
        else
            m_vBoxesForFill.Insert(checkIndex, tempBox);
    }

    /// <summary>
    /// Checks for monsters that need to drop down the board.
    /// </summary>
    private void SearchForMonstersToDrop()
    {
        // Each column is searched on its own, and both scratch fields are reset so one column's
        // gap is never used for another.
        for (int i = 0; i < m_vBottomSlots.Count; ++i)
        {
            m_SlotForMonster = null;
            m_MonsterToDrop = null;

            SubSearchForMonstersToDrop(m_vBottomSlots[i]);
        }
    }

    private void SubSearchForMonstersToDrop(ManagerSlots _currentSlot)
    {
        if (null == _currentSlot)
            return;

        // Walking stops at the first monster found, so at most one monster per column moves per
        // pass.
        ManagerMonster monster = _currentSlot.GetMonster();

        if (null == monster)
        {
            // Remembers the lowest slot with neither a box nor a monster.
            if (null == _currentSlot.GetBox() && null == m_SlotForMonster)
                m_SlotForMonster = _currentSlot;

            SubSearchForMonstersToDrop(GetSlot(_currentSlot.Get_iX(), _currentSlot.Get_iY() + 1));
        }
        else if (null != m_SlotForMonster)
        {
            //if the slot for monster is for the bottom row, then we just start the fall, but we 
            //need to keep the information for the monster DIEING (that his starfocking time to turn off)

            if (m_SlotForMonster.Get_iY() == 0)
            {
                // A gap in the bottom row means the monster falls out. It leaves its slot and the
                // list, and is counted for achievements and for DoneClearingBoxes.
                _currentSlot.DropMonster();
                MonsterKilled(monster.GetMonsterType());
                m_vMonsters.Remove(monster);
                monster.Fall();
                monster.DropDeadMonster();
                m_AudioMan.PlayClip("MonsterFallInGrave", .7f, false, false, false, false);
                DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.GRAVEYARD_SHIFT, 1);
                m_NumMonstersDropped++;
                m_MonsterDropped = true;
            }
            else
            {
                // Otherwise the monster moves into the lowest gap below it. With a box at y 0,
                // gaps at y 1 and 2 and a monster at y 3, the monster moves to y 1.
                _currentSlot.DropMonster();
                m_MonsterToDrop = monster;
                MoveMonsterDown();
            }
        }
    }

    /// <summary>
    /// Starts the function to move monster down
    /// </summary>
    private void MoveMonsterDown()
    {
        // Uses m_SlotForMonster and m_MonsterToDrop as set by SubSearchForMonstersToDrop.
        m_AudioMan.PlayClip("MonsterFall", .5f, false, false, false, false);
        m_SlotForMonster.SetMonster(m_MonsterToDrop);
        m_MonsterToDrop.DropMonster(0);
    }
    
    /// <summary>
    /// function to wipe out the box from the list, as its part of the sweep check
    /// </summary>
    /// <param name="_box">_box.</param>
    public void RemoveBoxFromList(ManagerBox _box)
    {
        // Only the list entry is removed; slots and game objects are left as they are.
        m_vBoxes.Remove(_box);
    }

    /// <summary>
    /// remove the power up on the board, wipes all the boxes of the board and clears all boxes
    /// from the list
    /// </summary>
    public void RemoveBoxesLeftOnBoard()
    {
        // Clears the slots one by one with smoke, and empties m_vBoxes only after the last slot.
        StartCoroutine(RemoveBoxesLeftFX());
    }

    private System.Collections.IEnumerator RemoveBoxesLeftFX()
    {
        for (int i = 0; i < m_vSlots.Count; ++i)
        {
            m_vSlots[i].RemoveExtraBox();
            yield return new WaitForSeconds(m_GameVars.GetSmokeDelayBetweenBox());
            m_GameVars.GetBoxClearSmoke().particleEmitter.emit = false;
        }
        m_vBoxes.Clear();
    }
    /// <summary>
    /// remove the power up on the board, wipes all the monsters of the board and clears all monsters
    /// from the list
    /// </summary>
    public void RemoveMonstersLeftOnBoard()
    {

        // Each monster is told its time is up before the list is emptied.
        for (int i = 0; i < m_vMonsters.Count; ++i)
        {
            m_vMonsters[i].TimeUpMonster();
        }

        m_vMonsters.Clear();
    }

    /// <summary>
    /// used for shuffling the boxes on the board when shuffle is used
    /// </summary>
    /// <param name="_durringGame"> boolean for during game called or session</param>
    public void ShuffleBoxes(bool _durringGame)
    {
        //Stop any type of animation from happening, making them locked in place to move
        for (int i = 0; i < m_vBoxes.Count; ++i)
        {
            // Stops every box animation so the boxes can be moved.
            m_vBoxes[i].BoxReset();
        }

        ClearSelection();

        List<ManagerBox> shuffleBoxes = new List<ManagerBox>();
        
        //save off the boxes in a temp list
        for (int i = 0; i < m_vBoxes.Count; ++i)
        {
            shuffleBoxes.Add(m_vBoxes[i]);
        }

        int shuffleIndex = 0;
        //now we need to clear the boxes from their previous slots
        int offest = m_GameVars.GetGridWidth();
        // Skips the top row, which is the last m_GridWidth slots. Each slot takes a random
        // remaining box. During play empty slots stay empty; otherwise slots fill from the bottom
        // row up until the boxes run out.
        for (int i = 0; i < m_vSlots.Count - offest; ++i)
        {
            if (shuffleBoxes.Count < 1)
                break;

            shuffleIndex = UnityEngine.Random.Range(0, shuffleBoxes.Count);
            // When the roll equals this slot's index, the same slot is tried again with a new
            // roll.
            if (i == shuffleIndex && i != shuffleBoxes.Count)
            {
                i--;//so it doesnt cause a conflict and index off on the top row
                continue;
            }

            if (null == m_vSlots[i].GetBox() && _durringGame)
            {
                continue;
            }

            m_vSlots[i].DropBox();
            m_vSlots[i].SetBox(shuffleBoxes[shuffleIndex]);
            shuffleBoxes[shuffleIndex].transform.parent = m_vSlots[i].transform;
            shuffleBoxes[shuffleIndex].MoveBox();
            shuffleBoxes.RemoveAt(shuffleIndex);                
        }

        // If the shuffle leaves no adjacent pair, FindShuffleMatch swaps one into place.
        if (!CheckForMovesLeft())
        {
            Debug.Log("no match found, making match");
            FindShuffleMatch();
        }
    }

    /// <summary>
    /// Is used to find a missing match that can be used for shuffling
    /// </summary>
    private void FindShuffleMatch()
    {
        
        // Takes the first slot whose box type appears elsewhere on the board. A box from one of
        // its occupied neighbours is then swapped with that other box, so two of the type become
        // adjacent. With red at (0, 0) and (4, 2) and blue at (0, 1), the blue and the far red
        // swap, putting reds at (0, 0) and (0, 1).
        ManagerSlots foundSlot = null;
        //find the first box type on the board
        int firstSlotIndex = 0;
        ManagerSlots nextMatch = null;

        for (firstSlotIndex = 0; firstSlotIndex < m_vSlots.Count; ++firstSlotIndex)
        {
            if (m_vSlots[firstSlotIndex].GetBox())
            {
                foundSlot = FindMatchingBoxType(firstSlotIndex);
                
                if (null != foundSlot)
                    break;
            }

        }
        
        // No type appears twice, so DoneClearingBoxes is left to report the outcome.
        if (firstSlotIndex >= m_vSlots.Count)
        {
            Debug.Log("cant find match to make");
            DoneClearingBoxes(false);
            return;
        }
        
        nextMatch = FindConnectingSlot(m_vSlots[firstSlotIndex]);

        if (null == nextMatch)
        {
            Debug.Log("cant find match next to slot");
            return;
        }

        ManagerBox boxOne = nextMatch.GetBox();
        ManagerBox boxTwo = foundSlot.GetBox();

        nextMatch.DropBox();
        foundSlot.DropBox();
        
        boxOne.transform.parent = foundSlot.transform;
        boxTwo.transform.parent = nextMatch.transform;
        
        foundSlot.SetBox(boxOne);
        nextMatch.SetBox(boxTwo);
        boxTwo.MoveBox();
        boxOne.MoveBox();

    }

    private ManagerSlots FindMatchingBoxType(int _startingSlot)
    {
        // Scans the whole board and returns the first other slot holding the same type, or null.
        if (_startingSlot >= m_vSlots.Count)
            return null;
        
        ManagerBox newMatch = m_vSlots[_startingSlot].GetBox();

        //if its null return null 
        if (null == newMatch)
        {
            return null;
        }
        ManagerBox boxToCheck = null;
        for (int i = 0; i < m_vSlots.Count; ++i)
        {
            
            if (i == _startingSlot)
            {
                continue;
            }
            boxToCheck = m_vSlots[i].GetBox();
            
            if (boxToCheck && newMatch.GetTypeIndex() == boxToCheck.GetTypeIndex())
            {
                return m_vSlots[i];
            }
        }
        return null;
    }

    private ManagerSlots FindConnectingSlot(ManagerSlots _slot)
    {
        //if the slot is null, return null.. immeaditaly
        if (null == _slot)
            return null;

        //validating the the slot isnt null
        ManagerSlots newSearchSlot = null;

        // Neighbours are tried in the order up, down, right, left; the first one holding a box is
        // returned.
        newSearchSlot = GetSlot(_slot.Get_iX(), _slot.Get_iY() + 1);
        if (newSearchSlot && newSearchSlot.GetBox())
            return newSearchSlot;

        newSearchSlot = GetSlot(_slot.Get_iX(), _slot.Get_iY() - 1);
        if (newSearchSlot && newSearchSlot.GetBox())
            return newSearchSlot;

        newSearchSlot = GetSlot(_slot.Get_iX() + 1, _slot.Get_iY());
        if (newSearchSlot && newSearchSlot.GetBox())
            return newSearchSlot;
        
        newSearchSlot = GetSlot(_slot.Get_iX() - 1, _slot.Get_iY());
        if (newSearchSlot && newSearchSlot.GetBox())
            return newSearchSlot;

        return null;
    }

    public void ShuffleNewBoxes()
    {
        if (m_vBoxesForFill.Count < 1)
        {
            return;
        }

        // Picking at random from a shrinking copy gives a uniform permutation, and the new list
        // replaces m_vBoxesForFill.
        List<ManagerBox> tempList = new List<ManagerBox>(m_vBoxesForFill);
        List<ManagerBox> newList = new List<ManagerBox>();
        while (tempList.Count > 0)
        {
            int shuffleIndex = UnityEngine.Random.Range(0, tempList.Count);
            newList.Add(tempList[shuffleIndex]);
            tempList.RemoveAt(shuffleIndex);
        }

        m_vBoxesForFill = newList;
    }

    public void NextRound()
    {
        // Each round adds one monster type per board, until CreateMonsters resets the count when
        // the set advances.
        m_MonsterDropped = false;
        m_MonstersPerLevel++;
            
        // When the round manager has no next round, the tally is shown and the board is left as it
        // is.
        if (!ManagerRound.GetInstance().MoveToNextRound())
        {
            Debug.Log("calling tally");
            NotificationCenter.DefaultCenter().PostNotification(null, "ShowTally");
            return;
        }
        
        transform.position = m_StartingPos.transform.position;

        int currentRound = ManagerRound.GetInstance().GetCurrentRound() - 1;

        List<int> ourValues;
        
        if (m_MadnessMode)
            ourValues = m_GameVars.GetNumBoxesPerMadnessRound();
        else
            ourValues = m_GameVars.GetNumBoxesPerRound();
        
        // The round index is zero-based here, and rounds past the end of the table use six types.
        if (currentRound < ourValues.Count)
        {
            m_NumCurrentLevelBoxes = ourValues[currentRound];
        }
        else
        {
            m_NumCurrentLevelBoxes = 6;
        }
        
        // New boxes are created into m_vBoxes before RiseNextRound is posted.
        CreateBoxes();
        
        NotificationCenter.DefaultCenter().PostNotification(null, "RiseNextRound");
    }

    public int GetRandomType()
    {
        FindColorsLeftOnBoard();

        // Random.Range(0, 0) returns 0, so with no types left this returns -1.
        int fetchType = UnityEngine.Random.Range(0, m_BoxTypesLeft.Count);
        
        if (fetchType >= m_BoxTypesLeft.Count)
            return -1;
        return m_BoxTypesLeft[fetchType];
    }

    public void ClearAllOfType(int _type)
    {
        int findingType;

        // -1 picks a random type still on the board.
        if (_type == -1)
        {
            FindColorsLeftOnBoard();

            findingType = m_BoxTypesLeft[UnityEngine.Random.Range(0, m_BoxTypesLeft.Count)];
        }
        else
        {
            findingType = _type;
        }
        
        List<ManagerSlots> foundSlots = new List<ManagerSlots>();

        for (int i = 0; i < m_vSlots.Count; ++i)
        {
            ManagerBox itsBox = m_vSlots[i].GetBox();
            
            if (null == itsBox)
                continue;
            
            if (itsBox.GetTypeIndex() != findingType)
                continue;

            foundSlots.Add(m_vSlots[i]);
        }

        StartCoroutine(ClearAllOfTypeFX(foundSlots));
    }

    
    private System.Collections.IEnumerator ClearAllOfTypeFX(List<ManagerSlots> t_slots)
    {
        int t_numBoxes = t_slots.Count;

        // Every box in the group gets the same value, looked up from the group size.
        int t_boxValue = ManagerScore.GetInstance().GetGroupValue(t_slots.Count);
        for (int i = 0; i < t_slots.Count; ++i)
        {
            t_slots[i].RemoveBox(t_boxValue);
            yield return new WaitForSeconds(m_GameVars.GetSmokeDelayBetweenBox());
            m_GameVars.GetBoxClearSmoke().particleEmitter.emit = false;
        }

        if (t_numBoxes > 0)
        {
            ManagerScore.GetInstance().UpdateBoxesScore(t_numBoxes);
        }
        
        // Passes true so the bomb achievements can apply, then refreshes the type list after the
        // clear.
        DoneClearingBoxes(true);

        FindColorsLeftOnBoard();
    }
    public void GetMonsterForPowerUp()
    {
        // At most one power-up is on screen at a time.
        if (m_PowerMan.IsPowerUpOnScreen())
        {
            Debug.Log("power up alread there");
            return;
        }
        ManagerMonster monsterToSpawn = null;

        // On round 3 a monster of type 2 is preferred if one is on the board; otherwise a monster
        // is picked at random.
        if (m_RoundMan.GetCurrentRound() == 3)
        {
            monsterToSpawn = m_vMonsters.Find((m) => { return m.GetMonsterType() == 2;});
        }

        if (null == monsterToSpawn)
        {
            monsterToSpawn = m_vMonsters[UnityEngine.Random.Range(0, m_vMonsters.Count)];
            m_GameHelper.Error_Assert(monsterToSpawn, "null monster was found in m_vMonsters");
        }

        // A dying monster gets no power-up, and no other monster is chosen in its place.
        if (!monsterToSpawn.GetIsMonsterDying())
        {
            monsterToSpawn.GetNewPowerUp();
        }
        else
        {
            Debug.Log("monster already dead");
        }        
    }

    public void HideBoard()
    {

        for (int i = 0; i < m_vMonsters.Count; ++i)
        {
            m_vMonsters[i].HideMonster();

        }

        for (int i = 0; i < m_vBoxes.Count; ++i)
        {
            m_vBoxes[i].HideBox();
        }
    }

    public void ShowBoard()
    {
        for (int i = 0; i < m_vMonsters.Count; ++i)
        {
            m_vMonsters[i].ShowMonster();
        }


        for (int i = 0; i < m_vBoxes.Count; ++i)
        {
            m_vBoxes[i].ShowBox();
        }
    }

    private bool CheckColumnForMonster(int _column)
    {
        ManagerSlots checker = null;

        // Scans rows 0 up to m_GridHeight - 1, so a monster in the top row is not counted.
        for(int i = 0;i < m_GridHeight;++i)
        {
            checker = GetSlot(_column, i);

            if (null == checker)
                continue;

            else if(checker.GetMonster() != null)
            {
                return true;
            }
        }
        return false;
    }

    public List<ManagerSlots> CrossBomb()
    {
        // The same list object is cleared and returned on every call.
        m_vCrossBombSlots.Clear();
        
        if (m_vSelected.Count < 1)
        {
            Debug.Log("cant use cross bomb with nothing selected");
            return m_vCrossBombSlots;
        }

        m_Notification.PostNotification(null, "DissableInput");
        
        ManagerSlots refSlot = m_vSelected[0];
        
        // Collects the four arms from the neighbours outward; the centre is already selected, so
        // each box is scored once.
        SubCrossBomb(GetSlot(refSlot.Get_iX() - 1, refSlot.Get_iY()),-1, 0);
        SubCrossBomb(GetSlot(refSlot.Get_iX(), refSlot.Get_iY() + 1),0, 1);
        SubCrossBomb(GetSlot(refSlot.Get_iX() + 1, refSlot.Get_iY()), 1, 0);
        SubCrossBomb(GetSlot(refSlot.Get_iX(), refSlot.Get_iY() - 1), 0, -1);
        

        return m_vCrossBombSlots;
    }

    private void SubCrossBomb(ManagerSlots _currentSlot, int _stepX, int _stepY)
    {
        if (null == _currentSlot)
            return;
        // Only slots holding a box are removed, so only they are scored.
        if (_currentSlot.GetBox() != null)
            m_vCrossBombSlots.Add(_currentSlot);

        ManagerSlots nextSlot = GetSlot(_currentSlot.Get_iX() + _stepX, _currentSlot.Get_iY() + _stepY);
        
        SubCrossBomb(nextSlot, _stepX, _stepY);
    }

    public int GetNumMonstersLeft()
    {
        return m_vMonsters.Count;
    }
    
    /// <summary>
    /// SettingOffBomb and DoneSettingOffBomb bracket a bomb. While the flag is set,
    /// DoneClearingBoxes returns early instead of ending the round or giving input back.
    /// </summary>
    public void SettingOffBomb()
    {
        m_BombGoingOff = true;
    }

    public void DoneSettingOffBomb()
    {
        m_BombGoingOff = false;
    }

    private void MonsterKilled(int _type)
    {
        // Keeps each type only once.
        if(m_MonsterTypesRemoved.Contains(_type))
            return;

        m_MonsterTypesRemoved.Add(_type);
    }

    public void RemovingBoxes()
    {
        m_RemovingBoxes = true;
    }

    public void DoneRemovingBoxes()
    {
        // Unlike ClearSelection, this empties the selection without deselecting the slots.
        m_vSelected.Clear();
        m_RemovingBoxes = false;
    }

    public bool GetIsRemovingBoxes()
    {
        return m_RemovingBoxes;
    }

    public List<ManagerSlots> GetBottomSlots()
    {
        return m_vBottomSlots;
    }
    private void CheckForDanger()
    {
        // Madness danger check: the tallest unbroken stack from the bottom decides the warning,
        // and a box at y 5 or higher turns it on.
        m_HeighestBox = 0;
        for (int i = 0; i < m_vBottomSlots.Count; ++i)
        {
            CheckSlotForHeight(m_vBottomSlots[i]);
        }

        if (m_HeighestBox > 4)
        {
            m_Notification.PostNotification(null, "TurnOnLazerWarning");
        }
        else
        {
            m_Notification.PostNotification(null, "TurnOffLazerWarning");
        }
    }

    private void CheckSlotForHeight(ManagerSlots _currentSlot)
    {
        if (null == _currentSlot)
            return;

        if (null == _currentSlot.GetBox())
            return;

        int height = _currentSlot.Get_iY();

        if (height > m_HeighestBox)
            m_HeighestBox = height;

        // Stops at the first slot without a box.
        CheckSlotForHeight(GetSlot(_currentSlot.Get_iX(), height + 1));
    }

    public bool GetShuffle()
    {
        return m_HasShuffle;
    }   

    private void NoShuffle()
    {
        m_HasShuffle = false;
    }

    private void HasShuffle()
    {
        m_HasShuffle = true;
    }

    private void RoundOver()
    {
        m_RoundOver = true;
    }

    private void NewRound()
    {
        m_RoundOver = false;
    }

    public void SetShowAds(bool _show)
    {
        m_ShowAdds = _show;
    }

    public bool GetShowAds()
    {
        return m_ShowAdds;
    }
}
