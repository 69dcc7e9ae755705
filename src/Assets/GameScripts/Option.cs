/*
 * Holds sound and screen settings in PlayerPrefs, each under its own key. The instance loads them
 * on first access; volumes default to 1 and the three flags default to on. Callers change the
 * fields and then call save, which writes all five and flushes PlayerPrefs.
 */
using UnityEngine;

public class Option
{
    const string SFX_KEY = "option_sfx";
    const string MUSIC_KEY = "option_music";
    const string SFX_ACTIVE_KEY = "option_sfx_active";
    const string MUSIC_ACTIVE_KEY = "option_music_active";
    const string FULLSCREEN_KEY = "option_fullscreen";

    public float sfx;
    public float music;
    public bool sfx_active;
    public bool music_active;
    public bool isFullScreen;

    static Option instance;

    public static Option Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Option();
                instance.load();
            }
            return instance;
        }
    }

    void load()
    {
        sfx = PlayerPrefs.GetFloat(SFX_KEY, 1f);
        music = PlayerPrefs.GetFloat(MUSIC_KEY, 1f);
        // Flags are stored as ints: any nonzero value reads as true, and save writes 1 or 0.
        sfx_active = PlayerPrefs.GetInt(SFX_ACTIVE_KEY, 1) != 0;
        music_active = PlayerPrefs.GetInt(MUSIC_ACTIVE_KEY, 1) != 0;
        isFullScreen = PlayerPrefs.GetInt(FULLSCREEN_KEY, 1) != 0;
    }

    public void save()
    {
        PlayerPrefs.SetFloat(SFX_KEY, sfx);
        PlayerPrefs.SetFloat(MUSIC_KEY, music);
        PlayerPrefs.SetInt(SFX_ACTIVE_KEY, sfx_active ? 1 : 0);
        PlayerPrefs.SetInt(MUSIC_ACTIVE_KEY, music_active ? 1 : 0);
        PlayerPrefs.SetInt(FULLSCREEN_KEY, isFullScreen ? 1 : 0);
        PlayerPrefs.Save();
    }
}
