/*
 * Creates itself on first access as a GameObject kept across scene loads, with three AudioSources:
 * looping music, one-shot effects, and voice. Voice always gets the same volume as effects. The
 * clips are loaded once from the Resources folder "Sounds" and found by name, ignoring case. Play
 * calls with an unknown name do nothing. Starting volumes come from Option, where a disabled
 * channel gets 0.
 */
using UnityEngine;
using System;

public class SoundMaster : MonoBehaviour
{
    static SoundMaster instance;

    public static SoundMaster Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SoundMaster");
                instance = go.AddComponent<SoundMaster>();
                DontDestroyOnLoad(go);
                instance.Init();
            }
            return instance;
        }
    }

    AudioSource music;
    AudioSource sfx;
    AudioSource voice;
    AudioClip[] clips;

    void Init()
    {
        music = gameObject.AddComponent<AudioSource>();
        music.loop = true;
        sfx = gameObject.AddComponent<AudioSource>();
        voice = gameObject.AddComponent<AudioSource>();

        music.volume = Option.Instance.music_active ? Option.Instance.music : 0f;
        sfx.volume = Option.Instance.sfx_active ? Option.Instance.sfx : 0f;
        voice.volume = sfx.volume;

        clips = Resources.LoadAll<AudioClip>("Sounds");
    }

    AudioClip findClip(string name)
    {
        foreach (AudioClip clip in clips)
        {
            // Linear search; the first clip whose name matches wins.
            if (string.Equals(clip.name, name, StringComparison.OrdinalIgnoreCase))
                return clip;
        }
        return null;
    }

    public void playSfx(string name)
    {
        AudioClip clip = findClip(name);
        if (clip == null)
            return;
        sfx.PlayOneShot(clip);
    }

    public void playMusic(string name)
    {
        AudioClip clip = findClip(name);
        if (clip == null)
            return;
        // The same track is not restarted while it plays; a different track, or the same one
        // stopped, starts from the beginning.
        if (music.clip != null && string.Equals(music.clip.name, name, StringComparison.OrdinalIgnoreCase) && music.isPlaying)
            return;
        music.clip = clip;
        music.Play();
    }

    /// <summary>
    /// Sets the volume directly; Option's flags are neither checked nor saved here.
    /// </summary>
    public void setSfxVolume(float volume)
    {
        sfx.volume = volume;
        voice.volume = volume;
    }

    public void setMusicVolume(float volume)
    {
        music.volume = volume;
    }

    public void playVoice(AudioClip clip)
    {
        // Replaces any voice clip that is playing.
        voice.clip = clip;
        voice.Play();
    }

    public void stopVoice()
    {
        voice.Stop();
    }
}
