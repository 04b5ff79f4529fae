/*
 * Controls the social button on the start menu and its expandable panel of achievement and
 * leaderboard buttons, acting only on NotificationCenter messages. Awake registers the message
 * names, and Start finds the scene objects by name and sets the button icon to the Play Games
 * sprite. GameCenterButtonClicked toggles m_GameCenterExpanded and plays the intro or outro
 * animation to match. The other handlers turn input on or off for the three buttons, close the
 * panel, or open the Social achievements or leaderboard UI. m_ClickedFirst is cleared in
 * LateUpdate, so only one of those open requests gets through each frame.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour
{
    #region Variable Declarations

    private NotificationCenter m_Notification;
    private GameHelper m_Helper;

    private GameObject m_GameCenterButton;
    private GameObject m_GameCenterExpand;
    private GameObject m_GameCenterAchivements;
    private GameObject m_GameCenterLeaderBoards;
    /// <summary>
    /// True while the panel is open; the intro and outro animations are only played where this flag
    /// is flipped.
    /// </summary>
    private bool m_GameCenterExpanded;

    /// <summary>
    /// Set by either open handler and cleared at the end of the same frame in LateUpdate. A second
    /// open request in that frame is ignored.
    /// </summary>
    private bool m_ClickedFirst = false;

    #endregion Variable Declarations

    #region Unity Methods

    /// <summary>
    /// Registers in Awake, so this object is an observer before any Start method in the scene runs.
    /// </summary>
    private void Awake()
    {
        m_Notification = NotificationCenter.DefaultCenter();
        m_Notification.AddObserver(gameObject, "GameCenterLeaderBoardsClicked");
        m_Notification.AddObserver(gameObject, "GameCenterChallengesClilcked");
        m_Notification.AddObserver(gameObject, "GameCenterButtonClicked");
        m_Notification.AddObserver(gameObject, "EnableStartButtons");
        m_Notification.AddObserver(gameObject, "DisableStartButtons");
        m_Notification.AddObserver(gameObject, "GameCenterNotExpanded");
        m_Notification.AddObserver(gameObject, "StartButtonPressed");
        m_Notification.AddObserver(gameObject, "DrabenexButtonClicked");
        m_Notification.AddObserver(gameObject, "StoreClicked");
    }

    // Use this for initialization
    private void Start()
    {
        m_Helper = GameHelper.GetInstance();
        m_GameCenterButton = GameObject.Find("GameCenterButton");
        // Each Find is checked by Error_Assert. The icon is set only after the main button's
        // check, because SetGamePlatformIcon reads its children.
        m_Helper.Error_Assert(m_GameCenterButton, "Cant find game center expand button");
        SetGamePlatformIcon(m_GameCenterButton);
        m_GameCenterExpand = GameObject.Find("GameCenterExpand");
        m_Helper.Error_Assert(m_GameCenterExpand, "Cant find game center expand button");
        m_GameCenterAchivements = GameObject.Find("GCAchievements");
        m_Helper.Error_Assert(m_GameCenterAchivements, "Cant find game center achivements button");
        m_GameCenterLeaderBoards = GameObject.Find("GCLeaderboards");
        m_Helper.Error_Assert(m_GameCenterLeaderBoards, "Cant find game center leaderboards button");
    }

    private void LateUpdate()
    {
        if (m_ClickedFirst)
        {
            m_ClickedFirst = false;
        }
    }

    #endregion Unity Methods

    #region Private Methods

    private void SetGamePlatformIcon(GameObject gameButton)
    {
        // Needs a child named "Icon" that has a SpriteRenderer; the sprite is loaded from
        // Resources on each call.
        SpriteRenderer iconSprite = gameButton.transform.Find("Icon").GetComponent<SpriteRenderer>();
        iconSprite.sprite = Resources.Load<Sprite>("GameCenterIcons/PlayGames");
    }

    #endregion Private Methods

    #region Notification Methods

    /// <summary>
    /// Every call toggles the panel: a closed panel plays the intro and opens, and an open panel
    /// plays the outro and closes.
    /// </summary>
    private void GameCenterButtonClicked()
    {
        if (!m_GameCenterExpanded)
        {
            m_GameCenterExpanded = true;
            m_GameCenterExpand.animation.Play("GameCenterExpandIntro");
        }
        else
        {
            m_GameCenterExpanded = false;
            m_GameCenterExpand.animation.Play("GameCenterExpandOutro");
        }
    }

    private void EnableStartButtons()
    {
        m_GameCenterButton.GetComponent<ButtonScript3D>().EnableInput();
        m_GameCenterAchivements.GetComponent<ButtonScript3D>().EnableInput();
        m_GameCenterLeaderBoards.GetComponent<ButtonScript3D>().EnableInput();
    }

    private void DisableStartButtons()
    {
        m_GameCenterButton.GetComponent<ButtonScript3D>().DisableInput();
        m_GameCenterAchivements.GetComponent<ButtonScript3D>().DisableInput();
        m_GameCenterLeaderBoards.GetComponent<ButtonScript3D>().DisableInput();
    }

    /// <summary>
    /// Closes the panel only if it is open, so starting a game never plays the outro on a closed
    /// panel.
    /// </summary>
    private void StartButtonPressed()
    {
        if (m_GameCenterExpanded)
        {
            m_GameCenterExpanded = false;
            m_GameCenterExpand.animation.Play("GameCenterExpandOutro");
        }
    }

    /// <summary>
    /// Even with this name, the handler opens the achievements UI. It then calls the toggle, which
    /// closes the panel if it was open and opens it if it was closed.
    /// </summary>
    private void GameCenterChallengesClilcked()
    {
        if (m_ClickedFirst)
        {
            return;
        }

        m_ClickedFirst = true;
        JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f);
        Social.ShowAchievementsUI();
        GameCenterButtonClicked();
    }

    private void DrabenexButtonClicked()
    {
        // Shows or enables the button but keeps its input off, in that order.
        m_GameCenterButton.GetComponent<ButtonScript3D>().Enable();
        m_GameCenterButton.GetComponent<ButtonScript3D>().DisableInput();
    }

    private void StoreClicked()
    {
        // The store message gets the same button state as the DrabenexButtonClicked message.
        DrabenexButtonClicked();
    }

    private void GameCenterLeaderBoardsClicked()
    {
        if (m_ClickedFirst)
        {
            return;
        }

        m_ClickedFirst = true;
        JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f);
        // Same guard and toggle as the achievements handler, but it opens the leaderboard UI.
        Social.ShowLeaderboardUI();
        GameCenterButtonClicked();
    }

    #endregion Notification Methods
}
