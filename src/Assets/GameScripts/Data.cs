using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Data
{
    const string DATA_KEY = "data";
    const string PROFILE_KEY = "profile_";
    const int MAX_PROFILES = 6;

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
        Data result = null;
        string json = PlayerPrefs.GetString(DATA_KEY, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            result = JsonUtility.FromJson<Data>(json);
        }
        if (result == null)
        {
            result = new Data();
        }
        if (result.listProfiles == null)
        {
            result.listProfiles = new string[0];
        }
        if (result.listHighScore == null)
        {
            result.listHighScore = new Highscore[0];
        }

        result.activeProfile = null;
        if (result.activeIndex >= 0 && result.activeIndex < result.listProfiles.Length)
        {
            result.activeProfile = ReadProfile(result.listProfiles[result.activeIndex]);
        }
        else
        {
            result.activeIndex = -1;
        }
        if (result.activeProfile == null)
        {
            result.activeProfile = new Profile();
        }
        return result;
    }

    static Profile ReadProfile(string name)
    {
        Profile p = null;
        string json = PlayerPrefs.GetString(PROFILE_KEY + name, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            p = JsonUtility.FromJson<Profile>(json);
        }
        if (p == null)
        {
            p = new Profile();
        }
        p.name = name;
        if (p.cases == null)
        {
            p.cases = new Case[0];
        }
        if (p.tutorials == null)
        {
            p.tutorials = new List<int>();
        }
        return p;
    }

    public bool HasProfile(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;
        return Array.IndexOf(listProfiles, name) >= 0;
    }

    public bool NewProfile(string name)
    {
        if (string.IsNullOrEmpty(name) || HasProfile(name) || listProfiles.Length >= MAX_PROFILES)
            return false;

        SaveActive();

        List<string> list = new List<string>(listProfiles);
        list.Add(name);
        listProfiles = list.ToArray();

        Profile p = new Profile();
        p.name = name;
        activeProfile = p;
        Save();
        return true;
    }

    public bool LoadProfile(string name)
    {
        if (!HasProfile(name))
            return false;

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
        scores.RemoveAll(h => h == null || h.name == name);
        listHighScore = scores.ToArray();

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

        List<Highscore> scores = new List<Highscore>();
        foreach (Highscore h in listHighScore)
        {
            if (h != null && HasProfile(h.name) && !scores.Exists(s => s.name == h.name))
                scores.Add(h);
        }
        listHighScore = scores.OrderByDescending(h => h.score).ToArray();

        PlayerPrefs.SetString(DATA_KEY, JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }

    // writes the active profile and its high score entry, when it is a listed one
    void SaveActive()
    {
        if (activeProfile == null || !HasProfile(activeProfile.name))
            return;

        PlayerPrefs.SetString(PROFILE_KEY + activeProfile.name, JsonUtility.ToJson(activeProfile));

        int total = 0;
        if (activeProfile.cases != null)
        {
            foreach (Case c in activeProfile.cases)
            {
                if (c == null || c.areas == null)
                    continue;
                foreach (Area a in c.areas)
                {
                    if (a == null || a.stages == null)
                        continue;
                    foreach (Stage s in a.stages)
                    {
                        if (s != null)
                            total += s.HighScore;
                    }
                }
            }
        }

        List<Highscore> scores = new List<Highscore>(listHighScore);
        Highscore entry = scores.Find(h => h != null && h.name == activeProfile.name);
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
