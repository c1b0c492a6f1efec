/*
 * Plays one of the assigned clips on this object's AudioSource, either at once or after a delay.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public AudioClip[] soundClips;
    AudioSource source;

    void Start()
    {
    }
    /// <summary>
    /// Fetches the AudioSource on every call and does nothing when it or the clip array is missing
    /// or empty. An index outside soundClips throws. A delay of 0 plays at once, and any other
    /// value is seconds passed to PlayDelayed.
    /// </summary>
    public void Play(int index, float delay = 0f)
    {
        source = GetComponent<AudioSource>();
        if (source != null && soundClips != null && soundClips.Length > 0)
        {
            source.clip = soundClips[0];
        }
        if (source != null && soundClips != null && soundClips.Length > 0)
        {
            source.clip = soundClips[index];
            if (delay == 0)
            {
                source.Play();
            }
            else
            {
                source.PlayDelayed(delay);
            }
        }
    }
}
