// Plays the hidden-object stage (items, ghost capture, magnifier, cheat keys) and the item check tool (Checking).
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

public class StageTests
{
    const string Stage = "InGameHiddenObject";
    /// <summary>
    /// Items sit under the stage's clone, and click paths start here.
    /// </summary>
    const string Items = "Stage1-1-1(Clone)/";

    // A new profile ANN played up to its first stage (case 1, area 1, stage 1), then the commands.
    static string Reach(string dir, params string[] commands)
    {
        // Typing ANN and pressing Ok make the profile. The scene commands then go case, area,
        // stage.
        string[] route = { "wait 1", "type ANN", "button Ok New Button", "wait 1", "scene CaseScene", "scene AreaScene", "scene " + Stage };
        return Play.Run(dir, "GameMenu", route.Concat(commands).ToArray());
    }

    // The texts of each `show`, in order.
    static string[] Shows(string output)
    {
        // Each piece ends where a line starting "saved " begins, and what follows the last one is
        // dropped.
        string[] parts = output.Split("\nsaved ");
        return parts.Take(parts.Length - 1).ToArray();
    }

    // A text of a show, by the end of its path; null when not shown.
    static string Text(string show, string path)
    {
        // The path must end the line's object path, and the first match wins.
        Match m = Regex.Match(show, "\ntext [^\n]*" + Regex.Escape(path) + ": ([^\n]*)");
        return m.Success ? m.Groups[1].Value : null;
    }

    static string[] List(string show)
    {
        // The four slots of the list. An empty slot gives null.
        return Enumerable.Range(1, 4).Select(i => Text(show, "List/Item" + i)).ToArray();
    }

    static string Click(string item)
    {
        return "click " + Items + item;
    }

    // The profile ANN as saved.
    static JsonElement Profile(string dir)
    {
        // The profile is a JSON string inside the PlayerPrefs JSON, so it is parsed twice.
        string json = JsonDocument.Parse(Play.Saved(dir)).RootElement.GetProperty("profile_ANN").GetString();
        return JsonDocument.Parse(json).RootElement;
    }

    static JsonElement FirstStage(string dir)
    {
        return Profile(dir).GetProperty("cases")[0].GetProperty("areas")[0].GetProperty("stages")[0];
    }

    // Each start of the stage brings the next tutorial: run twice, closing tutorial 1, then 2,
    // then the commands and every listed item clicked by its name. The first run reads the item
    // that then fills the place of the first found; the evidence (listed first with this seed)
    // goes last. Shows: the list after the first find, the win panel.
    static string Win(string dir, string[] list, params string[] before)
    {
        string[] first = before.Concat(new[] { Click(list[1]), "wait 2", "show" }).ToArray();
        // The same seed and the same clicks mean the second run refills the list with this same
        // item.
        string refill = List(Shows(Play.Run(dir, Stage, new[] { "wait 1.1", "click Tutorials/Tutorial1" }.Concat(first).ToArray())).Last())[1];
        Assert.DoesNotContain(refill, list);
        // The evidence goes last, so every other item is found before it.
        string[] rest = { Click(list[2]), Click(list[3]), Click(refill), Click(list[0]), "wait 8", "show" };
        return Play.Run(dir, Stage, new[] { "wait 1.1", "click Tutorials/Tutorial2" }.Concat(first).Concat(rest).ToArray());
    }

    static int Number(string show, string path)
    {
        return int.Parse(Text(show, "WinPanel/" + path));
    }

    [Fact]
    public void ItemsFoundByTheirListedNamesScoreAndTheWinIsSaved()
    {
        string dir = Play.Folder();
        string[] shows = Shows(Reach(dir, "wait 1.1", "show", "wait 2", "show"));
        // tutorial 1 holds the timer until it is clicked
        Assert.Equal(Text(shows[0], "Timer"), Text(shows[1], "Timer"));
        Assert.Equal("3", Text(shows[0], "Hint/Count"));
        string[] list = List(shows[0]);
        // Four different names and no empty slot.
        Assert.Equal(4, list.Distinct().Count(n => n != null));

        string[] won = Shows(Win(dir, list, "button Hint"));
        Assert.NotEqual(Text(shows[1], "Timer"), Text(won[0], "Timer"));
        Assert.Equal("2", Text(won[0], "Hint/Count"));
        int score = Number(won[1], "Score"), total = Number(won[1], "Total Score");
        // Five items at 200 each: the four listed and the refill.
        Assert.Equal(5 * 200, score);
        // Two hints left of three, at 200 each.
        Assert.Equal(2 * 200, Number(won[1], "Bonus Hint"));
        Assert.Equal(score + Number(won[1], "Bonus Hint") + Number(won[1], "Bonus Fast Find") + Number(won[1], "Bonus Time"), total);
        Assert.Equal(total, FirstStage(dir).GetProperty("highScore").GetInt32());
        Assert.Equal(3, FirstStage(dir).GetProperty("star").GetInt32());
        // Two starts showed tutorials 1 and 2, and the third slot is still 0.
        Assert.Equal("[1,2,0]", Profile(dir).GetProperty("tutorials").ToString().Replace(" ", ""));
    }

    [Fact]
    public void QuickFindsRefillTheListAndTheStageIsWonOnceWithItsTime()
    {
        // with this seed Old Key (the evidence), Pocket Watch, Broken Cup and Silver Ring are listed, Torn Letter not
        string output = Reach(Play.Folder(), "wait 1.1", "click Tutorials/Tutorial1", Click("Pocket Watch"), Click("Broken Cup"), "wait 2", "show",
            Click("Old Key"), Click("Silver Ring"), Click("Torn Letter"), "wait 1.85", "click HiddenObjectManage", "show", "wait 7");
        string[] shows = Shows(output);
        // two found at once: the unlisted item takes the place of the first
        Assert.Equal(new[] { "Old Key", "Torn Letter", null, "Silver Ring" }, List(shows[0]));
        // the evidence still fading when the last item is found: one win; a click during the count-up shows the time too
        Assert.Single(Regex.Matches(output, "sound upgrade"));
        Assert.Equal("1000", Text(shows[1], "WinPanel/Score"));
        Assert.Equal("00:05", Text(shows[1], "WinPanel/Time"));
    }

    [Fact]
    public void MissesInARowBringAPenaltyThatIgnoresClicks()
    {
        // closing the tutorial is a miss too; after 2 s the count starts again; the fifth miss in
        // a row brings the penalty, and the sixth is not heard; 5 s later misses count again
        string miss = "click " + Items.TrimEnd('/');
        string output = Reach(Play.Folder(), "wait 1.1", "click Tutorials/Tutorial1", "wait 2", miss, miss, miss, miss, "wait 2", miss, miss, miss, miss, miss, miss, "wait 5", miss);
        // 1 for the tutorial close, + 4, + 5 heard (the sixth is not), + 1 after the penalty = 11.
        Assert.Equal(1 + 4 + 5 + 1, Regex.Matches(output, "sound nomatch").Count);
    }

    [Fact]
    public void GhostCaughtWithTheCameraScoresAndIsSaved()
    {
        string dir = Play.Folder();
        string[] list = List(Shows(Reach(dir, "wait 1.1", "show"))[0]);
        // the ghost comes at 41 s of play with this seed; a click with the camera closed catches nothing
        string output = Win(dir, list, "wait 41", "button Camera", "rclick", "click " + Items + "ghost1", "button Camera", "click " + Items + "ghost1", "wait 4");
        // Counts only the mouse sounds before the first camera sound.
        Assert.Equal(2, Regex.Matches(output.Split("sound camera")[0], "sound mouse").Count);
        // 10000 for the ghost on top of the five items.
        Assert.Equal(10000 + 5 * 200, Number(Shows(output)[1], "Score"));
        Assert.Equal(1, Profile(dir).GetProperty("cases")[0].GetProperty("ghostTimeCapture").GetInt32());
    }

    [Fact]
    public void TutorialsComeOneAStageAndTheCameraTutorialEndsWithTheGhost()
    {
        string dir = Play.Folder();
        string output = Reach(dir, "wait 1.1", "click Tutorials/Tutorial1", "button Pause", "button Restart", "wait 1.1", "show", "wait 1", "show",
            "click Tutorials/Tutorial2", "button Pause", "button Restart", "wait 1.1", "rclick", "click " + Items + "ghostTut", "wait 0.5");
        string[] shows = Shows(output);
        Assert.Equal(Text(shows[0], "Timer"), Text(shows[1], "Timer"));
        // the third: tutorial ghost and camera; a right click closes the camera and it comes back
        string third = output.Substring(output.LastIndexOf("scene " + Stage));
        string[] parts = third.Split("sound camera");
        Assert.Equal(2, Regex.Matches(parts[0], "sound mouse").Count);
        // The screen size is printed after the last mouse sound before the camera, and never after
        // the camera sound.
        Assert.Contains("1920x1080", parts[0].Substring(parts[0].LastIndexOf("sound mouse")));
        Assert.DoesNotContain("1920x1080", parts[1]);
        Assert.Equal("[1,2,3]", Profile(dir).GetProperty("tutorials").ToString().Replace(" ", ""));
    }

    [Fact]
    public void MagnifierFollowsTheMouseUntilAClick()
    {
        string output = Reach(Play.Folder(), "wait 1.1", "click Tutorials/Tutorial1", "button Magnify", "hover GhostFound/Photo", "click GhostFound/Photo", "hover " + Items.TrimEnd('/'));
        // Magnify prints the mouse, the canvas size, the screen, then where the lens goes
        string[] lens = Regex.Matches(output, "1920x1080\n([^\n]*)").Select(m => m.Groups[1].Value).Distinct().ToArray();
        Assert.Equal(new[] { "(640.0, 360.0, 5.0)", "(856.0, 360.0, 9.0)" }, lens);
    }

    [Fact]
    public void CheatKeysWinAndShowTutorialsOnlyWithCheatFile()
    {
        string[] keys = { "wait 1.1", "click Tutorials/Tutorial1", "key Alpha2", "click Tutorials/Tutorial2", "key Alpha3", "wait 0.1", "click " + Items + "ghostTut", "wait 4", "key Space", "wait 3", "show" };
        foreach (bool cheat in new[] { true, false })
        {
            string dir = Play.Folder(cheat);
            string show = Shows(Reach(dir, keys)).Last();
            // Without Cheat.txt the keys do nothing, so there is no win panel text.
            Assert.Equal(cheat ? "100000" : null, Text(show, "WinPanel/Score"));
            // With the file, the keys went through tutorials 2 and 3 and added a slot. Without it,
            // only the first was shown.
            Assert.Equal(cheat ? "[1,2,3,0]" : "[1]", Profile(dir).GetProperty("tutorials").ToString().Replace(" ", ""));
        }
    }

    [Fact]
    public void CheckingWalksTheItemsOfTheStages()
    {
        // Thirteen presses for twelve items.
        var commands = new[] { "wait 0.1" }.Concat(Enumerable.Repeat(new[] { "button Next", "show" }, 13).SelectMany(c => c)).ToArray();
        string[] names = Regex.Matches(Play.Run(Play.Folder(), "Checking", commands), "text Canvas/Name: ([^\n]*)").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal("old_key", names[0]);
        Assert.Equal(12, names.Distinct().Count());
        // Past the last item, Next stays on it.
        Assert.Equal(names[11], names[12]);
    }
}
