// Plays the host as a player would: a fresh game folder, commands on its standard input, and
// what it printed read back.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // A new game folder; with cheat, Cheat.txt sits in it.
    public static string Folder(bool cheat = false)
    {
        // A fresh folder per call, so no run finds another's save.
        string dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        if (cheat)
            File.WriteAllText(Path.Combine(dir, "Cheat.txt"), "");
        return dir;
    }

    // Runs the host in the folder from the scene with the commands, one a line; fails when the
    // game logged an error.
    public static string Run(string dir, string scene, params string[] commands)
    {
        // The fixed seed keeps the listed items and the ghost's time the same on every run, which
        // the tests depend on.
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" --seed 1 --dir \"" + dir + "\" " + scene)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        using (Process host = Process.Start(start))
        {
            // The added quit ends the host, and closing the input tells it no more commands come.
            host.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            host.StandardInput.Close();
            // Output is read to its end before waiting, so a full pipe cannot hold both the host
            // and the test.
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            Assert.DoesNotContain("error:", output);
            Assert.DoesNotContain("not found:", output);
            return output;
        }
    }

    // The saved game: the PlayerPrefs file the host wrote.
    public static string Saved(string dir)
    {
        // The host writes its save under a save subfolder of the game folder.
        return File.ReadAllText(Path.Combine(dir, "save", "PlayerPrefs.json"));
    }
}
