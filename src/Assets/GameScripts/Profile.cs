/*
 * Holds one player's progress: the cases, the index of the current case, the ending state and the
 * ids of the tutorials shown. setCase, SetTutorial and UnlockNextCase change it and then call
 * Data.instance.Save. That call writes only the active profile, so these changes persist only on
 * the profile that is active.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Profile
{
    public string name;
    public bool IsNew;
    public Case[] cases;
    public int currentCase;
    // 0 none, 1 the ending is due, 2 the ending was seen
    public int endingSequence;
    // ids of the tutorials shown: 0 the area map, 1..n the stages
    public List<int> tutorials;

    public Case CurrentCase
    {
        get
        {
            // Requires currentCase to be a valid index into cases; with the empty array from the
            // constructor this throws.
            return cases[currentCase];
        }
    }

    /// <summary>
    /// Resizes cases to match items, keeping the progress already saved. Example: 3 saved and 5
    /// items keeps all 3 and adds two new cases, opened as items[3] and items[4] say. With 5 saved
    /// and 3 items, the last 2 are dropped.
    /// </summary>
    public void setCase(CaseItem[] items)
    {
        List<Case> list;
        if (cases == null)
            list = new List<Case>();
        else
        {
            list = new List<Case>(cases);
            if (list.Count > items.Length)
                list.RemoveRange(items.Length, list.Count - items.Length);
        }

        for (int i = list.Count; i < items.Length; i++)
        {
            Case c = new Case();
            c.isOpen = items[i].IsOpen;
            list.Add(c);
        }

        cases = list.ToArray();
        Data.instance.Save();
    }

    public bool TutorialShown(int id)
    {
        return tutorials.Contains(id);
    }

    public void SetTutorial(int id)
    {
        if (!tutorials.Contains(id))
            tutorials.Add(id);
        Data.instance.Save();
    }

    public void UnlockNextCase(int caseID)
    {
        // For the last case nothing is opened, but the profile is still saved.
        if (caseID + 1 < cases.Length)
        {
            cases[caseID + 1].isOpen = true;
        }
        Data.instance.Save();
    }

    public Profile()
    {
        IsNew = true;
        cases = new Case[0];
        currentCase = 0;
        endingSequence = 0;
        tutorials = new List<int>();
    }
}
