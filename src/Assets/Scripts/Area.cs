/*
 * Holds one area's saved progress: open and completion flags, the current stage index and an array
 * of Stage records. setStage keeps that array the same length as a list of StageItem definitions
 * and then saves through Data.instance. Completion comes either from the stored flag or from the
 * stage scores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class Area
{
    public bool isOpen;
    public bool isComplete;
    public int currentStage;

    public AreaItem.Game_Play gameplay;

    public Stage[] stages = new Stage[0];

    public Stage CurrentStage
    {
        get
        {
            return stages[currentStage];
        }
    }

    /// <summary>
    /// True when the flag is set or when no stage has a HighScore of 0, so an empty stages array
    /// counts as complete.
    /// </summary>
    public bool IsComplete
    {
        get
        {
            if (isComplete)
                return true;
            foreach(Stage s in stages)
            {
                if (s.HighScore == 0) return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Returns true only when IsComplete holds and the stored flag is also set, so scores alone
    /// never make it true; the setter writes only the flag.
    /// </summary>
    public bool IsCompleted
    {
        get
        {
            if (!IsComplete)
                return false;
            return isComplete;
        }
        set
        {
            isComplete = value;
        }
    }

    /// <summary>
    /// Keeps existing stages at their indices, trims any extras and appends zero-star stages; e.g.
    /// 3 stages and 5 items keeps the 3 and adds 2.
    /// </summary>
    public void setStage(StageItem[] items)
    {
        List<Stage> list;
        if (stages == null)
            list = new List<Stage>();
        else
        {
            list = new List<Stage>(stages);
            if (list.Count > items.Length)
                list.RemoveRange(items.Length, list.Count - items.Length);
        }

        for(int i = list.Count; i < items.Length; i++)
        {
            Stage s = new Stage();
            list.Add(s);
            s.star = 0;
        }

        stages = list.ToArray();
        Data.instance.Save();
    }
    public Area()
    {
        stages = new Stage[0];
        isComplete = false;
    }
}
