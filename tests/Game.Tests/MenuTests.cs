// The menu scenes played through the host: splash, loading, profiles, main menu, high scores,
// options, the stories, the credits and the menu's keys.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xunit;

/// <summary>
/// Each test starts the host through Play.Run in a fresh or seeded folder, drives it with text
/// commands, and checks the printed lines and the saved PlayerPrefs. Play.Run already fails on any
/// error line.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Prefix for the option panel's controls, joined with names such as "music/min" to build
    /// button and toggle commands.
    /// </summary>
    const string Options = "Canvas/Option/optionPanel/";

    // A game played before: the profiles (none new), each with one stage won at its score
    // ("BOB=500"), and the one at index active chosen (-1: none, as after deleting it).
    static string Seeded(int active, params string[] profiles)
    {
        string dir = Play.Folder();
        var prefs = new Dictionary<string, string>();
        var names = new List<string>();
        foreach (string p in profiles)
        {
            // Appending "=0" gives a score of 0 when none is written: "BOB=500" becomes
            // "BOB=500=0" and index 1 is 500, while "ANNA" becomes "ANNA=0" and index 1 is 0.
            string[] nameScore = (p + "=0").Split('=');
            names.Add(nameScore[0]);
            // IsNew is false so the menu treats the profile as already played. It has one case
            // holding one area holding one stage with that high score.
            prefs["profile_" + nameScore[0]] = "{\"name\":\"" + nameScore[0] + "\",\"IsNew\":false,\"cases\":[{\"areas\":[{\"stages\":[{\"highScore\":" + nameScore[1] + "}]}]}]}";
        }
        // The "data" entry keeps the names in the order given, so activeIndex counts into that
        // order.
        prefs["data"] = JsonSerializer.Serialize(new { listProfiles = names, activeIndex = active });
        // The host reads and writes save/PlayerPrefs.json under the folder, and Play.Saved reads
        // it back from there, so the subfolder must exist first.
        Directory.CreateDirectory(Path.Combine(dir, "save"));
        File.WriteAllText(Path.Combine(dir, "save", "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
        return dir;
    }

    // A saved PlayerPrefs value: a string as it is, a number as written.
    static string Pref(string dir, string key)
    {
        // Parses the file on each call, so the value reflects the last run. A missing key throws,
        // which fails the test.
        JsonElement e = JsonDocument.Parse(Play.Saved(dir)).RootElement.GetProperty(key);
        // A number comes back as its JSON text, e.g. 0.7 gives "0.7" and 0 gives "0". Profile and
        // "data" entries are JSON strings, so callers parse or search their inner JSON.
        return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
    }

    static int Count(string output, string line)
    {
        // Counts only whole lines equal to the text, so "sound mouse" is counted but "sound mouse
        // at 0.5" is not.
        return System.Array.FindAll(output.Split('\n'), l => l == line).Length;
    }

    [Fact]
    public void SplashShowsEachLogoInTurnThenLoads()
    {
        // no Logo/ folder: the game's own logo
        string output = Play.Run(Play.Folder(), "Splash", "wait 1", "show", "wait 1.7");
        // The default logo must be shown before the Loading scene starts.
        Assert.True(output.IndexOf("image LOgo\n") >= 0 && output.IndexOf("image LOgo\n") < output.IndexOf("scene Loading"), output);
        string dir = Play.Folder();
        Directory.CreateDirectory(Path.Combine(dir, "Logo"));
        for (int i = 1; i <= 3; i++)
            File.WriteAllText(Path.Combine(dir, "Logo", "CompanyLogo" + i + ".png"), "logo");
        // With three logo files the splash is still running after 6.3 s, with LOgo2 shown, but has
        // moved to Loading by 6.7 s.
        output = Play.Run(dir, "Splash", "wait 0.2", "show", "wait 6.1");
        Assert.Contains("image LOgo2\n", output);
        Assert.DoesNotContain("scene Loading", output);
        Assert.Contains("scene Loading", Play.Run(dir, "Splash", "wait 6.7"));
    }

    [Fact]
    public void LoadingFillsTheBarCyclingItsTextThenOpensTheMenu()
    {
        string output = Play.Run(Play.Folder(), "Loading", "wait 0.5", "show", "wait 1", "show", "wait 0.3");
        // The loading text must go from one dot to two before the menu opens, all within 1.8 s.
        int first = output.IndexOf("text Canvas/loadingtext: loading.\n"), second = output.IndexOf("text Canvas/loadingtext: loading..\n");
        Assert.True(first >= 0 && first < second && second < output.IndexOf("scene GameMenu"), output);
    }

    [Fact]
    public void FirstStartAsksForANameThatIsKeptAcrossStarts()
    {
        string dir = Play.Folder();
        // A first start prompts for a name. The first Ok with nothing typed and the typed "12 -"
        // bring no profile; the asserts expect "o'neil.2 x" to be kept as O'NEIL.X.
        string output = Play.Run(dir, "GameMenu", "wait 1", "button Ok New Button", "wait 0.5", "type 12 -", "button Ok New Button",
            "type o'neil.2 x", "button Ok New Button", "button Ok New Button", "wait 1", "show", "button Choose Profile Button", "wait 1", "show");
        Assert.Contains("text Canvas/ProfilePanel/ListPanel/List/Content/Item(Clone)/Label: O'NEIL.X\n", output);
        Assert.Contains("sound nomatch", output);
        Assert.Contains("Welcome, O'NEIL.X!", output);
        // "data" is itself a JSON string, so the value Pref returns is parsed a second time.
        Assert.Equal(new[] { "O'NEIL.X" }, JsonDocument.Parse(Pref(dir, "data")).RootElement.GetProperty("listProfiles").Deserialize<string[]>());
        // A second run in the same folder reads the save and greets the profile without asking
        // again.
        Assert.Contains("text Canvas/menuPanel/Profile/Welcome: Welcome, O'NEIL.X!", Play.Run(dir, "GameMenu", "wait 1", "show"));
    }

    [Fact]
    public void ChoosesAndDeletesProfilesButNeverTheLast()
    {
        // Active index -1 means no profile is chosen, so the menu opens on the profile list.
        string dir = Seeded(-1, "ANNA", "BOB");
        // Choose BOB, then select ANNA and delete: No cancels, Yes deletes. Finally BOB, now the
        // only profile, gets a confirmed delete, which must leave him in place.
        string output = Play.Run(dir, "GameMenu", "wait 1", "show", "toggle BOB", "button Choose Profile Button", "wait 1", "show",
            "button Change Profile", "toggle ANNA", "button Delete Button", "button No Delete Button", "wait 0.5",
            "button Delete Button", "button Yes Delete Button", "wait 0.5", "toggle BOB", "button Delete Button",
            "button Canvas/ProfilePanel/ConfirmPanel/Yes Delete Button", "wait 0.5");
        Assert.Contains("Content/ANNA/Label: ANNA", output);
        // The list item must be shown before the greeting that choosing it brings.
        Assert.True(output.IndexOf("Content/BOB/Label: BOB") < output.IndexOf("Welcome, BOB!"), output);
        Assert.Equal(new[] { "BOB" }, JsonDocument.Parse(Pref(dir, "data")).RootElement.GetProperty("listProfiles").Deserialize<string[]>());
    }

    [Fact]
    public void StartOpensTheStoryForANewProfileElseTheOfficeAndQuitAsksFirst()
    {
        // A profile typed in this run is new, so Start leads to the opening story.
        Assert.Contains("scene OpeningStory", Play.Run(Play.Folder(), "GameMenu", "wait 1", "type anna", "button Ok New Button", "wait 0.5", "button Start", "wait 1.5"));
        string dir = Seeded(0, "ANNA");
        // A seeded profile is not new, so Start leads to CaseScene. After No closes the quit
        // panel, pressing its Yes is expected not to quit, since the run still reaches CaseScene.
        Assert.Contains("scene CaseScene", Play.Run(dir, "GameMenu", "wait 1", "button Quit", "button No", "button Canvas/quitPanel/Yes", "button Start", "wait 1.5"));
        string output = Play.Run(dir, "GameMenu", "wait 1", "button Quit", "button Yes", "show");
        // Nothing follows the quit message and its click, so the final show prints nothing.
        Assert.EndsWith("Quitting Game!\nsound mouse\n", output);
    }

    [Fact]
    public void HighScoresListEachProfileHighestFirst()
    {
        // The three Home presses leave ANNA at 300 in the asserted list.
        string output = Play.Run(Seeded(0, "ANNA", "BOB=500"), "GameMenu", "wait 1", "key Home", "key Home", "key Home", "button Change Profile",
            "toggle BOB", "button Choose Profile Button", "wait 1", "key End", "button High Score", "wait 0.6", "show");
        // The printed list is ordered by score, highest first, whatever the profile order.
        Assert.Contains("[{\"name\":\"BOB\",\"score\":500},{\"name\":\"ANNA\",\"score\":300}]", output);
        Assert.Contains("List/Row(Clone)/Name: BOB\ntext Canvas/highPanel/Panel/List/Row(Clone)/Score: 500\n"
            + "text Canvas/highPanel/Panel/List/Row(Clone)/Name: ANNA\ntext Canvas/highPanel/Panel/List/Row(Clone)/Score: 300\n", output);
    }

    [Fact]
    public void OptionsSetSoundAndScreenAndAreKept()
    {
        string dir = Play.Folder();
        // Three music min presses, sfx switched off, one sfx plus at full volume, fullscreen
        // switched off.
        Play.Run(dir, "GameMenu", "wait 1", "button Option", "wait 0.6", "button " + Options + "music/min", "button " + Options + "music/min",
            "button " + Options + "music/min", "toggle " + Options + "sfx/Toggle", "button " + Options + "sfx/plus",
            "toggle " + Options + "fullscreen/Toggle", "button Close", "wait 0.6");
        // Three min presses leave the music volume at 0.7, compared to 4 decimal places.
        Assert.Equal(0.7, double.Parse(Pref(dir, "option_music")), 4);
        // sfx stays 1 because plus at full does nothing; "0" marks inactive sfx and windowed mode.
        Assert.Equal(("1", "0", "0"), (Pref(dir, "option_sfx"), Pref(dir, "option_sfx_active"), Pref(dir, "option_fullscreen")));
        // In the next run music still plays, but with sfx off neither click sound is heard.
        string output = Play.Run(dir, "GameMenu", "wait 1", "type ann", "button Ok New Button", "wait 0.5");
        Assert.Contains("sound menu", output);
        Assert.DoesNotContain("sound mouse", output);
        Assert.DoesNotContain("sound cring", output);
    }

    // The plus buttons at full volume and the min button at none are off: they add no click.
    [Fact]
    public void VolumeButtonsDoNothingAtTheEnds()
    {
        string min = "button " + Options + "music/min";
        var down = new List<string> { "wait 1", "button Option", "wait 0.6" };
        // Both lists start with the same three commands.
        var ends = new List<string>(down) { "button " + Options + "music/plus", "button " + Options + "sfx/plus", min };
        for (int i = 0; i < 10; i++)
        {
            down.Add(min);
            // Inserting at index 5 puts the ten min presses after the two plus presses and before
            // the last min. That gives 11 min presses in all, against 10 in the other list.
            ends.Insert(5, min);
        }
        down.Add("button Close");
        ends.Add("button Close");
        int clicks = Count(Play.Run(Play.Folder(), "GameMenu", down.ToArray()), "sound mouse");
        string dir = Play.Folder();
        // Equal click counts show that the plus presses at full and the eleventh min at zero add
        // no click.
        Assert.Equal(clicks, Count(Play.Run(dir, "GameMenu", ends.ToArray()), "sound mouse"));
        Assert.Equal("0", Pref(dir, "option_music"));
        // With music at 0 the menu music is not played.
        Assert.DoesNotContain("sound menu", Play.Run(dir, "GameMenu", "wait 1"));
    }

    [Fact]
    public void OpeningStoryPlaysItsSlidesThenTheOffice()
    {
        string output = Play.Run(Play.Folder(), "OpeningStory", "wait 0.5", "show", "click Story", "wait 1.5", "show", "wait 1", "show", "wait 3", "show", "wait 3.5");
        // The story text is read from the test's output folder, one slide line per text line.
        string[] lines = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Assets", "Texts", "OpeningStory.txt")).Split('\n');
        int at = 0;
        foreach (string shown in new[] { "sound opening1", lines[0], "sound opening2", lines[1], lines[2], "next 3", "sound opening4", lines[3], "scene CaseScene" })
        {
            // Each search starts at the previous match, so every expected piece must come after
            // the one before it.
            at = output.IndexOf(shown, at);
            Assert.True(at >= 0, shown + " missing or out of order in\n" + output);
        }
        // The slides reach "next 3" but no "next 2" line is printed in this run.
        Assert.DoesNotContain("next 2", output);
        // Skip leads straight to CaseScene.
        Assert.Contains("scene CaseScene", Play.Run(Play.Folder(), "OpeningStory", "wait 0.5", "click Story/Skip"));
    }

    [Fact]
    public void EndingStoryMarksTheEndingSeenThenShowsTheCredits()
    {
        string dir = Seeded(0, "ANNA");
        Assert.Contains("scene Credit", Play.Run(dir, "EndingStory", "wait 0.5", "click Story/Skip"));
        // The profile's saved JSON must record endingSequence 2.
        Assert.Contains("\"endingSequence\":2", Pref(dir, "profile_ANNA"));
    }

    [Fact]
    public void CreditsScrollBackToTheMenuAtTheirEndOrOnAClick()
    {
        string output = Play.Run(Seeded(0, "ANNA"), "GameMenu", "wait 1", "button Credit", "wait 1.5", "click Credit");
        // The click on the credits returns to the menu with only the credits music printed in
        // between.
        Assert.Contains("scene Credit\nsound MainGame2\nscene GameMenu", output);
        output = Play.Run(Play.Folder(), "Credit", "wait 4.5", "show", "wait 1");
        // Without a click the credits show "Going Deeper" and then go back to the menu on their
        // own.
        Assert.True(output.IndexOf("text Credit: Going Deeper") < output.IndexOf("scene GameMenu"), output);
    }

    [Fact]
    public void MenuKeysPrintProfilesAndClearSavesOnlyWithCheat()
    {
        string dir = Seeded(0, "ANNA", "BOB");
        // F1 prints the profile names, each followed by a comma. Space without Cheat.txt leaves
        // the save alone.
        Assert.Contains("ANNA,BOB,", Play.Run(dir, "GameMenu", "wait 0.5", "key F1", "key Space"));
        Assert.Contains("profile_ANNA", Play.Saved(dir));
        // Same as Play.Folder(true), but added to an existing folder.
        File.WriteAllText(Path.Combine(dir, "Cheat.txt"), "");
        Play.Run(dir, "GameMenu", "wait 0.5", "key Space");
        Assert.DoesNotContain("profile_ANNA", Play.Saved(dir));
    }

    // The window made 4:3 after the splash: the next scene's camera is letterboxed by the Test
    // script kept on the splash camera.
    [Fact]
    public void LetterboxFitsEachScenesCameraTo16By9()
    {
        // 1440x1080 is 4:3. Fitting 16:9 into it gives a height of 1440×9/16 = 810, which is
        // 810/1080 = 0.75 of the window, leaving (1−0.75)/2 = 0.125 above and below.
        string output = Play.Run(Play.Folder(), "Splash", "window 1440 1080", "show", "wait 3", "show");
        Assert.Contains("camera 0 0 1 1\n", output);
        Assert.Contains("scene Loading", output);
        Assert.Contains("camera 0 0.125 1 0.75\n", output);
    }
}
