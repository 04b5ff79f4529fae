/*
 * Passes parameterless calls on as notifications for start-button input and menu base up and down.
 * m_Notification is set in Start, so these calls need Start to have run.
 */
using UnityEngine;

public class iPadAnimationHelper : MonoBehaviour {
    NotificationCenter m_Notification;

    private void Start() {
        m_Notification = NotificationCenter.DefaultCenter();
    }

    void DisableGameCenterButtons() {
        m_Notification.PostNotification(null, "DisableStartButtons");
    }

    void EnableGameCenterButtons() {
        m_Notification.PostNotification(null, "EnableStartButtons");
    }

    void MenuBaseIntro() {
        m_Notification.PostNotification(null, "MenuBaseUp");
    }

    void MenuBaseOutro() {
        m_Notification.PostNotification(null, "MenuBaseDown");
    }
}
