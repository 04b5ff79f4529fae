/*
 * Opens an info page and external links from menu notifications, and passes button input states on
 * to its own ButtonScript3D. Each link handler plays a click sound, then uses m_IsRunning so that
 * only one link opens until the launch completes. OpenWebpageForPlatform either calls OpenURL and
 * sets m_IsLaunched at once, or, for in-app links on iPhone, starts a coroutine that sets it after
 * a request finishes. LateUpdate then clears both flags. Observers are registered in Awake, but
 * the singletons are fetched in Start, so the handlers depend on Start having run.
 */
using UnityEngine;
using System.Collections;

public class DrabenexButton : MonoBehaviour {
    private const string URL_RATE_US = "market://details?id=com.gamestudio.g_monster_madness";
    private const string URL_MORE_GAMES = "http://www.amazon.com/gp/mas/dl/android?asin=B00O3GTP08&showAll=1";

    bool m_InDrabenex = false;
    GameObject m_DrabenexPage;
    NotificationCenter m_Notification;
    GameVariables m_GameVar;

    JALBEVIOAudioManager m_AudioMan;

    bool m_IsRunning = false;
    bool m_IsLaunched = false;

    void Awake() {
        m_Notification = NotificationCenter.DefaultCenter();
        m_Notification.AddObserver(this.gameObject, "DrabenexButtonClicked");
        m_Notification.AddObserver(this.gameObject, "EnableStartButtons");
        m_Notification.AddObserver(this.gameObject, "DisableStartButtons");
        m_Notification.AddObserver(this.gameObject, "MenuBaseUp");
        m_Notification.AddObserver(this.gameObject, "MenuBaseDown");
        m_Notification.AddObserver(this.gameObject, "FacebookLikeClicked");
        m_Notification.AddObserver(this.gameObject, "DrabenexWebClicked");
        m_Notification.AddObserver(this.gameObject, "MoreGamesClicked");
        m_Notification.AddObserver(this.gameObject, "GameCenterButtonClicked");
        m_Notification.AddObserver(this.gameObject, "StoreClicked");

        m_Notification.AddObserver(this.gameObject, "RateGameClicked");
    }

    /// <summary>
    /// The guard is released at the first LateUpdate after a launch, so further clicks in that
    /// frame still return early. On the coroutine path it stays set until the request completes.
    /// </summary>
    private void LateUpdate() {
        if (m_IsLaunched) {
            m_IsRunning = false;
            m_IsLaunched = false;
        }
    }

    void Start() {
        m_GameVar = GameVariables.GetInstance();
        m_AudioMan = JALBEVIOAudioManager.GetInstance();
    }

    /// <summary>
    /// Start buttons are disabled before the page is spawned, so the menu beneath cannot be tapped
    /// while the page is up.
    /// </summary>
    void DrabenexButtonClicked() {
        m_AudioMan.PlayClip("ButtonClick", 0.7f, true, false);
        m_InDrabenex = true;
        m_Notification.PostNotification(null, "DisableStartButtons");
        m_DrabenexPage = Instantiate(m_GameVar.GetDrabenexPage()) as GameObject;
        m_DrabenexPage.name = "MenuDrabenex";
        m_AudioMan.PlayClip("HelpSlideIn", 0.7f, false, false);
    }

    /// <summary>
    /// The button component is enabled but its input is turned off, so it shows yet ignores taps;
    /// StoreClicked reuses this.
    /// </summary>
    void GameCenterButtonClicked() {
        GetComponent<ButtonScript3D>().Enable();
        GetComponent<ButtonScript3D>().DisableInput();
    }

    void StoreClicked() {
        GameCenterButtonClicked();
    }

    void MenuBaseDown() {
        // MenuBaseDown is also posted for other menus, so the page is destroyed and the flag reset
        // only when this page exists.
        if(null != m_DrabenexPage) {
            Destroy(m_DrabenexPage);
            m_InDrabenex = false;
        }
    }

    void FacebookLikeClicked() {
        m_AudioMan.PlayClip("ButtonClick", 0.7f, true, false);
        // The click sound plays even when the guard makes the handler return.
        if (m_IsRunning) return;
        m_IsRunning = true;

        OpenWebpageForPlatform("https://www.facebook.com/gamestudio", false);
    }

    void DrabenexWebClicked() {
        m_AudioMan.PlayClip("ButtonClick", 0.7f, true, false);
        if(m_IsRunning) return;
        m_IsRunning = true;
        OpenWebpageForPlatform("http://www.gamestudio.example/", false);
    }

    void MoreGamesClicked() {
        m_AudioMan.PlayClip("ButtonClick", 0.7f, true, false);
        if(m_IsRunning) return;
        m_IsRunning = true;
        OpenWebpageForPlatform(URL_MORE_GAMES, true);
    }

    void RateGameClicked() {
        m_AudioMan.PlayClip("ButtonClick", 0.7f, true, false);
        if (m_IsRunning) return;
        m_IsRunning = true;
        OpenWebpageForPlatform(URL_RATE_US, true);
    }

    void OpenWebpageForPlatform(string url, bool useExternalBrowser) {
        // External links and every platform but iPhone go through OpenURL; on iPhone the in-app
        // route waits on the coroutine.
        if (useExternalBrowser || UnityEngine.Application.platform != RuntimePlatform.IPhonePlayer) {
            UnityEngine.Application.OpenURL(url);
            // Setting the flag here lets this frame's LateUpdate release the guard.
            m_IsLaunched = true;
        }
        else {
            StartCoroutine(ShowWebpage(url));
        }
    }

    void EnableStartButtons() {
        GetComponent<ButtonScript3D>().EnableInput();
    }

    void DisableStartButtons() {
        GetComponent<ButtonScript3D>().DisableInput();
    }
    /// <summary>
    /// Waits for the connection test request to end, whether or not it succeeded, and only then
    /// marks the launch done, which frees the guard.
    /// </summary>
    public IEnumerator ShowWebpage(string WebpageToShow) {
        WWW TestConnection = new WWW("https://content.example/ipadcontent/photohunt/TestConnection.txt");
        yield return TestConnection;
        m_IsLaunched = true;
    }
}
