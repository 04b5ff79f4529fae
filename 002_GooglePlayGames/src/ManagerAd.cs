/*
 * Decides which ads run and drives them. Start applies preferences saved by an earlier run, starts
 * downloading fresh XML preferences, queues the local house ads into the menu DrabenexAd and
 * requests a Google Mobile Ads interstitial. The download saves the new preferences. If server ads
 * are allowed, it also has AdImageCache fetch the ad images, which return through the
 * AdImagesLoaded notification and are queued as well. ExitToMenuWithInterstitial shows the
 * interstitial when it is allowed, loading the menu scene in the background and activating it once
 * the ad closes.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GoogleMobileAds.Api;

public class ManagerAd : MonoBehaviour
{
    /// <summary>
    /// Prefix under Resources that is joined with each local ad's imageUrl to load its sprite.
    /// </summary>
    private const string LOCAL_ADS_PATH = "DrabenexAds/AndroidImages/";

    public DrabenexAd MenuAd;

    private InterstitialAd interstitial;

    private AsyncOperation m_AsyncMenuScene;

    private string m_LocalAdsPath = "DrabenexAds/LocalAds";
    private string m_MenuSceneName = "MasterScene";
    /// <summary>
    /// In seconds. Start overwrites it with the value saved from the server response, if there is
    /// one.
    /// </summary>
    private int m_MinimumTimeBetweenAds = 240;

    /// <summary>
    /// PlayerPrefs keys. The ad-show time is stored as a string and parsed back by
    /// HasEnoughTimePassed.
    /// </summary>
    private static string AD_SHOW_TIME = "LAST AD SHOW TIME";
    private static string AD_VERSION = "AD VERSION";
    private static string GOOGLE_ADS_ENABLED = "GOOGLE ADS ENABLED";
    private static string LOCAL_ADS_ENABLED = "HOUSE ADS ENABLED";
    private static string SERVER_ADS_ENABLED = "SERVER ADS ENABLED";
    private static string MINIMUM_TIME_BETWEEN_ADS = "TIME BETWEEN ADS";
    private static string AD_PREFERENCES_URL = "https://adconfig.example/advertisements.xml";

    void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver( gameObject, "AdImagesLoaded" );
        NotificationCenter.DefaultCenter().AddObserver( gameObject, "ExitToMenuWithInterstitial" );

        // I am tempted to make the menu ad a completely standalone object where we don't have to reference it through the manager, we'll see.
        Transform adHolder = transform.Find("DrabenexAdHolder");
        MenuAd = adHolder != null ? adHolder.GetComponent<DrabenexAd>() : null;
        if( MenuAd == null )
        {
            Debug.Log( "No Drabenex Ad detected" );
            // Without the holder, nothing after this point runs: no preferences download and no
            // interstitial.
            return;
        }

        if( PlayerPrefs.HasKey( MINIMUM_TIME_BETWEEN_ADS ) )
        {
            m_MinimumTimeBetweenAds = PlayerPrefs.GetInt( MINIMUM_TIME_BETWEEN_ADS );
        }

        // Try to update our ad prefs
        LoadAdPreferences();

        List<HouseAd> localHouseAds = GetLocalHouseAds();
        if( LocalHouseAdsEnabled() && localHouseAds != null )
        {
            foreach( HouseAd ad in GetLocalHouseAds() )
            {
                MenuAd.AddAdToQueue( ad );
            }

        }
        // Destroy the ad if we don't have any local ads and we aren't supposed to see server ads
        else if( ServerHouseAdsEnabled() == false )
        {
            // Reached when local ads are off or missing and server ads are off, so nothing could
            // fill the menu ad.
            Destroy( MenuAd.gameObject );
        }

        // Google Ad Initialization
        if( GoogleAdsEnabled() )
        {
            RequestInterstitial();
        }
    }

    private List<HouseAd> GetLocalHouseAds()
    {
        // Local Ad Initialization
        var textFile = (TextAsset)Resources.Load( m_LocalAdsPath, typeof( TextAsset ) );
        if( textFile == null )
        {
            Debug.Log( "No config file in Resources/" + m_LocalAdsPath );
            return null;
        }

        XmlSerializer serializer = new XmlSerializer( typeof( LocalAds ) );
        StringReader reader = new StringReader( textFile.text );

        List<HouseAd> houseAds = ( (LocalAds)serializer.Deserialize( reader ) ).HouseAds;
        reader.Close();
        foreach( HouseAd ad in houseAds )
        {
            // For local ads, imageUrl is a Resources-relative name and not a URL. A missing sprite
            // leaves image null, and GetNextAd then skips that ad.
            ad.image = (Sprite)Resources.Load( LOCAL_ADS_PATH + ad.imageUrl, typeof( Sprite ) );
        }

        if( houseAds == null || houseAds.Count == 0 )
        {
            Debug.Log( "No local ads detected" );
        }

        return houseAds;
    }

    private void LoadAdPreferences()
    {
        WWW www = new WWW( AD_PREFERENCES_URL );
        StartCoroutine( GetAdPreferences( www ) );
    }

    private void QuitToMenu()
    {
        Application.LoadLevel( m_MenuSceneName );
    }

    private void ResetAdTime()
    {
        DateTime adTime = DateTime.Now;
        // Written with DateTime.ToString and read back with DateTime.Parse, both in the current
        // culture.
        PlayerPrefs.SetString( AD_SHOW_TIME, adTime.ToString() );
        PlayerPrefs.Save();
    }

    private void SaveAdPreferences( AdvertisementResponse response )
    {
        PlayerPrefs.SetInt( GOOGLE_ADS_ENABLED, response.showGoogleAds ? 1 : 0 );
        PlayerPrefs.SetInt( SERVER_ADS_ENABLED, response.showServerHouseAds ? 1 : 0 );
        PlayerPrefs.SetInt( LOCAL_ADS_ENABLED, response.showLocalHouseAds ? 1 : 0 );
        // These values are applied on the next Start, because this run has already read its
        // settings.
        PlayerPrefs.SetInt( MINIMUM_TIME_BETWEEN_ADS, response.timeBetweenAds );
        PlayerPrefs.SetInt( AD_VERSION, response.adVersion );
        PlayerPrefs.Save( );
    }

    private bool HasEnoughTimePassed()
    {
        if( PlayerPrefs.HasKey( AD_SHOW_TIME ) )
        {
            DateTime adTime = DateTime.Parse( PlayerPrefs.GetString( AD_SHOW_TIME ) );
            DateTime currentTime = DateTime.Now;
            // Example: with the default of 240, an ad shown 200 s ago gives false and one shown
            // 241 s ago gives true. If no time is stored, an ad is allowed.
            if( (currentTime - adTime).TotalSeconds > m_MinimumTimeBetweenAds )
            {
                return true;
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    private bool ServerHouseAdsEnabled()
    {
        // Each flag defaults to true until a server response has been saved.
        if( PlayerPrefs.HasKey( SERVER_ADS_ENABLED ) )
        {
            return PlayerPrefs.GetInt( SERVER_ADS_ENABLED ) == 1 ? true : false;
        }

        return true;
    }

    private bool LocalHouseAdsEnabled()
    {
        if( PlayerPrefs.HasKey( LOCAL_ADS_ENABLED ) )
        {
            return PlayerPrefs.GetInt( LOCAL_ADS_ENABLED ) == 1 ? true : false;
        }

        return true;
    }

    private bool GoogleAdsEnabled()
    {
        if( PlayerPrefs.HasKey( GOOGLE_ADS_ENABLED ) )
        {
            return PlayerPrefs.GetInt( GOOGLE_ADS_ENABLED ) == 1 ? true : false;
        }

        return true;
    }

    private bool ShouldUpdateAds( int serverAdVersion )
    {
        if( PlayerPrefs.HasKey( AD_VERSION ) )
        {
            return PlayerPrefs.GetInt( AD_VERSION ) < serverAdVersion ? true : false;
        }

        // If we don't have the ad version at all
        return true;
    }

    private IEnumerator GetAdPreferences( WWW www )
    {
        float elapsedTime = 0.0f;

        yield return www;

        // check for errors
        if( !string.IsNullOrEmpty( www.error ) || !www.isDone || www.text == null )
        {
            Debug.LogError( string.Format( "Failed to get Drabenex Ad Prefs :(\n{0}", www.error ) );
            // Any download failure ends the coroutine without saving, so the previous preferences
            // stay in effect.
            yield break;
        }

        XmlSerializer serializer = new XmlSerializer( typeof( AdvertisementResponse ) );
        // The text is passed through a stream so the XmlReader can be created with a null
        // XmlResolver, which turns off resolution of external resources.
        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter( stream );

        writer.Write( www.text );
        writer.Flush();
        stream.Position = 0;

        XmlReaderSettings readerSettings = new XmlReaderSettings();
        readerSettings.XmlResolver = null;
        AdvertisementResponse adResponse = ( (AdvertisementResponse)serializer.Deserialize( XmlReader.Create( stream, readerSettings ) ) );
        stream.Close();

        if( adResponse == null )
        {
            yield break;
        }

        // This check uses the previously saved flag, because SaveAdPreferences runs afterwards.
        // The fetch starts 3 s later.
        if( ServerHouseAdsEnabled() && MenuAd != null )
        {
            yield return new WaitForSeconds( 3 );
            StartCoroutine( AdImageCache.GetInstance().FetchImage( adResponse.houseAds ) );
        }

        // Runs only after the wait. If the object is destroyed in the meantime, the coroutine
        // stops and nothing is saved.
        SaveAdPreferences( adResponse );
    }

    private void AdImagesLoaded( Notification notification )
    {
        if( notification.data == null )
        {
            return;
        }

        // This is the HouseAd array that AdImageCache posts. Ads whose download failed are still
        // queued and are skipped at display time if they have no sprite.
        HouseAd[] ads = (HouseAd[])notification.data;
        if( ads == null || ads.Length <= 0 )
        {
            return;
        }

        foreach( HouseAd ad in ads )
        {
            if( MenuAd != null )
            {
                MenuAd.AddAdToQueue( ad );
            }
        }
    }

    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_AD_UNIT_ID";

        // Create an interstitial.
        interstitial = new InterstitialAd( adUnitId );

        // Register for ad events.
        interstitial.AdLoaded += InterstitialLoaded;
        interstitial.AdFailedToLoad += InterstitialFailedToLoad;
        interstitial.AdOpened += InterstitialOpened;
        interstitial.AdClosing += InterstitialClosing;
        interstitial.AdClosed += InterstitialClosed;
        interstitial.AdLeftApplication += InterstitialLeftApplication;

        // Load an interstitial ad.
        interstitial.LoadAd( CreateAdRequest() );
    }

    // Returns a default ad request.
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    private void ExitToMenuWithInterstitial()
    {
        // All four conditions must hold; otherwise the menu scene loads synchronously.
        if( interstitial != null && interstitial.IsLoaded() && HasEnoughTimePassed() && GoogleAdsEnabled() )
        {
            interstitial.Show();
            // The time is recorded when the ad is shown, which starts the minimum gap before the
            // next one.
            ResetAdTime();

            StartCoroutine( LoadMenuInBackground( m_MenuSceneName ) );
        }
        else
        {
            QuitToMenu();
        }
    }

    private IEnumerator LoadMenuInBackground( string menuSceneName )
    {
        Debug.LogWarning( "ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH" );
        m_AsyncMenuScene = Application.LoadLevelAsync( menuSceneName );
        // Activation is held back until InterstitialClosing sets it to true, so the menu appears
        // only after the ad.
        m_AsyncMenuScene.allowSceneActivation = false;
        yield return m_AsyncMenuScene;
    }

    public void LoadNewInterstitial()
	{
        // Each call creates a new InterstitialAd and subscribes the handlers again.
        RequestInterstitial();
	}

    #region Ad callback methods

    public void InterstitialLoaded( object sender, EventArgs args )
    {
        print( "InterstitialLoaded event received." );
    }

    public void InterstitialFailedToLoad( object sender, AdFailedToLoadEventArgs args )
    {
        print( "InterstitialFailedToLoad event received with message: " + args.Message );
    }

    public void InterstitialOpened( object sender, EventArgs args )
    {
        print( "InterstitialOpened event received" );
    }

    private void InterstitialClosing( object sender, EventArgs args )
    {
        // Releases the scene load held by LoadMenuInBackground. m_AsyncMenuScene is assigned only
        // there.
        m_AsyncMenuScene.allowSceneActivation = true;
    }

    public void InterstitialClosed( object sender, EventArgs args )
    {
        print( "InterstitialClosed event received" );
    }

    public void InterstitialLeftApplication( object sender, EventArgs args )
    {
        print( "InterstitialLeftApplication event received" );
    }

    #endregion
}
