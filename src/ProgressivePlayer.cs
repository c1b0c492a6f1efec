/*
 * Plays a fixed sequence of five music tracks, one after another. Play starts the first track
 * looping. Each Trigger call turns off looping on the current track and, once it finishes, Update
 * starts the next one. After the last track, the sequence restarts from the first track when loop
 * is set; otherwise it stops.
 */
using System.Linq;
using UnityEngine;

public class ProgressivePlayer : MonoBehaviour
{

    public string[] trackList;
    /// <summary>
    /// -1 means nothing has started. A Trigger call in that state starts the first track through
    /// Play.
    /// </summary>
    public int currentIndex = -1;
    public bool loop;
    /// <summary>
    /// Stays true until a track change completes. At the end of the list it is not cleared.
    /// </summary>
    public bool triggered;

    bool statesAreSet;

    // Use this for initialization
    void Start()
    {
        // Replaces any list assigned in the Inspector.
        trackList = new string[]
        {
            "Music_Progressive1",
            "Music_Progressive2",
            "Music_Progressive3",
            "Music_Progressive4",
            "Music_Progressive5"
        };
    }

    public void Play()
    {
        currentIndex = 0;
        GlobalProperties.AudioManager.Play(trackList[0]);
        var currentMusic = GlobalProperties.AudioManager.musics.Where(c => c.name == trackList[0]).FirstOrDefault();
        // Looping is set on the AudioManager's matching music entry. UpdateSoundClips applies the
        // change to the playing sources.
        currentMusic.loop = true;
        GlobalProperties.AudioManager.UpdateSoundClips();
    }

    public void Stop()
    {
        GlobalProperties.AudioManager.Stop(this.trackList[currentIndex]);
    }

    public void Trigger()
    {
        this.triggered = true;
    }

    public void Reset()
    {
        GlobalProperties.AudioManager.Stop(this.trackList[currentIndex]);
        currentIndex = 0;
    }

    public void Resume()
    {
        GlobalProperties.AudioManager.Play(this.trackList[currentIndex]);
    }

    // Update is called once per frame
    void Update()
    {
        if (!statesAreSet)
        {
            SetStates();
        }

        if (triggered)
        {
            // Turns off looping so the current track plays through once. For example, with
            // currentIndex 1, the second track finishes its current pass; then the third starts,
            // the second is stopped, currentIndex becomes 2 and triggered clears.
            var currentMusic = currentIndex >= 0 ? GlobalProperties.AudioManager.musics.Where(c => c.name == trackList[currentIndex]).FirstOrDefault() : null;
            // If no music entry has the track's name, the track never advances.
            if (currentMusic != null)
                currentMusic.loop = false;
            GlobalProperties.AudioManager.UpdateSoundClips();
            if (currentMusic != null && !currentMusic.source.isPlaying)
            {
                var next = currentIndex + 1;
                if (next >= trackList.Length)
                {
                    if (loop)
                    {
                        // Restarts the sequence: stop the last track, set the index to 0, then
                        // Play starts the first track looping again.
                        Stop();
                        Reset();
                        Play();
                    }
                    else
                    {
                        Stop();
                    }
                    return;
                }

                // The next track starts before the old one is stopped, so there is no gap between
                // them.
                GlobalProperties.AudioManager.Play(trackList[next]);
                Stop();
                currentIndex = next;
                triggered = false;
            }

            if (currentIndex == -1)
            {
                Play();
                triggered = false;
            }
        }
    }

    private void SetStates()
    {
    }
}
