using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

public class AdImageCache
{
    public AdImageCache()
    {

    }

    private static AdImageCache m_Instance = null;

    public static AdImageCache GetInstance()
    {
        if( m_Instance == null )
        {
            m_Instance = new AdImageCache( );
        }

        return m_Instance;
    }

    private bool HasCachedAds()
    {
        return false;
    }

    public bool ImageDataExists()
    {
        return true;
    }

    /// <summary>
    /// An ad that already has an image, a texture or no URL is skipped. A download error stops the
    /// whole loop, so later ads are skipped and no notification is posted.
    /// </summary>
    public IEnumerator FetchImage( HouseAd[] houseAds )
    {
        foreach( HouseAd ad in houseAds )
        {
            if( ad.GetTexture() != null || ad.image != null || ad.imageUrl == null )
            {
                continue;
            }

            WWW www = new WWW( ad.imageUrl );

            yield return www;

            // check for errors
            if( !string.IsNullOrEmpty( www.error ) || !www.isDone )
            {
                Debug.LogError( string.Format( "Failed to get Drabenex Image :(\n{0}", www.error ) );
                yield break;
            }

            if( www.texture != null )
            {
                ad.SetTexture( www.texture );
                SaveImage( www.bytes, ad.name );
            }
        }

        // The whole array is posted, including ads whose download returned no texture.
        NotificationCenter.DefaultCenter().PostNotification( null, "AdImagesLoaded", houseAds );
    }

    private void SaveImage( byte[] imageData, string name )
    {
        Directory.CreateDirectory( Application.persistentDataPath + "/DrabenexAds" );
        File.WriteAllBytes( Application.persistentDataPath + "/DrabenexAds/" + name + ".sprite", imageData );
    }
}
