/*
 * Manages one color-bomb power-up from spawn to detonation. SpawnPowerUp loads an icon prefab,
 * parents it under a given object and drops it with an iTween move. ActivatePowerUp swaps the icon
 * for a scene effect and starts a coroutine that picks a random box type, clears every box of that
 * type from the board and plays a box animation before tearing down. m_PowerUp, m_Effect and
 * m_CurrentPowerUp are shared across these steps, and Reset returns all three to idle, with -1
 * meaning nothing is in play. DestroyPowerUp is the other ending: it tells the icon's parent
 * monster to drop it. The class also creates the cross bomb and shuffle buttons on demand.
 */
using UnityEngine;
using System.Collections;

public class ManagerPowerUp : MonoBehaviour {
    //  singleton  //
    private static ManagerPowerUp m_Instance = null;
    /// <summary>
    /// Finds the component on the scene object "helper_objects" on the first call and caches it, so
    /// later calls return the cached instance. Error_Shutdown is called if the object or the
    /// component is missing.
    /// </summary>
    public static ManagerPowerUp GetInstance()
    {
        if(null == m_Instance)
        {
            GameObject t_managerObject = GameObject.Find("helper_objects");
            if(null == t_managerObject)
            {
                GameHelper.GetInstance().Error_Shutdown("no helper object");
            }
            m_Instance = t_managerObject.GetComponent<ManagerPowerUp>();
        }
        if(null == m_Instance)
        {
            GameHelper.GetInstance().Error_Shutdown("no power up Manager script on helper object");
        }
        return m_Instance;
    }
    //  end singleton  //
    
    private GameObject m_CrossBomb;
    private GameObject m_Shuffle;
    
    private int m_TotalWeight;
    /// <summary>
    /// Index of the power-up in play and the suffix of its prefab and effect paths. -1 means none,
    /// which is what IsPowerUpOnScreen tests.
    /// </summary>
    private int m_CurrentPowerUp = -1;
    
    private ManagerBoard m_Board;
    private GameVariables m_GameVar;
    private JALBEVIOAudioManager m_AudioMan;
    private ManagerRound m_RoundMan;
    
    private GameObject m_PowerUp;
    private GameObject m_Effect;
    
    void Start()
    {
        // Registers for the two notifications matched by ExitClicked and ResumeClicked below, then
        // caches the managers used by spawning and activation.
        NotificationCenter.DefaultCenter().AddObserver(this.gameObject, "ExitClicked");
        NotificationCenter.DefaultCenter().AddObserver(this.gameObject, "ResumeClicked");
        
        m_GameVar = GameVariables.GetInstance();
        m_Board = m_GameVar.GetBoardManager();
        
        m_AudioMan = JALBEVIOAudioManager.GetInstance();
        m_RoundMan = ManagerRound.GetInstance();
    }
    
    /// <summary>
    /// Returns true only when a new icon was created and started moving. Nothing spawns before
    /// round 3 or when the board reports no monsters, and in that case any current power-up is
    /// reset too. While one is in play the call is refused, so at most one exists at a time.
    /// </summary>
    public bool SpawnPowerUp(GameObject _parent)
    {
        if(m_Board.CheckForAllClearMonsters() || m_RoundMan.GetCurrentRound() < 3) //  make sure you cant get it if no monsters
        {
            Reset();
            return false;
        }
        
        if(m_CurrentPowerUp >= 0)
        {
            return false;
        }
                
        // Only index 0 is chosen here, so the icon path resolves to "Prefab/power_ups/icons/0".
        m_CurrentPowerUp = 0;
                            
        string t_path = "Prefab/power_ups/icons/" + m_CurrentPowerUp;
        GameObject t_power = Resources.Load(t_path) as GameObject;
            
        if(null == t_power)
        {
            Debug.LogError("cant load power up moving on : " + m_CurrentPowerUp);
            Reset();
            return false;
        }
        
        // move target out of extreme bottom
        Vector3 t_target = _parent.transform.localPosition;
        // Only the parent's z is kept from its local position. x is fixed at -64, y comes from the
        // game variables, and z is shifted by the box-clear offset.
        t_target.x = -64;
        
        t_target.y = m_GameVar.GetPowerUpSpawnHeight();



        t_target.z += m_GameVar.GetBoxClearZOffSet();
        
        m_PowerUp = Instantiate(t_power) as GameObject;
        if(null == m_PowerUp)
        {
            Debug.LogError("couldnt instatiate power up");
            Reset();
            return false;
        }
        

        // Parenting comes first so the localPosition below is taken in the parent's space.
        m_PowerUp.transform.parent = _parent.transform;
        m_PowerUp.transform.localPosition = t_target;
        
        m_AudioMan.PlayClip("BombIntro",0.7f,false,false,false,false);
        
        // Starts the drop to local y -60; see MovePowerUpDown.
        MovePowerUpDown();
        
        return true;
    }

    /// <summary>
    /// Destroys the icon but only deactivates the effect, because the effect is an existing scene
    /// object that ShowPowerUpEffects finds again next time. Each step checks for null, so it can
    /// be called when nothing is in play, and clearing the index lets SpawnPowerUp run again.
    /// </summary>
    public void Reset()
    {   
        if(m_PowerUp)
        {
            Destroy(m_PowerUp);
        }
        
        if(m_Effect)
        {
            m_Effect.SetActiveRecursively(false);
        }
        
        m_PowerUp = null;    
        m_Effect = null;
        m_CurrentPowerUp = -1;
    }
    
    #region Activating Power Up
   
    /// <summary>
    /// The activation prefab is loaded only to check that it exists. The effect actually shown is
    /// the scene child found by ShowPowerUpEffects. If the prefab is missing, the power-up is reset
    /// and no effect runs.
    /// </summary>
    public void ActivatePowerUp()
    {
        MovePowerUpDown();
                            
        string t_path = "Prefab/power_ups/activations/" + m_CurrentPowerUp;
        GameObject t_power = Resources.Load(t_path) as GameObject;
            
        if(null == t_power)
        {
            Debug.LogError("cant load power up activation moving on : " + m_CurrentPowerUp);
            Reset();
            return;
        }
        
        Destroy(m_PowerUp);
        
        ShowPowerUpEffects();
    }
    
    /// <summary>
    /// Looks under the scene object "power_ups" for the child "powerup_activations/&lt;index&gt;".
    /// It activates that child and stores it in m_Effect so the coroutine and Reset can switch it
    /// off. Any failed lookup resets the power-up instead.
    /// </summary>
    private void ShowPowerUpEffects()
    {
        // get the power up object
        GameObject t_power = GameObject.Find("power_ups");  
        if(null == t_power)
        {
            Reset();
            return;
        }
        
        // get the effect parent
        string t_path = "powerup_activations/" + m_CurrentPowerUp;
        Transform t_effect = t_power.transform.FindChild(t_path);

        if(null == t_effect)
        {
            Debug.LogError("cant load power up effect moving on : " + m_CurrentPowerUp);
            Reset();
            return;
        }
        
        m_Effect = t_effect.gameObject;

        m_Effect.SetActiveRecursively(true);

        // start setting off the effect
        PowerUpSetOff();
    }

    /// <summary>
    /// With no icon, or when the parent monster is already dying, it only resets. Otherwise it
    /// plays the destroy sound and spawns the destroy effect at the icon plus an offset. It then
    /// tells the monster to drop the power-up and idle, and resets.
    /// </summary>
    public void DestroyPowerUp()
    {
        if(null == m_PowerUp)
        {
            Reset();
            return;
        }
        // Assumes the icon's parent carries a ManagerMonster; Error_Assert reports it when absent.
        ManagerMonster t_monster = m_PowerUp.transform.parent.GetComponent<ManagerMonster>();
        GameHelper.GetInstance().Error_Assert(t_monster, "cant get monster parent");
        

        if(t_monster.GetIsMonsterDying())
        {
            Reset();
            return;
        }
        
        m_AudioMan.PlayClip("PowerUpDestroy",0.7f,false,false,false,false);
        
        // put effect instead of thingy
        Vector3 t_fxPos = m_PowerUp.transform.position + m_GameVar.GetPowerUpDestroyOffset();
        Instantiate(m_GameVar.GetPowerUpDestroy(),t_fxPos,Quaternion.identity);
        
        t_monster.DropPowerUp();
        t_monster.Idle();
        Reset();
    }
    
    public void PowerUpSetOff()
    {
        // Runs SetOffColorBombFX as a coroutine, so the effect plays out over several frames after
        // this returns.
        StartCoroutine(SetOffColorBombFX());
    }
    
    // Color Bomb Coroutines and Methods
    private IEnumerator SetOffColorBombFX()
    {
        // Timeline: wait 0.25 s, pick a type, clear it from the board, and build a box of that
        // type inside the effect. Then wait for the "color_bomb_box" clip minus 0.25 s, stop the
        // smoke emitter, wait 0.7 s more, hide the effect and reset.
        yield return new WaitForSeconds(0.25f);     //  wait for explosion to start
        
        // chose the color we are going to clear
        int t_type = m_Board.GetRandomType();
        // A negative type means the board gave no type to clear, so the effect is hidden and the
        // power-up ends without clearing anything.
        if(t_type < 0)
        {
            if(m_Effect)
            {
                m_Effect.SetActiveRecursively(false);
            }
            Reset();
            yield break;
        }
        
        // The bomb achievement only advances outside madness mode.
        if(!m_RoundMan.IsMadnessMode())
        {
            DrabenexAchievementManager.GetInstance().IncrementProgress(DrabenexAchievementManager.DrabenexAchievementId.BOMB_DIGGITY, 1);
        }
        
        m_AudioMan.PlayClip("Explosion",0.7f,false,false,false,false);
        
        m_Board.ClearAllOfType(t_type);
        
        // set up the box clear parent
        Transform t_boxParent = m_Effect.transform.FindChild("colorbomb_clear/Box");
        
        // spawn the formation
        GameObject boxObject = null;
        // The display box is loaded from "DefaultBoxes/<type>" only when the board has no pack
        // name.
        if (m_Board.GetPackName() == null)
        {
        	boxObject = (GameObject)Instantiate(Resources.Load("DefaultBoxes/" + t_type),transform.position,Quaternion.identity);
    	}
        ManagerBox boxComp = boxObject.GetComponent<ManagerBox>();
        GameHelper.GetInstance().Error_Assert(boxComp,"NO BOXSCRIPT COMPONENT ON PREFAB");
        // The box is created, given the cleared type and put in its normal state before being
        // placed, so it matches the type just removed.
        boxComp.Create();
        boxComp.SetTypeIndex(t_type);
        boxComp.SetStateNormal();
        
        if(boxComp)
        {
            // Placed at the origin of the effect's "colorbomb_clear/Box" node at a tenth of its
            // scale, so it follows that node's animation.
            boxComp.transform.parent = t_boxParent;
            boxComp.transform.localPosition = new Vector3(0f,0f,0f);
            boxComp.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
        }
        
        // start the effect
        yield return new WaitForSeconds(t_boxParent.animation.GetClip("color_bomb_box").length-0.25f);
        m_GameVar.GetBoxClearSmoke().particleEmitter.emit = false;
        
        // wait for the effect to end
        yield return new WaitForSeconds(0.7f);
        
        // The null check covers m_Effect having been cleared by Reset during the waits.
        if(m_Effect)
        {
            m_Effect.SetActiveRecursively(false);
        }
        
        Reset();
    }
    #endregion
    
    /// <summary>
    /// Moves the icon to local y -60 over 0.5 s at linear speed. On completion iTween calls
    /// KeepPowerUpInFront on this manager's object, because oncompletetarget points here rather
    /// than at the icon.
    /// </summary>
    private void MovePowerUpDown()
    {
        if(m_PowerUp)
        {
            iTween.MoveTo(m_PowerUp, iTween.Hash("time", .5f, "y", -60f, "easetype", iTween.EaseType.linear,
                "islocal", true, "oncomplete", "KeepPowerUpInFront", "oncompletetarget", gameObject));
        }
    }
    
    /// <summary>
    /// Keeps the icon's x and y and sets its world z to 10 less than its parent's. For example, a
    /// parent at z 50 puts the icon at z 40.
    /// </summary>
    private void KeepPowerUpInFront()
    {
        Vector3 t_position = m_PowerUp.transform.position;
        
        t_position.z = m_PowerUp.transform.parent.transform.position.z - 10;
        
        m_PowerUp.transform.position = t_position;
    }
    
    /// <summary>
    /// True from a successful spawn until the next Reset.
    /// </summary>
    public bool IsPowerUpOnScreen()
    {
        if(m_CurrentPowerUp < 0)
        {
            return false;
        }
        
        return true;
    }
    
    public int GetCurrentPowerUp()
    {
        return m_CurrentPowerUp;
    }
    
    /// <summary>
    /// Creates the button from the game variables on the first call only and reuses it afterwards.
    /// Every call then runs SetNumCrossBomb on its ButtonCrossBomb child.
    /// </summary>
    public void EarnedCrossBomb()
    {
        if(null == m_CrossBomb)
        {
            m_CrossBomb = Instantiate(m_GameVar.GetCrossBombButton()) as GameObject;
            GameHelper.GetInstance().Error_Assert(m_CrossBomb,"cant get cross bomb");
        }
        
        m_CrossBomb.GetComponentInChildren<ButtonCrossBomb>().SetNumCrossBomb();
    }
    
    /// <summary>
    /// Same pattern as EarnedCrossBomb: the shuffle button is built once, and each call runs
    /// SetShuffles on its ButtonShuffle child.
    /// </summary>
    public void EarnShuffle()
    {
        if(null == m_Shuffle)
        {
            m_Shuffle = Instantiate(m_GameVar.GetShuffleButton()) as GameObject;
            GameHelper.GetInstance().Error_Assert(m_Shuffle,"cant get Shuffle");
        }
        
        m_Shuffle.GetComponentInChildren<ButtonShuffle>().SetShuffles();
    }
    /// <summary>
    /// Only hides the icon, leaving it and the power-up state in place so ResumeClicked can show it
    /// again.
    /// </summary>
    private void ExitClicked()
    {
        if(m_PowerUp != null)
        {
            m_PowerUp.SetActive(false);
        }
    }
    private void ResumeClicked()
    {
        if(m_PowerUp != null)
        {
            m_PowerUp.SetActive(true);
        }
    }
}
