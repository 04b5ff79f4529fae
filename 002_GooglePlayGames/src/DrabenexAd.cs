/*
 * Rotates house ads on a child sprite named DrabenexAdImage, fading between them and opening the
 * current ad's Android redirect URL on click. ManagerAd feeds ads in through AddAdToQueue. The
 * first ad starts the cycle: each crossfade swaps in the next sprite and schedules UpdateAd after
 * AdRefreshTime, so the rotation repeats. NotificationCenter messages toggle input and destroy the
 * object, while the intro and outro animations show and hide it. The data classes read from the
 * server XML and the local XML sit below.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

public class DrabenexAd : MonoBehaviour
{
    public float AdRefreshTime = 10.0f;

    private SpriteRenderer m_AdSpriteRenderer;

    /// <summary>
    /// Index of the ad on screen. GetNextAd moves it forward before showing, so with a single ad
    /// 0+1 passes the last index and wraps back to 0.
    /// </summary>
    private int m_CurrentAdIndex;

    private bool m_InputDisabled;

    private List<HouseAd> m_DrabenexAds = new List<HouseAd>();

    private bool isAllowedToShow = true;

    private void Awake()
    {
        // Each observed message name matches a private method below that handles it.
        NotificationCenter.DefaultCenter().AddObserver( gameObject, "EnableStartButtons" );
        NotificationCenter.DefaultCenter().AddObserver( gameObject, "DisableStartButtons" );
        NotificationCenter.DefaultCenter().AddObserver( gameObject, "ExitAdClicked" );
    }
    
    private void BeginAdCycle()
    {
        if(isAllowedToShow)
        {
            PlayIntroAnimation();
        }
        
        // GetNextAd reads this renderer's current sprite rect, so the child needs a sprite
        // assigned before the first crossfade.
        m_AdSpriteRenderer = transform.Find( "DrabenexAdImage" ).gameObject.GetComponent<SpriteRenderer>();
        if( m_AdSpriteRenderer == null )
        {
            Debug.Log( "There is no sprite renderer component on the Ad, please add one!" );
        }

        StartCoroutine( CrossfadeNewAd( false ) );
    }

    private void UpdateAd()
    {
        StartCoroutine( CrossfadeNewAd( true ) );
    }

    private void ExitAdClicked()
    {
        Destroy( gameObject );
    }
    
    /// <summary>
    /// Steps forward and wraps at the end until an ad yields a sprite, skipping ads that have
    /// neither an image nor a texture. New sprites are cut with the rect of the sprite currently
    /// shown.
    /// </summary>
    private Sprite GetNextAd()
    {
        Sprite newAd = null;
        while( newAd == null )
        {
            m_CurrentAdIndex = m_CurrentAdIndex + 1;
            if( m_CurrentAdIndex > m_DrabenexAds.Count - 1 )
            {
                m_CurrentAdIndex = 0;
            }

            newAd = m_DrabenexAds[m_CurrentAdIndex].GetSprite( m_AdSpriteRenderer.sprite.rect );
        }

        return newAd;
    }

    private IEnumerator CrossfadeNewAd( bool fade )
    {
        // The first call passes false, so the fade time is 0 s and the first ad appears at once.
        float fadeTime = fade ? 0.5f : 0.0f;

        iTween.FadeTo( m_AdSpriteRenderer.gameObject, iTween.Hash( "alpha", 0.0f, "time", fadeTime ) );
        yield return new WaitForSeconds( fadeTime );

        m_AdSpriteRenderer.sprite = GetNextAd();

        iTween.FadeTo( m_AdSpriteRenderer.gameObject, iTween.Hash( "alpha", 1f, "time", fadeTime ) );
        yield return new WaitForSeconds( fadeTime );

        // Each crossfade schedules the next one through UpdateAd, so the rotation continues for as
        // long as the object exists.
        Invoke( "UpdateAd", AdRefreshTime );
    }

    public void AddAdToQueue( HouseAd ad )
    {
        // First add always goes first otherwise do a random placement
        if( m_DrabenexAds.Count == 0 )
        {
            m_DrabenexAds.Add( ad );
            BeginAdCycle();
        }
        else
        {
            // The integer Random.Range excludes its upper bound. With 3 ads it gives 0 or 1, and
            // with one ad both bounds are 0, so the new ad goes in at index 0.
            int randomPlacement = UnityEngine.Random.Range( 0, m_DrabenexAds.Count - 1 );
            m_DrabenexAds.Insert(  randomPlacement, ad );
            
            // Inserting at or before the shown ad shifts that ad right by one. Bumping the index
            // keeps it on the same ad for OnMouseUp and for the next rotation.
            if( randomPlacement <= m_CurrentAdIndex )
            {
                m_CurrentAdIndex += 1;
            }
        }
    }

    public void PlayIntroAnimation()
    {
        // The flag is set even when no animation plays, so BeginAdCycle plays the intro once the
        // first ad arrives.
        isAllowedToShow = true;

        if( m_DrabenexAds.Count == 0 || isVisibleToUser() )
        {
            return;
        }

        GetComponent<Animator>().Play( "DrabenexAdIntro" );
    }

    public void PlayOutroAnimation()
    {
        // Clearing the flag stops a later BeginAdCycle from playing the intro.
        isAllowedToShow = false;

        if( isVisibleToUser() )
        {
            GetComponent<Animator>().Play( "DrabenexAdOutro" );
        }
    }

    /// <summary>
    /// Checks animator layer 0 only. The loop and intro states count as visible, and any other
    /// state, the outro included, counts as hidden.
    /// </summary>
    private bool isVisibleToUser()
    {
        AnimatorStateInfo stateInfo = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        if(stateInfo.IsName("DrabenexAdLoop") || stateInfo.IsName("DrabenexAdIntro"))
        {
            return true;
        }

        return false;
    }

    private void EnableStartButtons()
    {
        m_InputDisabled = false;
    }

    private void DisableStartButtons()
    {
        m_InputDisabled = true;
    }

    #region Input

    public void OnMouseDown()
	{
       
    }

	public void OnMouseUp()
	{
        // Clicks are ignored from DisableStartButtons until EnableStartButtons.
        if( m_InputDisabled )
        {
            return;
        }

        JALBEVIOAudioManager.GetInstance().PlayClip( "ButtonClick", 1.0f, true, false, true, false );

        HouseAd currentAd = m_DrabenexAds[m_CurrentAdIndex];
        Application.OpenURL( currentAd.androidRedirectUrl );
	}

	public void OnMouseMove()
	{
        
    }

	public void OnMouseUpAsButton()
	{
        
        
    }
	
	public void OnMouseEnter()
	{
        
    }
	
	public void OnMouseDrag()
	{
	
	}
	
	public void OnMouseExit()
	{
		
	}

	#endregion
}

// Server Ad Response Classes
public class AdvertisementResponse
{
    public bool showGoogleAds;
    public bool showServerHouseAds;
    public bool showLocalHouseAds;

    public HouseAd[] houseAds;

    public int timeBetweenAds;
    public int adVersion;
}

/// <summary>
/// image holds a ready sprite, loaded from Resources for local ads. texture holds downloaded data
/// and is turned into a sprite lazily by GetSprite.
/// </summary>
public class HouseAd
{
    public string imageUrl { get; set; }
    public string androidRedirectUrl { get; set; }
    public string iosRedirectUrl { get; set; }
    public string name{get; set;}
    public Sprite image{get; set;}

    private Texture2D texture;
    public void SetTexture( Texture2D textureWeb )
    {
        
        texture = textureWeb;
    }

    public Texture2D GetTexture()
    {
        return texture;
    }

    /// <summary>
    /// The created sprite is stored in image, so later calls return it and ignore the rect. The
    /// method returns null when there is neither an image nor a texture.
    /// </summary>
    public Sprite GetSprite( Rect rect )
    {
        if( image != null )
        {
            return image;
        }

        if( texture != null )
        {
            image = Sprite.Create( texture, rect , new Vector2(0.5f,0.5f));
        }
        else
        {
            Debug.Log( "No Data or sprite on this object!" );
        }

        return image; ;
    }
}

// Xml Local Ads Classes
public class LocalAds
{
    /// <summary>
    /// Root object of the Resources XML that ManagerAd.GetLocalHouseAds deserializes.
    /// </summary>
    public List<HouseAd> HouseAds;
}
