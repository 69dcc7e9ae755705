// Plays the office (CaseScene) and the area map (AreaScene) with its memory and puzzle games.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

public class CaseTests
{
    /// <summary>
    /// The map's object path prefix. The last ending play swaps Case1 for Case2 by string replace,
    /// so keep the case number in this form.
    /// </summary>
    const string Map = "Case1(Clone)/";

    // Progress won by playing a new profile ANN (with Cheat.txt, Space wins a stage): [0] stage 1
    // of area 1 won and its evidence shown; [1] back from the last stage of area 1; [2] area 1
    // concluded (memory game skipped), back from the last stage of area 2; [3] areas 2 and 3
    // concluded, back from the last stage of area 4.
    static readonly Lazy<string[]> Progress = new Lazy<string[]>(() =>
    {
        string[][] plays =
        {
            new[] { "wait 1", "type ANN", "button Ok New Button", "wait 1", "scene CaseScene", "scene AreaScene", "click " + Map + "Dialog/skip",
                "wait 0.6" }.Concat(Win(1, 1, "click Tutorials/Tutorial1")).Append("wait 8").ToArray(),
            Win(1, 2, "click Tutorials/Tutorial2"),
            Conclude("Memory", 2, "click Stage1-2-1(Clone)/ghostTut", "wait 4"),
            Conclude("Puzzle", 3).Concat(Conclude("Memory", 4)).ToArray()
        };
        // Each play starts from a copy of the save the play before left, so later plays never
        // change an earlier folder.
        var dirs = new string[plays.Length];
        for (int i = 0; i < plays.Length; i++)
        {
            // Only play 0 starts fresh at GameMenu with a new profile. The rest resume at
            // AreaScene, all with the cheat file so Space can win.
            dirs[i] = i == 0 ? Play.Folder(true) : Saved(dirs[i - 1], true);
            Play.Run(dirs[i], i == 0 ? "GameMenu" : "AreaScene", plays[i]);
        }
        return dirs;
    });

    // The conclusion of the area before (its minigame and chat skipped), then both stages of the area won.
    static string[] Conclude(string game, int area, params string[] tutorial)
    {
        // The skip clicks cut the minigame and the chat short. The waits are the game seconds the
        // scene needs before each next click.
        return new[] { "wait 13", "click " + game + "(Clone)/skip", "wait 8", "click " + Map + "Dialog/skip", "wait 9" }
            .Concat(Win(area, 1, tutorial)).Append("wait 8").Concat(Win(area, 2)).ToArray();
    }

    static string[] Win(int area, int stage, params string[] tutorial)
    {
        // Any tutorial clicks come before Space, because the stage is only won after its tutorial
        // is closed.
        return new[] { "click " + Map + "Area" + area, "wait 1", "click " + Map + "Area" + area + "/Stage" + stage, "wait 2.8" }
            .Concat(tutorial).Concat(new[] { "key Space", "wait 3", "button Selesai" }).ToArray();
    }

    // A new folder holding the saved game of another.
    static string Saved(string from, bool cheat = false)
    {
        // Only PlayerPrefs.json is copied, so whether the cheat file exists comes from the cheat
        // argument, never from the source folder.
        string dir = Play.Folder(cheat);
        Directory.CreateDirectory(Path.Combine(dir, "save"));
        File.Copy(Path.Combine(from, "save", "PlayerPrefs.json"), Path.Combine(dir, "save", "PlayerPrefs.json"));
        return dir;
    }

    static JsonElement Profile(string dir)
    {
        // The profile is stored as a JSON string inside the PlayerPrefs JSON, so it is parsed
        // twice.
        return JsonDocument.Parse(JsonDocument.Parse(Play.Saved(dir)).RootElement.GetProperty("profile_ANN").GetString()).RootElement;
    }

    // The output cut at each `show`'s saved game: part i ends with what the i-th show printed.
    static string[] Shows(string output)
    {
        // The last part holds what came after the last show. With four shows, part 4 is what the
        // final wait printed.
        return output.Split("saved {");
    }

    static string Sounds(string output)
    {
        // Substring(6) drops the "sound " prefix, so "sound flip" becomes "flip". Sounds keep the
        // order they were printed in.
        return string.Join(" ", output.Split('\n').Where(l => l.StartsWith("sound ")).Select(l => l.Substring(6)));
    }

    [Fact]
    public void OfficeChatThenCaseNotebookAndPlay()
    {
        string[] shows = Shows(Play.Run(Play.Folder(), "CaseScene", "wait 2.5", "show", "click Dialog/ester", "wait 1.2", "show",
            "click Dialog/skip", "wait 1.5", "show"));
        Assert.Contains("text Dialog/ballon_client/text: Are you Ester, the detective? I need your help.", shows[0]);
        Assert.Contains("text Dialog/ballon/text: I am. Sit down and tell me everything.", shows[1]);
        Assert.DoesNotContain("text Dialog", shows[2]);
        Assert.Contains("sound cring", shows[2]);

        // back in the office with the first stage won (3 of 12 stars)
        shows = Shows(Play.Run(Saved(Progress.Value[0]), "CaseScene", "wait 1", "hover CaseController/Case1", "show",
            "click CaseController/Case1", "wait 1", "show", "click CaseController/Case1/Notebook/notebook/back", "wait 1",
            "click CaseController/Case2", "wait 1", "show", "click CaseController/Case1", "wait 1",
            "click CaseController/Case1/Notebook/notebook/play", "wait 0.9", "show", "wait 0.2"));
        Assert.Contains("text CaseController/Description: Case 1. The Harlow House.", shows[0]);
        // One stage won gives 3 of 24, which is 12.5 %, and the percentage is shown cut down to
        // 12.
        Assert.Contains("text CaseController/Case1/Notebook/notebook/progress: 3/24", shows[1]);
        Assert.Contains("text CaseController/Case1/Notebook/notebook/percentage: 12 %", shows[1]);
        Assert.DoesNotContain("text CaseController", shows[2]);
        // The scene changes between 0.9 s and 1.1 s after play is clicked. Part 3 is taken before
        // the change and part 4 after it.
        Assert.DoesNotContain("scene AreaScene", shows[3]);
        Assert.Contains("scene AreaScene", shows[4]);
    }

    [Fact]
    public void AreaMapOpensAreasNotebookStagesAndMenu()
    {
        string[] shows = Shows(Play.Run(Play.Folder(), "CaseScene", "wait 2.5", "click Dialog/skip", "scene AreaScene", "wait 1.5", "show",
            "click " + Map + "Dialog/skip", "wait 0.6", "click " + Map + "Area2", "wait 1", "show", "click " + Map + "Area1", "wait 1", "show",
            "click " + Map + "sheet", "wait 1", "show", "click " + Map + "note/notebook/back", "wait 1", "show", "click " + Map + "menu", "wait 1"));
        Assert.Contains("text " + Map + "Dialog/Anna/text: This is my grandmother's house.", shows[0]);
        // With no stars these locks imply area 2 opens at 2 stars and area 4 at 6. The later check
        // with 3 stars puts area 3 at 4.
        Assert.Contains("text " + Map + "Area2/light/lock/lock: Earn 2 more", shows[1]);
        Assert.Contains("text " + Map + "Area4/light/lock/lock: Earn 6 more", shows[1]);
        // A locked area, when clicked, shows no description.
        Assert.DoesNotContain("Desc", shows[1]);
        Assert.Contains("text " + Map + "Area1/Desc: The Harlow house.", shows[2]);
        Assert.Contains("text " + Map + "Area1/Stage1/score: 0", shows[2]);
        Assert.DoesNotContain("Stage2/score", shows[2]);
        Assert.Contains("text " + Map + "note/notebook/progress: 0/24", shows[3]);
        Assert.DoesNotContain("notebook", shows[4]);
        Assert.Contains("scene CaseScene", shows[5]);

        // back after the first stage won: its high score, the second stage now open, area 2 open (3 stars), area 3 not
        string dir = Saved(Progress.Value[0]);
        shows = Shows(Play.Run(dir, "AreaScene", "wait 0.5", "click " + Map + "Area1", "wait 1", "show",
            "click " + Map + "Area1/Stage1", "wait 1.7", "show"));
        int high = Profile(dir).GetProperty("cases")[0].GetProperty("areas")[0].GetProperty("stages")[0].GetProperty("highScore").GetInt32();
        // The newline stops a longer score that starts with the same digits from matching.
        Assert.Contains("text " + Map + "Area1/Stage1/score: " + high + "\n", shows[0]);
        Assert.Contains("text " + Map + "Area1/Stage2/score: 0", shows[0]);
        Assert.DoesNotContain("Area2/light/lock/lock", shows[0]);
        Assert.Contains("text " + Map + "Area3/light/lock/lock: Earn 1 more", shows[0]);
        Assert.Contains("scene InGameHiddenObject", shows[1]);
    }

    [Fact]
    public void JournalConclusionMinigameChatNoteThenCaseClearedThenEnding()
    {
        string dir = Saved(Progress.Value[1]);
        // Cards 1 and 4 form one pair and cards 2 and 3 the other, as the memory test also shows.
        string[] shows = Shows(Play.Run(dir, "AreaScene", "wait 1", "show", "wait 12.5", "click Memory(Clone)/Card1", "wait 1",
            "click Memory(Clone)/Card4", "wait 1", "click Memory(Clone)/Card2", "wait 1", "click Memory(Clone)/Card3", "wait 10", "show",
            "click " + Map + "Dialog", "wait 1.2", "click " + Map + "Dialog", "wait 1.2", "click " + Map + "Dialog", "wait 8", "show"));
        Assert.Contains("sound evidencefound", shows[0]);
        Assert.Contains("text " + Map + "note/notebook/progress: 6/24", shows[0]);
        // Two stages won: 6 of 24 gives exactly 25 %.
        Assert.Contains("text " + Map + "note/notebook/percentage: 25 %", shows[0]);
        Assert.DoesNotContain("percament", shows[0]);
        Assert.Contains("percament", shows[1]);
        Assert.Contains("text " + Map + "Dialog/Ester/text: These letters were hidden behind the mirror.", shows[1]);
        Assert.Contains("sound upgrade", shows[2]);
        JsonElement area = Profile(dir).GetProperty("cases")[0].GetProperty("areas")[0];
        Assert.True(area.GetProperty("isComplete").GetBoolean());
        Assert.True(area.GetProperty("stages")[1].GetProperty("alreadyFound").GetBoolean());
        // The area is complete but the case is not, because only the first of its areas is
        // concluded.
        Assert.False(Profile(dir).GetProperty("cases")[0].GetProperty("isComplete").GetBoolean());

        // the last area of case 1: Case Cleared, the final conclusion, the closing chat, case 2 opened
        dir = Saved(Progress.Value[3]);
        string[] end = { "wait 12", "click Puzzle(Clone)/skip", "wait 8", "click " + Map + "Dialog", "wait 1.2", "click " + Map + "Dialog",
            "wait 1.2", "click " + Map + "Dialog", "wait 34", "show", "click " + Map + "Dialog", "wait 1.2", "click " + Map + "Dialog", "wait 1.5" };
        shows = Shows(Play.Run(dir, "AreaScene", end));
        Assert.Contains("text " + Map + "Dialog/Anna/text: Thank you. The house is quiet at last.", shows[0]);
        Assert.Contains("scene CaseScene", shows[1]);
        JsonElement profile = Profile(dir);
        Assert.True(profile.GetProperty("cases")[0].GetProperty("isComplete").GetBoolean());
        Assert.True(profile.GetProperty("cases")[1].GetProperty("isOpen").GetBoolean());
        // The ending count stays 0 while a case other than the last is cleared. It only goes to 1
        // after the last case, as checked below.
        Assert.Equal(0, profile.GetProperty("endingSequence").GetInt32());

        // the last case: the ending is due, and the office plays the ending chat to its last line (its file, like
        // every chat's, ends with a newline), then EndingStory (case 2 brought by hand to where case 1 stood:
        // playing it would take minutes of game time)
        dir = Saved(Progress.Value[3]);
        // The profile is a JSON string inside the prefs, so it is parsed, edited and written back
        // as a string.
        JsonObject prefs = JsonNode.Parse(Play.Saved(dir)).AsObject(), last = JsonNode.Parse((string)prefs["profile_ANN"]).AsObject();
        // Case 2 becomes a copy of case 1's progress, so the same end steps work once the names
        // are changed to Case2.
        last["cases"][1] = last["cases"][0].DeepClone();
        last["cases"][0]["isComplete"] = true;
        last["currentCase"] = 1;
        prefs["profile_ANN"] = last.ToJsonString();
        File.WriteAllText(Path.Combine(dir, "save", "PlayerPrefs.json"), prefs.ToJsonString());
        string output = Play.Run(dir, "AreaScene", end.Select(c => c.Replace("Case1", "Case2")).Concat(new[] { "wait 1.5", "show",
            "click Dialog/ester", "wait 1.2", "click Dialog/ester", "wait 1.2", "click Dialog/ester", "wait 1.5" }).ToArray());
        Assert.Contains("text Case2(Clone)/Dialog/Victor/text: The lights stayed on tonight.", output);
        Assert.Contains("text Dialog/ballon_client/text: You solved every case.", output);
        Assert.Equal(1, Profile(dir).GetProperty("endingSequence").GetInt32());
        Assert.Contains("scene EndingStory", output);
    }

    [Fact]
    public void MemoryKeepsPairsTurnsBackMismatchesAndSkips()
    {
        string output = Play.Run(Saved(Progress.Value[1]), "AreaScene", "wait 13.5", "click Memory(Clone)/Card1", "wait 0.5",
            "click Memory(Clone)/Card2", "wait 2", "click Memory(Clone)/Card1", "wait 0.5", "click Memory(Clone)/Card4", "wait 1",
            "click Memory(Clone)/Card4", "wait 1", "click Memory(Clone)/skip", "wait 7.5");
        // the four cards turn, a mismatch turns back, a pair stays (a click on it does nothing), skip turns all
        Assert.Equal("menu evidencefound flip flip flip flip flip flip nomatch flip flip flip flip itemfound flip flip flip flip",
            Sounds(output));
        Assert.Contains("Texts/CaseChat/Case1/Area1", output);
    }

    [Fact]
    public void PuzzlePiecesSnapNearTheirPlacesAndLock()
    {
        // Pieces 1 to 3 snap when dropped about half a unit off centre. Piece 4 dropped far away
        // does not snap, and dragging the snapped piece 1 again gives no sound.
        string[] shows = Shows(Play.Run(Saved(Progress.Value[2]), "AreaScene", "wait 11", "drag Puzzle(Clone)/Piece1 -0.4 0.55",
            "drag Puzzle(Clone)/Piece2 0.5 0.5", "drag Puzzle(Clone)/Piece3 -0.5 -0.5", "drag Puzzle(Clone)/Piece4 5 3",
            "drag Puzzle(Clone)/Piece1 6 2", "wait 8", "show", "drag Puzzle(Clone)/Piece4 0.55 -0.5", "wait 8", "show"));
        // Three snaps give three itemfound sounds. The case chat only loads after the fourth piece
        // finishes the puzzle.
        Assert.Equal("menu evidencefound itemfound itemfound itemfound", Sounds(shows[0]));
        Assert.DoesNotContain("CaseChat", shows[0]);
        Assert.Contains("sound itemfound", shows[1]);
        Assert.Contains("Texts/CaseChat/Case1/Area2", shows[1]);
    }

    [Fact]
    public void OfficeAndMapCheatKeysOnlyWithCheatFile()
    {
        string[] keys = { "wait 2.5", "click Dialog/skip", "scene CaseScene", "key O", "wait 2.5", "show", "key E", "wait 2.5", "show",
            "key M", "scene CaseScene", "key N", "scene AreaScene", "click " + Map + "Dialog/skip", "wait 1", "key Alpha1", "wait 1.5", "show",
            "key Alpha2", "wait 1.5", "show", "key Alpha3", "wait 1.5", "show",
            "key Alpha4", "wait 1.5", "show", "key O", "wait 1.5", "show", "key E", "wait 1.5", "show", "click " + Map + "Dialog",
            "wait 1.2", "click " + Map + "Dialog", "wait 1" };
        // The same key list runs twice: first with the cheat file, where each key acts, then
        // without it.
        string output = Play.Run(Play.Folder(true), "CaseScene", keys);
        string[] shows = Shows(output);
        Assert.Contains("text Dialog/ballon_client/text: Are you Ester, the detective?", shows[0]);
        Assert.Contains("text Dialog/ballon_client/text: You solved every case.", shows[1]);
        Assert.Contains("scene OpeningStory", shows[2]);
        Assert.Contains("scene EndingStory", shows[2]);
        Assert.Contains("text " + Map + "Dialog/Ester/text: These letters were hidden", shows[2]);
        Assert.Contains("text " + Map + "Dialog/Ester/text: The box under the oak", shows[3]);
        Assert.Contains("text " + Map + "Dialog/Ester/text: The cellar door was nailed", shows[4]);
        Assert.Contains("text " + Map + "Dialog/Ester/text: Her bed in the attic", shows[5]);
        Assert.Contains("text " + Map + "Dialog/Anna/text: This is my grandmother's house.", shows[6]);
        Assert.Contains("text " + Map + "Dialog/Anna/text: Thank you. The house is quiet at last.", shows[7]);
        // The last scene printed has to be the office, after the area chats played by the number
        // keys.
        Assert.Equal("scene CaseScene", output.Split('\n').Last(l => l.StartsWith("scene ")).Trim());

        output = Play.Run(Play.Folder(), "CaseScene", keys);
        Assert.DoesNotContain("text Dialog", output);
        Assert.DoesNotContain("scene OpeningStory", output);
        Assert.DoesNotContain("scene EndingStory", output);
        // Splitting on the path gives one more part than there are matches, so Single means
        // exactly one case chat loaded.
        Assert.Single(output.Split("Texts/CaseChat/").Skip(1));
    }
}
