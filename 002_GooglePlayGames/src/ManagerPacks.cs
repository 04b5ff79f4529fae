/*
 * Keeps a static flag for whether the pack manager is active and responds to three
 * NotificationCenter messages. Both manage-monsters messages play the button click sound and set
 * the flag, and BackClicked destroys m_ContentPage if it is set. The flag is static, so every
 * instance shares it, and GetInPackManager reads it without needing an instance.
 */
using UnityEngine;

public class ManagerPacks : MonoBehaviour
{
    #region Variable Declarations

    private static bool m_InPackManager = false;

    private NotificationCenter m_Notification;
    private GameObject m_ContentPage;

    public static bool GetInPackManager()
    {
        return m_InPackManager;
    }

    public static void SetInPackManager(bool _inPack)
    {
        m_InPackManager = _inPack;
    }

    #endregion Variable Declarations

    #region Unity Methods

    private void Awake()
    {
        m_Notification = NotificationCenter.DefaultCenter();
        m_Notification.AddObserver(gameObject, "ManageMonstersStore");
        m_Notification.AddObserver(gameObject, "ManageMonstersSettings");
        m_Notification.AddObserver(gameObject, "BackClicked");
    }

    #endregion Unity Methods

    #region Notification methods

    private void ManageMonstersStore()
    {
        SetUpManageContent();
    }

    private void ManageMonstersSettings()
    {
        SetUpManageContent();
    }

    /// <summary>
    /// Only destroys the page; m_InPackManager stays true until SetInPackManager(false) is called.
    /// </summary>
    private void BackClicked()
    {
        if (m_ContentPage)
        {
            Destroy(m_ContentPage);
        }
    }

    #endregion Notification methods

    #region Private Methods

    /// <summary>
    /// Shared by both manage-monsters messages, so they behave the same.
    /// </summary>
    private void SetUpManageContent()
    {
        JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f);
        m_InPackManager = true;
    }

    #endregion Private Methods
}
