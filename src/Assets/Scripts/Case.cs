/*
 * Holds a case's saved progress: its areas, the current area index and its flags. The star total
 * and the evidence check walk every stage of every area. setArea resizes the area list to match
 * the AreaItem definitions, opens each area whose StarNeed the current star total reaches, copies
 * its gameplay value and then saves through Data.instance.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Case
{
    public bool isOpen;
    public Area[] areas;
    public int currentArea;
    public bool IsNew;
    public bool isComplete;
    public int ghostTimeCapture;
    /// <summary>
    /// Sums Star over all stages of all areas; this is zero when there are no areas or no stages.
    /// </summary>
    public int stars
    {
        get
        {
            int count = 0;
            foreach (Area a in areas)
                foreach(Stage s in a.stages)
                {
                    count += s.Star;
                }
            return count;
        }
    }

    /// <summary>
    /// Stops at the first stage that reports IsFound.
    /// </summary>
    public bool FoundEvidence
    {
        get
        {
            foreach (Area a in areas)
                foreach (Stage s in a.stages)
                {
                    if (s.IsFound)
                        return true;
                }
            return false;
        }
    }

    public Area CurrentArea
    {
        get
        {
            return areas[currentArea];
        }
    }

    /// <summary>
    /// The getter accepts the stored flag, and otherwise needs every area's IsComplete to be true;
    /// the setter only writes the flag.
    /// </summary>
    public bool IsComplete
    {
        get
        {
            if (isComplete)
                return true;
            foreach (Area a in areas)
            {
                if (!a.IsComplete)
                    return false;
            }
            return true;
        }
        set
        {
            isComplete = value;
        }
    }

    /// <summary>
    /// Returns the stored flag only when every area is complete, and false otherwise; the setter
    /// writes the same flag as IsComplete.
    /// </summary>
    public bool Percentage
    {
        get
        {
            foreach (Area a in areas)
            {
                if (!a.IsComplete)
                    return false;
            }
            return isComplete;
        }
        set
        {
            isComplete = value;
        }
    }

    public void setArea(AreaItem[] items)
    {
        List<Area> list;
        if (areas == null)
            list = new List<Area>();
        else
        {
            list = new List<Area>(areas);
            if (list.Count > items.Length)
                list.RemoveRange(items.Length, list.Count - items.Length);
        }

        // Read once before the loop, so unlocking uses the stars already earned; a new Area starts
        // with no stages and adds none. E.g. 7 stars opens an area with StarNeed 5 but not one
        // with StarNeed 8.
        int total_star = stars;
        for(int i = 0; i < items.Length; i++)
        {
            Area a;
            if (i < list.Count)
            {
                a = areas[i];

                a.isOpen = total_star >= items[i].StarNeed;
            }
            else
            {
                a = new Area();
                list.Add(a);
            }
            a.isOpen = total_star >= items[i].StarNeed;
            a.gameplay = items[i].CompleteGP;
        }
        areas = list.ToArray();
        Data.instance.Save();
    }

    /// <summary>
    /// A new case is marked new and not complete, and has no areas.
    /// </summary>
    public Case()
    {
        IsNew = true;
        isComplete = false;
        areas = new Area[0];
    }
}
