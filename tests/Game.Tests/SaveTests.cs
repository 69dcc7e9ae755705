// The rules of the saved game, the options and the sound master, in the test's own process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the game's classes in this process. Their static state is reset by ReadFrom before each
/// test, and the assembly attribute in Play.cs turns off parallel runs so tests don't share that
/// state.
/// </summary>
public class SaveTests
{
    // A fresh read of the saved game and the options from the PlayerPrefs file in dir.
    static void ReadFrom(string dir)
    {
        // In this process the PlayerPrefs file sits directly in this folder, not in a save
        // subfolder as in the host.
        Application.persistentDataPath = dir;
        typeof(Data).GetField("data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(Option).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// Reading back from a copy in a new folder means only what reached the file is seen. The copy
    /// throws if nothing was saved.
    /// </summary>
    static string CopyOf(string dir)
    {
        string copy = Play.Folder();
        File.Copy(Path.Combine(dir, "PlayerPrefs.json"), Path.Combine(copy, "PlayerPrefs.json"));
        return copy;
    }

    static T Item<T>(string field, object value) where T : Component
    {
        T item = new GameObject("item").AddComponent<T>();
        // A misspelled field name makes GetField return null and SetValue throw.
        typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(item, value);
        return item;
    }

    [Fact]
    public void ProfileRules()
    {
        ReadFrom(Play.Folder());
        Data data = Data.instance;
        // An empty folder still has an active profile, but its name is not in the list.
        Assert.False(data.HasProfile(data.activeProfile.name));
        Assert.False(data.NewProfile(""));
        Assert.True(data.NewProfile("ANN"));
        Assert.True(data.activeProfile.IsNew);
        Assert.False(data.NewProfile("ANN"));
        // ANN plus P2 to P6 makes six profiles, so a seventh is refused and the active one stays
        // P6.
        for (int i = 2; i <= 6; i++)
            Assert.True(data.NewProfile("P" + i));
        Assert.False(data.NewProfile("SEVENTH"));
        Assert.Equal("P6", data.activeProfile.name);
        Assert.False(data.LoadProfile("NOBODY"));
        Assert.False(data.DeleteProfile("NOBODY"));
        Assert.True(data.LoadProfile("ANN"));
        Assert.True(data.DeleteProfile("ANN"));
        // Deleting the active profile leaves none active; the remaining names keep their order.
        Assert.Null(data.activeProfile);
        Assert.Equal(new[] { "P2", "P3", "P4", "P5", "P6" }, data.listProfiles);
        Assert.DoesNotContain(data.listHighScore, h => h.name == "ANN");
    }

    [Fact]
    public void ProgressProfilesAndHighScoresAreReadBack()
    {
        string dir = Play.Folder();
        ReadFrom(dir);
        Data.instance.NewProfile("ANN");
        Data.instance.NewProfile("BOB");
        // BOB, created last, is active here, so the progress below belongs to him.
        Data.instance.activeProfile.setCase(new[] { Item<CaseItem>("isOpen", true) });
        Case c = Data.instance.activeProfile.CurrentCase;
        c.setArea(new[] { Item<AreaItem>("starNeeds", 0) });
        c.areas[0].setStage(new[] { Item<StageItem>("id", 0), Item<StageItem>("id", 1) });
        c.areas[0].stages[1].HighScore = 700;
        c.areas[0].stages[1].star = 2;
        Data.instance.activeProfile.SetTutorial(1);
        // Switching back to ANN must be saved, as the read-back finds ANN active.
        Data.instance.LoadProfile("ANN");

        ReadFrom(CopyOf(dir));
        Assert.Equal(new[] { "ANN", "BOB" }, Data.instance.listProfiles);
        Assert.Equal("ANN", Data.instance.activeProfile.name);
        Assert.True(Data.instance.LoadProfile("BOB"));
        Profile bob = Data.instance.activeProfile;
        Assert.Equal(700, bob.CurrentCase.areas[0].stages[1].HighScore);
        // The case's stars come from the star set on stage 1.
        Assert.Equal(2, bob.CurrentCase.stars);
        Assert.True(bob.TutorialShown(1));
        Assert.False(bob.TutorialShown(2));
        Assert.Equal(new[] { "BOB", "ANN" }, Array.ConvertAll(Data.instance.listHighScore, h => h.name));
        // Each profile appears in the high score list, highest first; ANN has no score and counts
        // 0.
        Assert.Equal(new[] { 700, 0 }, Array.ConvertAll(Data.instance.listHighScore, h => h.score));
    }

    [Fact]
    public void SizesFollowTheSceneAndStarsOpenAreas()
    {
        ReadFrom(Play.Folder());
        Data.instance.NewProfile("ANN");
        Profile p = Data.instance.activeProfile;
        p.setCase(new[] { Item<CaseItem>("isOpen", true), Item<CaseItem>("isOpen", false) });
        Assert.Equal(new[] { true, false }, Array.ConvertAll(p.cases, c => c.isOpen));
        p.UnlockNextCase(0);
        // UnlockNextCase on the last case raises no exception, and case 1 stays open.
        p.UnlockNextCase(1);
        Assert.True(p.cases[1].isOpen);

        AreaItem[] areas = { Item<AreaItem>("starNeeds", 0), Item<AreaItem>("starNeeds", 2) };
        Case first = p.cases[0];
        first.setArea(areas);
        first.areas[0].setStage(new[] { Item<StageItem>("id", 0), Item<StageItem>("id", 1) });
        // The second area needs 2 stars, so it starts closed.
        Assert.Equal(new[] { true, false }, Array.ConvertAll(first.areas, a => a.isOpen));
        first.areas[0].stages[0].star = 2;
        // Calling setArea again after 2 stars are earned opens the second area.
        first.setArea(areas);
        Assert.True(first.areas[1].isOpen);
        // Fewer items shrink the areas to one, and that area keeps its two stages.
        first.setArea(new[] { areas[0] });
        Assert.Single(first.areas);
        Assert.Equal(2, first.areas[0].stages.Length);
    }

    [Fact]
    public void HighScoreOnlyRisesAndEvidenceIsFoundUntilShown()
    {
        var stage = new Stage();
        Assert.False(stage.IsFound);
        stage.HighScore = 500;
        // A lower score leaves 500 in place.
        stage.HighScore = 300;
        Assert.Equal(500, stage.HighScore);
        Assert.True(stage.IsFound);
        stage.alreadyFound = true;
        Assert.False(stage.IsFound);
    }

    [Fact]
    public void OptionsAreReadBackAfterSave()
    {
        string dir = Play.Folder();
        ReadFrom(dir);
        // Defaults from an empty folder are fullscreen, sfx on and sfx volume 1.
        Assert.True(Option.Instance.isFullScreen && Option.Instance.sfx_active && Option.Instance.sfx == 1);
        Option.Instance.sfx = 0.3f;
        Option.Instance.music_active = false;
        Option.Instance.isFullScreen = false;
        Option.Instance.save();

        ReadFrom(CopyOf(dir));
        Assert.Equal(0.3f, Option.Instance.sfx);
        Assert.False(Option.Instance.music_active);
        // sfx_active was not changed, so it reads back true.
        Assert.True(Option.Instance.sfx_active);
        Assert.False(Option.Instance.isFullScreen);
    }

    [Fact]
    public void MutedSoundsStaySilentAndMusicIsNotRestarted()
    {
        ReadFrom(Play.Folder());
        Option.Instance.sfx = 0.5f;
        Option.Instance.sfx_active = false;
        // The old SoundMaster is destroyed and an Engine.Step follows before SoundMaster.Instance
        // is used again.
        UnityEngine.Object.Destroy(SoundMaster.Instance.gameObject);
        Engine.Step();
        var heard = new List<string>();
        // The handler is removed in finally so later logging does not land in this list.
        Engine.Log += heard.Add;
        try
        {
            SoundMaster.Instance.playSfx("mouse");
            SoundMaster.Instance.setSfxVolume(Option.Instance.sfx);
            SoundMaster.Instance.playSfx("MOUSE");
            SoundMaster.Instance.playMusic("MainGame");
            SoundMaster.Instance.playMusic("maingame");
            SoundMaster.Instance.playMusic("menu");
        }
        finally
        {
            Engine.Log -= heard.Add;
        }
        // Of the two sfx calls one is heard, as "mouse" at 0.5. MainGame and maingame give a
        // single music line, and menu gives another.
        Assert.Equal(new[] { "sound mouse at 0.5", "sound MainGame", "sound menu" }, heard);
    }
}
