// The office (CaseScene) and the area map (AreaScene) with its memory and puzzle minigames.
using UnityEngine;

static partial class Scenes
{
    // The office: two cases on the desk (the first open, the second not), each with its notebook,
    // and the case descriptions, all hidden until the office chat (beside them) ends.
    static void CaseScene()
    {
        Build.MainCamera();
        GameObject office = Build.Obj("CaseController");
        var controller = office.Add<CaseController>();
        // The controller reads the case descriptions from the CaseDesc.txt text asset.
        controller.caseDescAsset = Build.Text("CaseDesc.txt");
        // The description label sits under the office at y -4, below both cases.
        Build.Obj("Description", 0, -4, 0, office).Label();
        var items = new CaseItem[2];
        for (int i = 0; i < 2; i++)
        {
            // The cases are placed at x = i * 6 - 3, so Case1 sits at -3 and Case2 at 3.
            GameObject item = Build.Obj("Case" + (i + 1), i * 6 - 3, 0, 0, office);
            item.Sprite();
            item.Box(4, 4);
            // Only the first case starts open (i == 0). The three state sprites are blanks, and
            // ghostSp holds four blanks.
            items[i] = item.Add<CaseItem>().Set("isOpen", i == 0).Set("openedSp", Build.Blank()).Set("blockedSp", Build.Blank())
                .Set("uncompleteSp", Build.Blank()).Set("ghostSp", Build.Blanks(4));
            // The path makes a "Notebook" object under the case, with "notebook" inside it. The
            // lines below move and hide that outer object, not the book.
            GameObject book = Build.Obj("Notebook/notebook", 0, 0, -1, item);
            // The offset cancels out the case's own x. Case1 at -3 gets +3, and Case2 at 3 gets
            // -3, so both notebooks land at world x 0 as long as the case is unscaled.
            book.transform.parent.localPosition = new Vector3(3 - i * 6, 0, 0);
            // The whole notebook starts inactive, so it is not shown with the desk.
            book.transform.parent.gameObject.SetActive(false);
            // The office notebooks get no particle objects under their conclusions.
            Notebook(book, false);
            // The "play" button is a 2x1 box at the notebook's lower right, across from "back" at
            // the lower left.
            Build.Obj("play", 3, -3.5f, 0, book).Box(2, 1);
        }
        GameObject chat = Build.Obj("Dialog", 0, 0, -2);
        // DialogCase gets a reference to the office controller.
        var dialog = chat.Add<DialogCase>().Set("controller", controller);
        // Ester stands on the left and the client on the right. Both sprites start at alpha 0.
        Hidden(Build.Obj("ester", -6.5f, -1, 0, chat).Sprite());
        Hidden(Build.Obj("client", 6.5f, -1, 0, chat).Sprite());
        foreach (string ballon in new[] { "ballon", "ballon_client" })
        {
            // Each balloon is placed on its speaker's side: "ballon" at x -2 and "ballon_client"
            // at x 2. Each also starts transparent.
            Hidden(Build.Obj(ballon, ballon == "ballon" ? -2 : 2, 2, 0, chat).Sprite());
            // Each balloon gets its own "text" child, found through the balloon just built,
            // slightly in front of it (z -0.1).
            Build.Obj("text", 0, 0, -0.1f, chat.transform.Find(ballon).gameObject).Label();
        }
        GameObject skip = Build.Obj("skip", 7.5f, -4.5f, -1, chat);
        skip.Box(2, 1);
        // The skip button starts inactive.
        skip.SetActive(false);
        dialog.skipBtn = skip.transform;
        // The dialog gets three blank dialog-box sprites.
        dialog.dialogBoxes = Build.Blanks(3);
        // The controller is wired only at the end, once the items and the dialog exist.
        controller.Set("items", items).Set("dialog", dialog);
    }

    // The map: one area prefab a case, which AreaManager instantiates for the current case, and the
    // black block that fades in before a stage.
    static void AreaScene()
    {
        Build.MainCamera();
        // The memory cards sit in a row at x = i * 2 - 3, which gives -3, -1, 1 and 3.
        GameObject memory = Game<MemoryController, CardMemory>("Memory", "Card", i => new Vector3(i * 2 - 3, 0, -0.1f));
        // Passing true to GetComponentsInChildren also collects cards whose objects are inactive.
        memory.GetComponent<MemoryController>().Set("cards", memory.GetComponentsInChildren<CardMemory>(true));
        // The pieces form a 2x2 grid: i % 2 - 0.5 gives x of -0.5 or 0.5, and 0.5 - i / 2 uses
        // integer division. The result is i=0 at (-0.5, 0.5), 1 at (0.5, 0.5), 2 at (-0.5, -0.5)
        // and 3 at (0.5, -0.5).
        GameObject puzzle = Game<PuzzleController, PiecePuzzle>("Puzzle", "Piece", i => new Vector3(i % 2 - 0.5f, 0.5f - i / 2, -0.1f));
        puzzle.GetComponent<PuzzleController>().Set("pieces", puzzle.GetComponentsInChildren<PiecePuzzle>(true));
        GameObject effect = Build.Obj("evidence effect");
        effect.Add<ParticleSystem>();
        // One evidence-effect prefab is shared by both area prefabs.
        Engine.Prefab(effect);
        var areas = new GameObject[2];
        for (int i = 0; i < 2; i++)
            areas[i] = Area(i, i == 0 ? "Anna" : "Victor", memory, puzzle, effect);
        // A new object even while the one of an earlier visit is kept (DontDestroyOnLoad) and fading.
        SpriteRenderer black = new GameObject("blackblock").Sprite();
        // At z -9 the black block sits nearer the camera than the areas and minigames. It starts
        // fully transparent (alpha 0).
        black.transform.localPosition = new Vector3(0, 0, -9);
        black.color = new Color(0, 0, 0, 0);
        // AreaManager receives both area prefabs, indexed by case, together with the black block.
        Build.Obj("AreaManager").Add<AreaManager>().Set("areaPrefabs", areas).Set("blackblock", black);
    }

    static GameObject Area(int caseId, string client, GameObject memory, GameObject puzzle, GameObject effect)
    {
        // The root is named Case1 or Case2 after the zero-based caseId.
        GameObject root = Build.Obj("Case" + (caseId + 1));
        root.Sprite();
        var controller = root.Add<AreaController>();
        // As in the office, the notebook's outer "note" object is hidden, not the book itself.
        GameObject book = Build.Obj("note/notebook", 0, 0, -2, root);
        book.transform.parent.gameObject.SetActive(false);
        // The area notebooks get a particle object under each conclusion.
        Notebook(book, true);
        foreach (string title in new[] { "Conclusion Time", "Case Cleared", "Stage Complete" })
            Build.Obj(title, 0, 0, -3, root).Sprite().gameObject.SetActive(false);
        Build.Obj("bgFade", 0, 0, -4, root).Sprite().gameObject.SetActive(false);
        // "sheet" goes at the top right and "menu" at the top left. Their boxes are added later,
        // inside the controller's Set chain.
        GameObject sheet = Build.Obj("sheet", 7.5f, 4.2f, -1, root);
        GameObject menu = Build.Obj("menu", -7.5f, 4.2f, -1, root);

        GameObject chat = Build.Obj("Dialog", 0, 0, -5, root);
        // DialogArea gets a reference to this area's controller.
        var dialog = chat.Add<DialogArea>().Set("controller", controller);
        dialog.dialogBoxes = Build.Blanks(3);
        foreach (string actor in new[] { "Ester", client })
        {
            // Ester stands at x -5 and the client at x 5. Each gets a text label 2 units above,
            // plus a box sprite built through the "text/box" path just behind it (z +0.05).
            GameObject who = Build.Obj(actor, actor == "Ester" ? -5 : 5, -1, 0, chat);
            who.Sprite();
            Build.Obj("text", 0, 2, -0.1f, who).Label();
            Build.Obj("text/box", 0, 0, 0.05f, who).Sprite();
        }
        Build.Obj("skip", 7.5f, -4.5f, -1, chat).Box(2, 1);
        // The whole dialog starts inactive.
        chat.SetActive(false);

        var items = new AreaItem[4];
        for (int i = 0; i < 4; i++)
        {
            // The four areas are placed at x = i * 4.4 - 6.6, which gives -6.6, -2.2, 2.2 and 6.6.
            GameObject area = Build.Obj("Area" + (i + 1), i * 4.4f - 6.6f, 0, 0, root);
            area.Sprite();
            area.Box(4, 4);
            // Areas alternate minigames: even indices get memory and odd ones get puzzle.
            // starNeeds is i * 2, so the areas need 0, 2, 4 and 6.
            items[i] = area.Add<AreaItem>().Set("completeGP", i % 2 == 0 ? AreaItem.Game_Play.memory : AreaItem.Game_Play.puzzle)
                .Set("starNeeds", i * 2);
            items[i].bgDark = Build.Blank();
            items[i].bgLight = Build.Blank();
            items[i].puzzlePieces = Build.Blanks(4);
            TextMesh desc = Build.Obj("Desc", 0, -2.5f, -0.2f, area).Label();
            // The description label starts white at alpha 0, and its sprite is also made
            // transparent.
            desc.color = new Color(1, 1, 1, 0);
            Hidden(desc.gameObject.Sprite());
            Build.Obj("light", 0, 0.5f, -0.1f, area);
            // The padlock sits at "light/lock/lock" under the area and carries both a sprite and a
            // label.
            GameObject padlock = Build.Obj("light/lock/lock", 0, 0, 0, area);
            padlock.Sprite();
            padlock.Label();
            Build.Obj("particle complete", 0, 0, -0.3f, area).Add<ParticleSystem>();
            items[i].items = new StageItem[2];
            for (int j = 0; j < 2; j++)
            {
                // Each area has two stage buttons, at x -1 and 1 and y 1, in front of the area (z
                // -0.5).
                GameObject stage = Build.Obj("Stage" + (j + 1), j * 2 - 1, 1, -0.5f, area);
                stage.Sprite();
                stage.Box(1.5f, 1.5f);
                // The score label sits below the stage and the star sprite above it. The three
                // star objects go at "star/1".."star/3", at x -0.3, 0 and 0.3.
                TextMesh score = Build.Obj("score", 0, -0.9f, -0.1f, stage).Label();
                Build.Obj("star", 0, 0.9f, -0.1f, stage).Sprite();
                var stars = new GameObject[3];
                for (int k = 0; k < 3; k++)
                    stars[k] = Build.Obj("star/" + (k + 1), k * 0.3f - 0.3f, 0, -0.1f, stage);
                items[i].items[j] = stage.Add<StageItem>().Set("scoreText", score).Set("star", stars);
            }
        }
        // Only the first area gets the two tutorial anchors, placed above it at y 3.2 and 2.2.
        items[0].tut1 = Build.Obj("tut1", 0, 3.2f, -0.6f, items[0].gameObject).transform;
        items[0].tut2 = Build.Obj("tut2", 0, 2.2f, -0.6f, items[0].gameObject).transform;

        // Box on sheet and menu runs here as it is passed in. The "ui" array holds both objects.
        // The memory and puzzle controllers passed in belong to the single minigame prefabs that
        // both areas share.
        controller.Set("items", items).Set("ui", new[] { sheet, menu }).Set("sheet", sheet.Box(1.5f, 1.5f))
            .Set("menu", menu.Box(1.5f, 1.5f)).Set("caseID", caseId).Set("uncompleteSp", Build.Blank())
            .Set("completeCase", Build.Blank()).Set("effectEvidence", effect).Set("dialog", dialog)
            .Set("memoryminigame", memory.GetComponent<MemoryController>()).Set("memoryItems", Build.Blanks(2))
            .Set("puzzleminigame", puzzle.GetComponent<PuzzleController>()).Set("ghostSp", Build.Blanks(4));
        Engine.Prefab(root);
        return root;
    }

    // A minigame prefab: its background, win effect, skip button and four cards or pieces, each at
    // its place.
    static GameObject Game<TGame, TPart>(string name, string part, System.Func<int, Vector3> place) where TGame : MiniGame where TPart : Component
    {
        // The minigame root is at z -6, in front of the area and its dialog (-5).
        GameObject root = Build.Obj(name, 0, 0, -6);
        root.Add<TGame>();
        Build.Obj("percament", 0, 0, 0, root).Sprite();
        // The win effect starts inactive.
        Build.Obj("win_effect", 0, 0, -0.05f, root).SetActive(false);
        GameObject skip = Build.Obj("skip", 7.5f, -4.5f, -0.05f, root);
        skip.Sprite();
        skip.Box(2, 1);
        // MiniGameSkip sits on the 2x1 skip box at the lower right.
        skip.Add<MiniGameSkip>();
        for (int i = 0; i < 4; i++)
        {
            Vector3 p = place(i);
            // Each part is named with its 1-based index, as in Card1..Card4 or Piece1..Piece4, and
            // placed where the place callback says.
            GameObject go = Build.Obj(part + (i + 1), p.x, p.y, p.z, root);
            go.Sprite();
            go.Box(1, 1);
            go.Add<TPart>();
        }
        Engine.Prefab(root);
        return root;
    }

    // A notebook as CaseItem and AreaController read it: the ghost photo, the conclusions, the
    // progress, and each area's stages with three stars.
    static void Notebook(GameObject book, bool particles)
    {
        // The "back" button is a 2x1 box at the notebook's lower left.
        Build.Obj("back", -3, -3.5f, -0.1f, book).Box(2, 1);
        Build.Obj("photo", -3, 2, -0.1f, book).Sprite();
        Build.Obj("progress", 3, 2, -0.1f, book).Label();
        Build.Obj("percentage", 3, 1.5f, -0.1f, book).Label();
        // The conclusions are placed at x = c * 1.5 - 3, which gives -3, -1.5, 0, 1.5 and 3. The
        // final conclusion is first.
        var conclusions = new[] { "finalconclusion", "conclusion1", "conclusion2", "conclusion3", "conclusion4" };
        for (int c = 0; c < 5; c++)
        {
            GameObject conclusion = Build.Obj(conclusions[c], c * 1.5f - 3, -2, -0.1f, book);
            conclusion.Sprite();
            // A particle is built only for area notebooks (particles is true).
            if (particles)
                Build.Obj("particle", 0, 0, -0.1f, conclusion).Add<ParticleSystem>();
            // Every conclusion starts inactive.
            conclusion.SetActive(false);
        }
        for (int a = 1; a <= 4; a++)
            for (int s = 1; s <= 2; s++)
            {
                // Each path "AreaN/StageM" makes an area group holding two stages, at x = s - 1.5
                // (-0.5 and 0.5).
                GameObject stage = Build.Obj("Area" + a + "/Stage" + s, s - 1.5f, 0, 0, book);
                // The area group is set on both passes of s, with the same value each time: a *
                // 2.2 - 5.5, which gives -3.3, -1.1, 1.1 and 3.3.
                stage.transform.parent.localPosition = new Vector3(a * 2.2f - 5.5f, 0, -0.1f);
                stage.Sprite();
                for (int k = 1; k <= 3; k++)
                    Build.Obj("star/" + k, k * 0.3f - 0.6f, 0.5f, -0.1f, stage);
            }
    }

    /// <summary>
    /// Only alpha is zeroed and the tint is left white, so raising alpha later shows the sprite's
    /// own colors.
    /// </summary>
    static void Hidden(SpriteRenderer sr)
    {
        sr.color = new Color(1, 1, 1, 0);
    }
}
