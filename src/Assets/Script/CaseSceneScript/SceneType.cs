/// <summary>
/// Two values, OPENING and ENDING, telling the two kinds of scene apart.
/// </summary>
public enum SceneType
{
    OPENING,
    ENDING
}
