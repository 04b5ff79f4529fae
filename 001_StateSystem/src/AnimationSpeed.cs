/*
 * Sets per-clip playback speeds on Awake by pairing PlaySpeeds entries in order with the
 * component's animation states; states beyond the array's length keep their speed.
 */
using UnityEngine;

public class AnimationSpeed : MonoBehaviour {

    public float[] PlaySpeeds;

    void Awake()
    {
        int index = 0;
        foreach (AnimationState state in animation)
        {
            if (index < PlaySpeeds.Length)
            {
                state.speed = PlaySpeeds[index];
                index++;
            }
        }
    }
}
