// Builders of the hidden-object stage (InGameHiddenObject), the item check tool (Checking) and their stage prefabs.
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    /// <summary>
    /// The twelve item names are cycled through the stages, six at a time.
    /// </summary>
    static readonly string[] ItemNames =
    {
        "old_key", "pocket_watch", "red_scarf", "broken_cup", "silver_ring", "torn_letter",
        "oil_lamp", "music_box", "glass_eye", "rusty_knife", "black_feather", "wax_seal"
    };

    /// <summary>
    /// There are six item spots, one for each item of a stage. Their order matches the item order,
    /// so the first spot holds the evidence.
    /// </summary>
    static readonly Vector2[] ItemPlaces =
    {
        new Vector2(-6, 2), new Vector2(-2, 2.5f), new Vector2(2, 2), new Vector2(6, 2.5f), new Vector2(-4, -1.5f), new Vector2(4, -1.5f)
    };

    static void InGameHiddenObject()
    {
        Build.MainCamera();
        // The magnify camera renders into a 256x256 texture with a 24-bit depth buffer.
        Camera magnifyCamera = Build.Obj("Magnify Camera", 0, 0, -10).Add<Camera>();
        magnifyCamera.targetTexture = new RenderTexture(256, 256, 24);
        // Magnify first: the lens follows the mouse before the manager reads a click in the same frame.
        GameObject game = Build.Obj("HiddenObjectManage");
        Magnify magnify = game.Add<Magnify>();
        HiddenObjectManage manager = game.Add<HiddenObjectManage>();

        // The UI: a canvas of 1280x720 with the panels the manager shows and hides.
        GameObject canvas = Build.Ui("Canvas");
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1280, 720);
        // The four item-list texts sit at x -6, -2, 2 and 6, along y -4.5.
        GameObject inGame = Build.Ui("InGamePanel", canvas);
        var list = new Text[4];
        for (int i = 0; i < list.Length; i++)
            list[i] = Build.Obj("List/Item" + (i + 1), -6 + 4 * i, -4.5f, 0, inGame, true).Add<Text>();
        // Each button calls the manager method of the same name, except "Camera", which calls
        // CameraP.
        Build.Button("Hint", manager, "Hint", inGame);
        Build.Button("Magnify", manager, "Magnify", inGame);
        Build.Button("Camera", manager, "CameraP", inGame);
        Build.Button("Pause", manager, "Pause", inGame);
        GameObject penalty = Build.Ui("PenaltyPanel", canvas);
        // The penalty warning carries an Animation, and its panel starts hidden.
        Build.Ui("Warning", penalty).Add<Animation>();
        penalty.SetActive(false);
        GameObject win = Build.Ui("WinPanel", canvas);
        foreach (string text in new[] { "Score", "Total Score", "Bonus Hint", "Bonus Fast Find", "Bonus Time", "Time" })
            Build.Ui(text, win).Add<Text>();
        // The three win stars start inactive.
        for (int i = 1; i <= 3; i++)
            Build.Ui("star_panel/star" + i, win).SetActive(false);
        Build.Button("Selesai", manager, "Selesai", win);
        GameObject pause = Build.Ui("PausePanel", canvas);
        Build.Button("Resume", manager, "Resume", pause);
        Build.Button("Restart", manager, "Restart", pause);
        Build.Button("Home", manager, "Home", pause);
        // Magnify moves the lens (two levels up from the image) within the canvas (four levels up).
        magnify.magnifyCamera = magnifyCamera;
        // The path builds MagnifyPanel/Lens/Mask/Image, and the same shape is built for
        // CameraPanel.
        magnify.Set("magnifyImage", Build.Ui("MagnifyPanel/Lens/Mask/Image", canvas).Add<Image>());
        magnify.Set("cameraImage", Build.Ui("CameraPanel/Lens/Mask/Image", canvas).Add<Image>());
        // The panels were made implicitly by the image paths, so they are looked up from the
        // canvas.
        GameObject magnifyPanel = canvas.transform.Find("MagnifyPanel").gameObject;
        GameObject cameraPanel = canvas.transform.Find("CameraPanel").gameObject;
        magnifyPanel.SetActive(false);
        cameraPanel.SetActive(false);

        // Where found evidence and ghost photos show: photo (with its frame), caption, flash.
        GameObject found = Build.Obj("GhostFound", 0, 0, -1);
        // The photo sits at x 3. The frame is built under it, through the "Photo/Frame" path.
        Build.Obj("Photo", 3, 0, 0, found).Sprite();
        Build.Obj("Photo/Frame", 0, 0, 0, found).Sprite();
        Build.Obj("Caption", 0, 0, 0, found).Sprite().gameObject.SetActive(false);
        Build.Obj("Flash", 0, 0, 0, found).Sprite();
        Build.Obj("Text", 0, -1, 0, found).Label();
        found.SetActive(false);

        // Tutorials: screen-wide, in front of everything; a click closes the first two.
        var tutorials = new TutorialControl[3];
        for (int i = 0; i < tutorials.Length; i++)
        {
            // The tutorials share a "Tutorials" parent. Each is an 18x10 box nearer the camera
            // than the stage.
            GameObject tutorial = Build.Obj("Tutorials/Tutorial" + (i + 1), 0, 0, -5);
            tutorial.Box(18, 10);
            // The first two tutorials use TutorialControl and the third uses
            // CameraTutorialControl. Their ids are 1 to 3.
            tutorials[i] = i < 2 ? tutorial.Add<TutorialControl>() : tutorial.Add<CameraTutorialControl>();
            tutorials[i].Set("id", i + 1);
            tutorial.SetActive(false);
        }

        // 16 prefabs is 2 cases × 4 areas × 2 stages, so every stage has one.
        manager.Set("textList", list).Set("hintText", Build.Ui("Hint/Count", inGame).Add<Text>())
            .Set("timerText", Build.Ui("Timer", inGame).Add<Text>()).Set("gameplayPrefabs", StagePrefabs(16))
            .Set("inGamePanel", inGame).Set("pinaltyPanel", penalty).Set("winPanel", win)
            .Set("magnifyPanel", magnifyPanel).Set("cameraPanel", cameraPanel).Set("pausePanel", pause)
            .Set("ghostFound", found).Set("ghostcapture", Build.Blank()).Set("evidencesp", Build.Blank())
            .Set("ghostSprite", Build.Blanks(2)).Set("ghostPhoto", Build.Blanks(2)).Set("ghostPhotos1", Build.Blanks(2))
            .Set("ghostPhotos2", Build.Blanks(2)).Set("tutorials", tutorials);
    }

    static void Checking()
    {
        Build.MainCamera();
        Checking checking = Build.Obj("Checking").Add<Checking>();
        checking.Set("name_text", Build.Ui("Canvas/Name").Add<Text>()).Set("image", Build.Ui("Canvas/Image").Add<Image>())
            .Set("goIn", StagePrefabs(2));
        // The "next" method is bound to the Next button; Build.Button gets no parent here, since
        // the path starts at Canvas.
        Build.Button("Canvas/Next", checking, "next");
    }

    // The first count stage prefabs, in the order case, area, stage (two cases, four areas a case, two
    // stages an area), sharing the particle prefabs; each has six items (the first the evidence) and
    // two hidden ghosts.
    static GameObject[] StagePrefabs(int count)
    {
        // The three particle prefabs are built once per call and shared by every stage of that
        // call.
        GameObject correct = Build.Obj("CorrectParticle");
        correct.Add<ParticleSystem>();
        Build.Obj("Score", 0, 0, 0, correct).Label();
        GameObject star = Build.Obj("StarParticle");
        star.Add<ParticleSystem>();
        GameObject hint = Build.Obj("HintParticle");
        hint.Add<ParticleSystem>();
        foreach (GameObject particle in new[] { correct, star, hint })
            Engine.Prefab(particle);

        var stages = new GameObject[count];
        for (int k = 0; k < count; k++)
        {
            // The name encodes the 1-based case, area and stage. For example, k = 13 gives case
            // 13/8+1 = 2, area 13/2%4+1 = 3 and stage 13%2+1 = 2, so "Stage2-3-2".
            GameObject stage = Build.Obj("Stage" + (k / 8 + 1) + "-" + (k / 2 % 4 + 1) + "-" + (k % 2 + 1));
            HiddenObjectController controller = stage.Add<HiddenObjectController>();
            var items = new Item[ItemPlaces.Length];
            for (int i = 0; i < items.Length; i++)
            {
                // The name index is (k * 6 + i) % 12. Even stages get names 0–5 and odd stages get
                // names 6–11, in place order.
                GameObject item = Build.Obj(ItemNames[(k * items.Length + i) % ItemNames.Length], ItemPlaces[i].x, ItemPlaces[i].y, 0, stage);
                item.Sprite();
                item.Box(1, 1);
                items[i] = item.Add<Item>();
            }
            foreach (string name in new[] { "ghostTut", "ghost1" })
            {
                // ghostTut sits at (-7, -3) and ghost1 at (0, 3.5). Both start inactive.
                GameObject ghost = Build.Obj(name, name == "ghost1" ? 0 : -7, name == "ghost1" ? 3.5f : -3, 0, stage);
                ghost.Add<Animation>();
                ghost.Add<Ghost>();
                ghost.SetActive(false);
            }
            // The IDs are the zero-based versions of the name's numbers: k = 13 gives case 1, area
            // 2 and stage 1. items_number is 5 and hint_number is 3 for every stage.
            controller.Set("caseID", k / 8).Set("areaID", k / 2 % 4).Set("stageID", k % 2).Set("evidencefound", Build.Blank())
                .Set("items", items).Set("items_number", 5).Set("hint_number", 3)
                .Set("correctParticle", correct).Set("starPrefabs", star).Set("hintParticle", hint);
            Engine.Prefab(stage);
            stages[k] = stage;
        }
        return stages;
    }
}
