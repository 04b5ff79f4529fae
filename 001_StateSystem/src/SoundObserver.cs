/*
 * Watches this object's AudioSource. When a non-looping source's playback time reaches
 * m_fDuration, it removes the sound from the audio manager and destroys its own GameObject.
 */
using UnityEngine;

class SoundObserver : MonoBehaviour
{
    private float               m_fDuration;
    private AudioSource         m_AudioSource;

    void Start()
    {
        m_AudioSource = GetComponent<AudioSource>();
    }

    public void ObserveSound(GameObject obj, float fDelay)
    {
        // Only obj's AudioSource presence is checked; Update compares against this object's own
        // source.
        if (obj.audio == false)
        {
            Debug.LogWarning("StackableSoundObserver::ObserveSound() - GameObject passed in doesn't have an AudioSource component!");
            return;
        }

        m_fDuration = fDelay;
    }

    public void Update()
    {
        // Until ObserveSound runs, m_fDuration is 0, so a non-looping source meets this check on
        // its first Update.
        if( m_AudioSource.audio.loop == false && m_AudioSource.audio.time >= m_fDuration)
        {
            JALBEVIOAudioManager.GetInstance().RemoveSound(m_AudioSource.gameObject.GetInstanceID());

            Destroy(gameObject);
        }
    }
}
