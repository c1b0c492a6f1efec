/*
 * Keeps one AudioSource on the repository object for every sound effect and music track, copies
 * each Sound's settings onto it, and plays or stops the sounds by name. UpdateSoundClips runs in
 * Awake and can be called again after the arrays are edited; Play, Stop and StopAll rely on it
 * having filled every Sound.source first. Effects and music are handled the same way, except for
 * the default mixer group each falls back to.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;
using System.Linq;

public class AudioManager : MonoBehaviour
{
    public AudioMixerGroup fxMixerGroup;
    public AudioMixerGroup musicMixerGroup;
    public GameObject repository;

    public Sound[] fx;
    public Sound[] musics;

    public void UpdateSoundClips()
    {
        foreach (Sound s in fx)
        {
            AudioSource source;
            if (s.source == null)
            {
                s.source = repository.AddComponent<AudioSource>();
                source = s.source;
            }
            else
            {
                // An existing source is reused only if it is one of the repository's own
                // components; if it lives elsewhere, the lookup yields null and that Sound is left
                // unchanged.
                source = repository.GetComponents<AudioSource>().Where(c => c.GetInstanceID() == s.source.GetInstanceID()).FirstOrDefault();
            }
            if (source != null)
            {
                source.playOnAwake = false;
                bool wasPlaying = source.isPlaying;
                AudioClip lastClip = source.clip;
                source.clip = s.clip;
                source.loop = s.loop;
                source.volume = s.volume;
                source.pitch = s.pitch;
                source.outputAudioMixerGroup = s.mixerGroup == null ? fxMixerGroup : s.mixerGroup;
                // A source that was playing is restarted only when its clip changed; if the clip
                // is the same, it is not restarted.
                if (wasPlaying && lastClip != source.clip)
                {
                    source.Play();
                }
            }
        }

        foreach (Sound s in musics)
        {
            AudioSource source;
            if (s.source == null)
            {
                s.source = repository.AddComponent<AudioSource>();
                source = s.source;
            }
            else
            {
                source = repository.GetComponents<AudioSource>().Where(c => c.GetInstanceID() == s.source.GetInstanceID()).FirstOrDefault();
            }
            if (source != null)
            {
                bool wasPlaying = source.isPlaying;
                AudioClip lastClip = source.clip;
                source.playOnAwake = false;
                source.clip = s.clip;
                source.loop = s.loop;
                source.volume = s.volume;
                source.pitch = s.pitch;
                source.outputAudioMixerGroup = s.mixerGroup == null ? musicMixerGroup : s.mixerGroup;
                if (wasPlaying && lastClip != source.clip)
                {
                    source.Play();
                }
            }
        }
    }

    void Awake()
    {
        UpdateSoundClips();
    }

    /// <summary>
    /// Effects are searched before music, so a name found in both arrays plays the effect, and an
    /// unknown name does nothing. The delay goes to AudioSource.Play(ulong), which counts it in
    /// samples. A one-shot ignores the delay and can overlap earlier plays of the same clip.
    /// </summary>
    public void Play(string soundName, bool oneShot = false)
    {
        Sound fxSound = Array.Find(fx, (Sound c) => c.name == soundName);
        if (fxSound != null)
        {
            if (!oneShot)
            {
                fxSound.source.Play(fxSound.delay);
            }
            else
            {
                fxSound.source.PlayOneShot(fxSound.source.clip);
            }
            return;
        }
        Sound musicSound = Array.Find(musics, (Sound c) => c.name == soundName);
        if (musicSound != null)
        {
            musicSound.source.Play(musicSound.delay);
            return;
        }
    }

    public void Stop(string soundName)
    {
        Sound fxSound = Array.Find(fx, (Sound c) => c.name == soundName);
        if (fxSound != null)
        {
            fxSound.source.Stop();
            return;
        }
        Sound musicSound = Array.Find(musics, (Sound c) => c.name == soundName);
        if (musicSound != null)
        {
            musicSound.source.Stop();
            return;
        }
    }

    public void StopAll()
    {
        foreach (Sound s in fx)
        {
            s.source.Stop();
        }
        foreach (Sound m in musics)
        {
            m.source.Stop();
        }
    }
}

[Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public ulong delay;

    [Range(0f, 1f)]
    public float volume = 1;

    [Range(-3f, 3f)]
    public float pitch = 1;

    public bool loop;

    public AudioMixerGroup mixerGroup;

    /// <summary>
    /// Filled in by UpdateSoundClips rather than set in the Inspector.
    /// </summary>
    [HideInInspector]
    public AudioSource source;

}
