/*
 * Keeps the save state in PlayerPrefs: up to six profile names, the index of the active one and a
 * leaderboard of totals, stored together as JSON under one key. Each profile's own data is stored
 * as JSON under a key made from its name. The instance is created lazily and reads this state
 * once. NewProfile, LoadProfile and DeleteProfile change the list and end with Save. Save runs
 * SaveActive, recomputes activeIndex from the active profile's name, sorts the leaderboard and
 * writes everything; activeProfile is rebuilt from activeIndex on reading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Data
{
    const string DATA_KEY = "data";
    const string PROFILE_KEY = "profile_";
    public const int MAX_PROFILES = 6;

    /// <summary>
    /// Names in creation order; activeIndex points into this array, or is -1 when no listed profile
    /// is active.
    /// </summary>
    public string[] listProfiles = new string[0];
    public int activeIndex = -1;
    public Highscore[] listHighScore = new Highscore[0];

    [NonSerialized]
    public Profile activeProfile;

    static Data data;

    public static Data instance
    {
        get
        {
            if (data == null)
            {
                data = Read();
            }
            return data;
        }
    }

    static Data Read()
    {
        Data result = new Data();
        string json = PlayerPrefs.GetString(DATA_KEY, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            result = JsonUtility.FromJson<Data>(json);
        }

        // With -1 a blank, unnamed Profile is active; SaveActive skips it because its name is not
        // listed, and Save keeps activeIndex at -1.
        if (result.activeIndex >= 0)
        {
            result.activeProfile = ReadProfile(result.listProfiles[result.activeIndex]);
        }
        else
        {
            result.activeProfile = new Profile();
        }
        return result;
    }

    static Profile ReadProfile(string name)
    {
        // A name with no stored entry reads as the empty JSON object "{}".
        Profile p = JsonUtility.FromJson<Profile>(PlayerPrefs.GetString(PROFILE_KEY + name, "{}"));
        p.name = name;
        return p;
    }

    public bool HasProfile(string name)
    {
        return Array.IndexOf(listProfiles, name) >= 0;
    }

    public bool NewProfile(string name)
    {
        // Rejects an empty name, a duplicate, or a seventh profile.
        if (string.IsNullOrEmpty(name) || HasProfile(name) || listProfiles.Length >= MAX_PROFILES)
            return false;

        // Writes the outgoing profile and its total before it is replaced, so its progress is
        // kept.
        SaveActive();

        List<string> list = new List<string>(listProfiles);
        list.Add(name);
        listProfiles = list.ToArray();

        Profile p = new Profile();
        p.name = name;
        // The new profile becomes active, and Save gives it the last index: with ["A","B"], adding
        // "C" sets activeIndex to 2.
        activeProfile = p;
        Save();
        return true;
    }

    public bool LoadProfile(string name)
    {
        if (!HasProfile(name))
            return false;

        // Reads from PlayerPrefs only when switching; loading the profile that is already active
        // keeps the object in memory, and Save writes it.
        if (activeProfile == null || activeProfile.name != name)
        {
            SaveActive();
            activeProfile = ReadProfile(name);
        }
        Save();
        return true;
    }

    public bool DeleteProfile(string name)
    {
        if (!HasProfile(name))
            return false;

        List<string> list = new List<string>(listProfiles);
        list.Remove(name);
        listProfiles = list.ToArray();
        PlayerPrefs.DeleteKey(PROFILE_KEY + name);

        List<Highscore> scores = new List<Highscore>(listHighScore);
        scores.RemoveAll(h => h.name == name);
        listHighScore = scores.ToArray();

        // With the active profile gone, Save sets activeIndex to -1.
        if (activeProfile != null && activeProfile.name == name)
        {
            activeProfile = null;
        }
        Save();
        return true;
    }

    public void Save()
    {
        SaveActive();

        if (activeProfile == null)
            activeIndex = -1;
        else
            activeIndex = Array.IndexOf(listProfiles, activeProfile.name);

        // OrderByDescending is stable, so equal totals keep their order.
        listHighScore = listHighScore.OrderByDescending(h => h.score).ToArray();

        PlayerPrefs.SetString(DATA_KEY, JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }

    // writes the active profile and its high score entry, when it is a listed one
    void SaveActive()
    {
        if (activeProfile == null || !HasProfile(activeProfile.name))
            return;

        PlayerPrefs.SetString(PROFILE_KEY + activeProfile.name, JsonUtility.ToJson(activeProfile));

        // The total is the sum of HighScore over every stage of every area of every case; for
        // example, stages scoring 100 and 250 give 350.
        int total = 0;
        foreach (Case c in activeProfile.cases)
        {
            foreach (Area a in c.areas)
            {
                foreach (Stage s in a.stages)
                {
                    total += s.HighScore;
                }
            }
        }

        List<Highscore> scores = new List<Highscore>(listHighScore);
        // One entry per name, added the first time the profile is saved and overwritten after
        // that.
        Highscore entry = scores.Find(h => h.name == activeProfile.name);
        if (entry == null)
        {
            entry = new Highscore();
            entry.name = activeProfile.name;
            scores.Add(entry);
        }
        entry.score = total;
        listHighScore = scores.ToArray();
    }
}
