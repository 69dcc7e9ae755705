/*
 * One leaderboard row, serialised inside Data: a profile name and its total score.
 */
using System;

[Serializable]
public class Highscore
{
    public string name;
    public int score;
}
