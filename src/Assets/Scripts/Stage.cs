using System;

[Serializable]
public class Stage
{
    public int star;
    public int highScore;
    public bool alreadyFound;

    public int Star
    {
        get
        {
            return star;
        }
    }

    public int HighScore
    {
        get
        {
            return highScore;
        }
        set
        {
            // Only ever raises the best score: a lower or equal score, such as a failed replay,
            // leaves it as it was.
            if (value > highScore)
                highScore = value;
        }
    }

    // won, and the notebook has not shown its evidence yet
    public bool IsFound
    {
        get
        {
            return highScore > 0 && !alreadyFound;
        }
    }
}
