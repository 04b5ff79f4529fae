/*
 * Drives a player's 3D widget by finding children through fixed path names: a lit and an unlit
 * variant, an arrow, a photo quad, and name and score text meshes, each with a shadow copy.
 * Activate and Deactivate switch which variant is visible. Name and score are written to both
 * variants so either shows current values after a switch. The score is held in m_nScore and pushed
 * to the text whenever it changes. A picture can be set directly as a Texture, or from a path
 * loaded by a coroutine.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayerWidget3D : MonoBehaviour
{
    private int m_nScore = 0;


    public void ActivatePlayerWidgit()
    {
        // Activates every child, including the unlit variant and the arrow. The unlit one is
        // hidden again next, so this order matters.
        gameObject.SetActiveRecursively(true);
        // disable the unlit widget
        Transform unlitWidget = transform.FindChild("UnlitPlayerWidget3D");
        if (unlitWidget)
        {
            unlitWidget.gameObject.SetActiveRecursively(false);
        }
    }

    public void DeactivatePlayerWidgit()
    {
        Transform arrowChild = transform.FindChild("ActiveArrow3D");
        if (arrowChild)
        {
            // Sets only the arrow object itself active or inactive, not recursively through its
            // children.
            arrowChild.gameObject.active = false;
        }

        // activate the unlit widget
        Transform unlitWidget = transform.FindChild("UnlitPlayerWidget3D");
        if (unlitWidget)
        {
            unlitWidget.gameObject.SetActiveRecursively(true);
        }

        // disable the lit widget
        Transform litWidget = transform.FindChild("LitPlayerWidget3D");
        if (litWidget)
        {
            litWidget.gameObject.SetActiveRecursively(false);
        }
    }


    /// <summary>
    /// An empty string returns; anything else goes to the coroutine, which checks that the file
    /// exists.
    /// </summary>
    public void SetPlayerPicture(string _avatarLocation)
    {
        // Make sure the string makes sense
        if (_avatarLocation == string.Empty)
        {
            return;
        }

        // Starting by name means the string must match the SetUpPicture method exactly.
        StartCoroutine("SetUpPicture", _avatarLocation);
    }

    public void SetPlayerPicture(Texture _avatarPicture)
    {
        Transform tPhoto = transform.FindChild("PlayerPhotoGeneric3D");
        if (tPhoto)
        {
            tPhoto.renderer.material.mainTexture = _avatarPicture;
        }
        else
        {
            Debug.LogError("*****CANT FIND player_photo_generic*****");
        }
    }

    IEnumerator SetUpPicture(string _avatarLocation)
    {
        // Needs an absolute file path or URI; LocalPath then gives the file system path checked
        // below.
        Uri tLocation = new Uri(_avatarLocation);

        // Error checking to ensure this file how to SEE the URI
        if (System.IO.File.Exists(tLocation.LocalPath) == false)
        {
            Debug.LogError("*****CANT FIND PICTURE*****");
            yield break;
        }
        
        // Grab the pic
        WWW www = new WWW(tLocation.OriginalString);
        // The download is checked for errors; a failed one leaves the photo as it was.
        yield return www;
        if (www.error != null)
        {
            yield break;
        }

        Transform tPhoto = transform.FindChild("PlayerPhotoGeneric3D");
        if (tPhoto)
        {
            // Assigning through renderer.material gives this widget its own material instance, so
            // other objects sharing the original material keep their texture.
            tPhoto.renderer.material.mainTexture = www.texture;
        }
        else
        {
            Debug.LogError("*****CANT FIND player_photo_generic*****");
        }

    }

    public void SetPlayerName(string _name)
    {
        if (_name == string.Empty)
        {
            return;
        }

        // Both text and shadow are set so the shadow copy stays identical to the visible name.
        Transform tLitTextName3D = transform.FindChild("LitPlayerWidget3D/TextName3D");
        if (tLitTextName3D)
        {
            TextMesh tTM = tLitTextName3D.GetComponent<TextMesh>();
            if (tTM)
            {
                tTM.text = _name;
            }

            Transform tLitTextShadow3D = tLitTextName3D.FindChild("TextNameShadow3D");
            if (tLitTextShadow3D)
            {
                tTM = tLitTextShadow3D.GetComponent<TextMesh>();
                if (tTM)
                {
                    tTM.text = _name;
                }
            }
        }

        Transform tUnLitTextName3D = transform.FindChild("UnlitPlayerWidget3D/TextName3D");
        if (tUnLitTextName3D)
        {
            TextMesh tTM = tUnLitTextName3D.GetComponent<TextMesh>();
            if (tTM)
            {
                tTM.text = _name;
            }

            Transform tUnLitTextShadow3D = tUnLitTextName3D.FindChild("TextNameShadow3D");
            if (tUnLitTextShadow3D)
            {
                tTM = tUnLitTextShadow3D.GetComponent<TextMesh>();
                if (tTM)
                {
                    tTM.text = _name;
                }
            }
        }
    }


    public void SetScore(int _score)
    {
        m_nScore = _score;

        UpdateScoreDisplay();
    }

    public void IncrementScore(int _score)
    {
        // Adds to the running total; a negative argument lowers it.
        m_nScore += _score;
        
        UpdateScoreDisplay();
    }

    public void UpdateScoreDisplay()
    {
        Transform tLitScore = transform.FindChild("LitPlayerWidget3D/TextScore3D");
        if (tLitScore)
        {
            // "N0" formats with group separators and no decimals in the current culture, e.g.
            // 12345 becomes "12,345" in en-US.
            tLitScore.GetComponent<TextMesh>().text = m_nScore.ToString("N0");
        }

        Transform tLitScoreShadow = transform.FindChild("LitPlayerWidget3D/TextScore3D/TextScore3DShadow");
        if (tLitScoreShadow)
        {
            tLitScoreShadow.GetComponent<TextMesh>().text = m_nScore.ToString("N0");
        }

        Transform tUnlitScore = transform.FindChild("UnlitPlayerWidget3D/TextScore3D");
        if (tUnlitScore)
        {
            tUnlitScore.GetComponent<TextMesh>().text = m_nScore.ToString("N0");
        }

        Transform tUnlitScoreShadow = transform.FindChild("UnlitPlayerWidget3D/TextScore3D/TextScore3DShadow");
        if (tUnlitScoreShadow)
        {
            tUnlitScoreShadow.GetComponent<TextMesh>().text = m_nScore.ToString("N0");
        }
    }
}
