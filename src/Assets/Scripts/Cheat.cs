/*
 * Reports whether a file named Cheat.txt sits in the folder that contains the game's data folder.
 * The path is built once and cached in a static field, and the existence check runs only while
 * that field is still null.
 */
using System.IO;
using UnityEngine;
[System.Serializable]
public class Cheat
{
    static bool cheatFileFound;
    static string cheatFilePath;

    public static bool isActive()
    {
        if (cheatFilePath == null)
        {
            if (File.Exists(getCheatPath()))
                cheatFileFound = true;
            else
                cheatFileFound = false;
        }
        Debug.Log(cheatFileFound);
        Debug.Log(cheatFilePath);

        return cheatFileFound;
    }

    /// <summary>
    /// Cuts Application.dataPath after its last slash, so the file is looked for beside the data
    /// folder rather than inside it.
    /// </summary>
    public static string getCheatPath()
    {
        if (cheatFilePath == null)
        {
            cheatFilePath = Application.dataPath; //ambil path game
            int length = cheatFilePath.LastIndexOf("/");
            cheatFilePath = cheatFilePath.Substring(0, length + 1);
            cheatFilePath += "Cheat.txt"; //tambahin cheat.txt
        }
        Debug.Log(cheatFilePath);
        return cheatFilePath;
    }
}
