/*
 * On BackClicked, plays a close sound and an outro, using the Animation clip when the menu is
 * parented and the Animator state otherwise. KillSelf enables the start buttons again and destroys
 * the parent or this object.
 */
using UnityEngine;

/// <summary>
/// Back handling for spawned menus; m_Dissabled makes the closing press work at most once for
/// each instance.
/// </summary>
public class MenuBase : MonoBehaviour {
    private bool m_Dissabled;

    private void Awake() {
        NotificationCenter.DefaultCenter().AddObserver(this.gameObject, "BackClicked");
    }

    public void BackClicked() {
        if(m_Dissabled) return;
        m_Dissabled = true;
        JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f, true, false);
        // When the pack manager is active, back only leaves it. The guard is reset so the next
        // press can close the menu.
        if(ManagerPacks.GetInPackManager()) {
            ManagerPacks.SetInPackManager(false);
            m_Dissabled = false;
            return;
        }
        if(transform.parent != null) {
            animation.Play("Menu_Base_outro");
        }
        else {
            GetComponent<Animator>().Play("AboutDrabenexOut");
        }
        JALBEVIOAudioManager.GetInstance().PlayClip("HelpSlideOut", 0.7f, false, false);
    }

    void KillSelf() {
        NotificationCenter.DefaultCenter().PostNotification(null, "EnableStartButtons");
        if(transform.parent != null) {
            Destroy(transform.parent.gameObject);
        }
        else {
            Destroy(transform.gameObject);
        }
    }
}
