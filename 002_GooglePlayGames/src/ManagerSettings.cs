/*
 * Runs the settings menu. OptionsClicked spawns the menu base with its back button input disabled.
 * When MenuBaseUp arrives, the options panel is spawned inside help_box, its toggles are set and
 * the back button is enabled. Music and sound flags are loaded from CrossPlatformData in
 * StartOnScreen, applied to the audio manager and saved again on each toggle. StartOnScreen must
 * come before OptionsClicked because it sets m_GameVar. Entering credits disables the panel's
 * buttons, and leaving starts a half-second countdown in Update before they are enabled again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ManagerSettings : MonoBehaviour {

    private bool m_EnableMusic = true;
    private bool m_EnableSounds = true;
    /// <summary>
    /// Static, so other code can read it through GetIsInSettings without an instance.
    /// </summary>
    private static bool m_InSettings = false;
    private bool m_DelayInput = false;
    private float m_DelayTime = 0.5f;
    private GameObject m_MenuBase;
    private GameObject m_MenuOptions;
    private Transform m_BackButton;
    private static ManagerSettings m_Instance = null;
    NotificationCenter m_Notification;
    GameVariables m_GameVar;

    /// <summary>
    /// Finds the helper object by name on the first call and caches its component. A missing object
    /// or component goes to Error_Shutdown.
    /// </summary>
    public static ManagerSettings GetInstance() {
        if(null == m_Instance) {
            GameObject vHelper = GameObject.Find("iPadHelper_object");
            if(null == vHelper) {
                GameHelper.GetInstance().Error_Shutdown("no ipad helper object");
            }
            m_Instance = vHelper.GetComponent <ManagerSettings>();
        }
        if(null == m_Instance) {
            GameHelper.GetInstance().Error_Shutdown("no Settings Manager script on helper object");
        }
        return m_Instance;
    }
    public static bool GetIsInSettings() {
        return m_InSettings;
    }
    void Awake() {
        m_Notification = NotificationCenter.DefaultCenter();
        m_Notification.AddObserver(this.gameObject, "OptionsClicked");
        m_Notification.AddObserver(this.gameObject, "LeaveSettingsClicked");
        m_Notification.AddObserver(this.gameObject, "ShowCreditsClicked");
        m_Notification.AddObserver(this.gameObject, "BackClicked");
        m_Notification.AddObserver(this.gameObject, "MenuBaseUp");
        m_Notification.AddObserver(this.gameObject, "MenuBaseDown");
        m_Notification.AddObserver(this.gameObject, "ToggleMusicClicked");
        m_Notification.AddObserver(this.gameObject, "ToggleSoundsClicked");
        m_Notification.AddObserver(this.gameObject, "StartOnScreen");
        m_Notification.AddObserver(this.gameObject, "GoingIntoCredits");
        m_Notification.AddObserver(this.gameObject, "LeavingCredits");
    }
    void Update() {
        if(m_DelayInput) {
            // Counts down while a delay is pending. At 60 fps this is about 30 frames of 0.0167 s,
            // after which the timer resets to 0.5 for the next use.
            m_DelayTime -= Time.deltaTime;
            if(m_DelayTime <= 0f) {
                m_DelayInput = false;
                m_DelayTime = 0.5f;
                EnableInput();
            }
        }
    }
    void StartOnScreen() {
        m_GameVar = GameVariables.GetInstance();
        CrossPlatformData vCross = CrossPlatformData.GetInstance();
        m_EnableMusic = vCross.GetBoolData(CrossPlatformData.DataNamespace.Current,"MusicSetting",0,true);
        m_EnableSounds = vCross.GetBoolData(CrossPlatformData.DataNamespace.Current, "SoundSetting", 0, true);

        // Only disabled settings are pushed to the audio manager. Enabled ones are left as the
        // audio manager already has them.
        if(!m_EnableMusic) {
            JALBEVIOAudioManager.GetInstance().EnableMusic(false);
        }
        if(!m_EnableSounds) {
            JALBEVIOAudioManager.GetInstance().EnableSFX(false);
        }
    }
    void OptionsClicked() {
        m_InSettings = true;
        m_MenuBase = Instantiate(m_GameVar.GetMenuBase()) as GameObject;
        if(m_MenuBase) {
            m_BackButton = m_MenuBase.transform.FindChild("help_box/Resume");
            if(m_BackButton) {
                // The back button stays unusable until MenuBaseUp, so it cannot be pressed while
                // the menu is animating in.
                m_BackButton.GetComponent<ButtonScript3D>().DisableInput();
            }
        }
        JALBEVIOAudioManager.GetInstance().PlayClip("HelpSlideIn", 0.7f,false,false);
    }
    void MenuBaseUp() {
        // MenuBaseUp is also posted for other menus, and this check makes the handler ignore them.
        if(!m_InSettings) {
            return;
        }
        m_MenuOptions = Instantiate(m_GameVar.GetMenuOptions()) as GameObject;
        Transform vHelpBox = m_MenuBase.transform.Find("help_box");
        // Parenting the panel to help_box and matching its position makes the panel move with the
        // base.
        m_MenuOptions.transform.parent = vHelpBox;
        m_MenuOptions.transform.position = vHelpBox.position;

        SetUpOldSettings();
        m_BackButton.GetComponent<ButtonScript3D>().EnableInput();
    }
    void ToggleMusicClicked() {
        // The click is heard only when sound effects are on.
        if(m_EnableSounds) {
            JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick",0.7f,false,false);
        }

        if(m_EnableMusic) {
            m_EnableMusic = false;
            JALBEVIOAudioManager.GetInstance().StopClip("Menu_musicloop");
            JALBEVIOAudioManager.GetInstance().EnableMusic(false);

            CrossPlatformData.GetInstance().SetBoolData(CrossPlatformData.DataNamespace.Current, m_EnableMusic, "MusicSetting", 0);
        }
        else {
            m_EnableMusic = true;
            JALBEVIOAudioManager.GetInstance().EnableMusic(true);

            CrossPlatformData.GetInstance().SetBoolData(CrossPlatformData.DataNamespace.Current, m_EnableMusic, "MusicSetting", 0);
            // The music loop is restarted only after music is re-enabled, because StopClip ended
            // it when music was turned off.
            JALBEVIOAudioManager.GetInstance().PlayClip("Menu_musicloop", 0.7f, false, true, false, true);
        }
    }
    void ToggleSoundsClicked() {
        if(m_EnableSounds) {
            m_EnableSounds = false;
            JALBEVIOAudioManager.GetInstance().EnableSFX(false);
            JALBEVIOAudioManager.GetInstance().StopClip("MenuIntro");

            CrossPlatformData.GetInstance().SetBoolData(CrossPlatformData.DataNamespace.Current, m_EnableSounds, "SoundSetting", 0);
        }
        else {
            m_EnableSounds = true;
            JALBEVIOAudioManager.GetInstance().EnableSFX(true);
            // The click plays after SFX are re-enabled, so the user hears it.
            JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick",0.7f,true,false);

            CrossPlatformData.GetInstance().SetBoolData(CrossPlatformData.DataNamespace.Current, m_EnableSounds, "SoundSetting", 0);
        }
    }
    void MenuBaseDown() {
        if(null != m_MenuOptions) {
            Destroy(m_MenuOptions);
            m_InSettings = false;
        }
    }
    void BackClicked() {
        // Posts LeftSettings once. A second press finds the flag cleared and does nothing.
        if(!m_InSettings) return;
        m_InSettings = false;
        m_Notification.PostNotification(null, "LeftSettings");
    }
    void ManageMonstersSettings() {
        if(m_MenuOptions) {
            Destroy(m_MenuOptions);
        }
    }
    void ShowCreditsClicked() {
        JALBEVIOAudioManager.GetInstance().PlayClip("ButtonClick", 0.7f, true, false);
        GoingIntoCredits();
        // The credits scene is loaded additively, so the menu stays loaded underneath.
        Application.LoadLevelAdditive("Credits");
    }

    /// <summary>
    /// Sets ToggleState to true when a setting is off and false when it is on, then applies it with
    /// ToggleButtonState. For example, sounds disabled gives true for the sounds toggle.
    /// </summary>
    void SetUpOldSettings() {
        Transform vSoundsToggle = m_MenuOptions.transform.FindChild("Toggle_Sounds");
        Transform vMusicToggle = m_MenuOptions.transform.FindChild("Toggle_Music");
        ButtonScript3D vSounds = vSoundsToggle.GetComponent<ButtonScript3D>();
        if(vSoundsToggle && !m_EnableSounds) {
            vSounds.ToggleState = true;
        }
        else {
            vSounds.ToggleState = false;
        }
        vSounds.ToggleButtonState();



        ButtonScript3D vMusic = vMusicToggle.GetComponent<ButtonScript3D>();
        if(vMusicToggle && !m_EnableMusic) {
            vMusic.ToggleState = true;
        }
        else {
            vMusic.ToggleState = false;
        }
        vMusic.ToggleButtonState();
    }

    void GoingIntoCredits() {
        // Depends on the options panel existing, as does EnableInput below.
        ButtonScript3D[] vAllButtons = m_MenuOptions.GetComponentsInChildren<ButtonScript3D>();
        for(int i = 0; i < vAllButtons.Length; ++i) {
            vAllButtons[i].DisableInput();
        }
    }

    void EnableInput() {
        ButtonScript3D[] vAllButtons = m_MenuOptions.GetComponentsInChildren<ButtonScript3D>();
        for(int i = 0; i < vAllButtons.Length; ++i) {
            vAllButtons[i].EnableInput();
        }
    }

    void LeavingCredits() {
        // Re-enabling is deferred to the Update countdown instead of happening at once.
        m_DelayInput = true;
    }

    public IEnumerator ShowWebpage(string WebpageToShow) {
        WWW TestConnection = new WWW("https://content.example/ipadcontent/photohunt/TestConnection.txt");
        yield return TestConnection;
    }
}
