/*
 * Runs the area map screen for one case. On load it reads the active profile's current case and
 * ties each area and stage object in the scene to its saved state. It fills a pop-up notebook with
 * star counts, conclusions and wrapped area descriptions, then picks one of three starts: a new
 * case plays the opening story, a case with found evidence runs the notebook reveal, and any other
 * case makes the map clickable. Newly completed areas each go through a conclusion banner and a
 * memory or puzzle minigame. Completion then chains showNote, showParticle, showCaseComplete,
 * showLastConclusion and showLastJournal through tween callbacks and Invoke, while Update handles
 * clicks on the notebook, the menu and the back button.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

using System.Collections.Generic;

/// <summary>
/// Nearly every notebook element is found by child name under "note/notebook", such as
/// "Area2/Stage3", "conclusion1" and "finalconclusion", so renaming those children in the scene
/// breaks the lookups.
/// </summary>
public class AreaController : MonoBehaviour
{
    /// <summary>
    /// Area objects in order; an item's index is its area index in the saved case, and the same
    /// index picks its description line and its conclusion child.
    /// </summary>
    [SerializeField]
    AreaItem[] items;
    /// <summary>
    /// Kept hidden from Init until showArea, so the on-screen controls only appear once the map is
    /// interactive.
    /// </summary>
    [SerializeField]
    GameObject[] ui;
    /// <summary>
    /// Compared against the collider under the mouse in Update: sheet opens the notebook and menu
    /// fades out to the case scene.
    /// </summary>
    [SerializeField]
    Collider2D sheet, menu;
    /// <summary>
    /// Zero-based; it picks the description file "Case" + (caseID + 1) and the entry in the
    /// profile's cases array.
    /// </summary>
    [SerializeField]
    int caseID;
    [SerializeField]
    Sprite uncompleteSp, completeCase;
    [SerializeField]
    GameObject effectEvidence;
    [SerializeField]
    DialogArea dialog;
    [SerializeField]
    MemoryController memoryminigame;
    [SerializeField]
    Sprite[] memoryItems;
    [SerializeField]
    PuzzleController puzzleminigame;
    /// <summary>
    /// Notebook photo sprites; Init clamps the index to 0..3, so at least four entries are needed.
    /// </summary>
    [SerializeField]
    Sprite[] ghostSp;
    /// <summary>
    /// Kept alive across the scene load in pindah and handed to the hidden-object scene as its fade
    /// cover.
    /// </summary>
    public SpriteRenderer blackblock;

    public int CaseID
    {
        get
        {
            return caseID;
        }
    }

    private Collider2D backCollider;

    /// <summary>
    /// Area index of the minigame started last; endMiniGame reads it to choose the story to play.
    /// </summary>
    private int lastCompleted;

    /// <summary>
    /// Maximum characters per line before splitString starts a new line.
    /// </summary>
    int letterInRow = 55;

    /// <summary>
    /// Init must run first, because every later path relies on the stage ids, controller links and
    /// notebook slots it sets up.
    /// </summary>
    void Awake()
    {
        Init();
        if (Data.instance.activeProfile.CurrentCase.IsNew)
        {
            dialog.PlayStory("Opening");
        }
        else
        {
            if (Data.instance.activeProfile.CurrentCase.FoundEvidence)
            {
                Journal();
            }
            else
            {
                showArea();
            }
        }
        SoundMaster.Instance.playMusic("menu");
    }

    /// <summary>
    /// Builds the scene from saved data without playing any animation: areas and stages start
    /// transparent and inactive, item colliders start off, and the UI is hidden, so the path chosen
    /// in Awake decides what becomes visible.
    /// </summary>
    void Init()
    {
        bool tut = Data.instance.activeProfile.TutorialShown(0);
        Case caseProp = Data.instance.activeProfile.CurrentCase;
        TextAsset ta = Resources.Load("Texts/AreaDesc/Case" + (CaseID + 1)) as TextAsset;
        // One description line per area item, in item order; each line is word-wrapped before use.
        var desc = ta.text.Split("\n"[0]);
        for (int i = 0; i < desc.Length; i++)
        {
            desc[i] = splitString(desc[i]);
        }

        if (caseProp.isComplete)
        {
            GetComponent<SpriteRenderer>().sprite = completeCase;
            Transform tr = transform.Find("note").Find("notebook").Find("finalconclusion");
            tr.gameObject.SetActive(true);
        }

        // ghostTimeCapture picks the notebook photo; values above 3 show the last photo and
        // negatives show the first.
        transform.Find("note").Find("notebook").Find("photo").GetComponent<SpriteRenderer>().sprite = ghostSp[Mathf.Clamp(caseProp.ghostTimeCapture, 0, 3)];

        // Binds the scene items to the saved areas, so currentArea[i] below is the saved state for
        // items[i].
        caseProp.setArea(items);
        Area[] currentArea = caseProp.areas;
        int starTotal = 0;
        int starObt = 0;
        for (int i = 0; i < items.Length; i++)
        {
            //AreaDesc
            Transform mesh = items[i].transform.Find("Desc");
            if (mesh)
            {
                TextMesh tm = mesh.GetComponentInChildren<TextMesh>();
                if (tm)
                {
                    tm.text = desc[i];
                }
            }
            items[i].IsOpen = currentArea[i].isOpen;
            items[i].ID = i;
            items[i].Controller = this;
            StageItem[] stages = items[i].items;
            currentArea[i].setStage(stages);
            Stage[] s = currentArea[i].stages;
            Color c = Color.white;
            // A completed area's sprite shows only while the case is still open; once the whole
            // case is complete the background sprite is swapped to completeCase, so area sprites
            // stay transparent.
            if (currentArea[i].isComplete)
            {
                Transform conc = transform.Find("note").Find("notebook").Find("conclusion" + (i + 1));
                conc.gameObject.SetActive(true);
                if (caseProp.isComplete)
                {
                    c.a = 0;
                }
                else
                {
                    c.a = 1f;
                }

            }
            else
            {
                c.a = 0f;
            }
            items[i].GetComponent<SpriteRenderer>().color = c;
            for (int j = 0; j < stages.Length; j++)
            {
                Transform sp = transform.Find("note").Find("notebook").Find("Area" + (i + 1)).Find("Stage" + (j + 1));
                stages[j].firstPos = stages[j].transform.position;
                stages[j].AreaItem = items[i];
                stages[j].ID = j;
                c = Color.white;
                c.a = 0f;
                stages[j].GetComponent<SpriteRenderer>().color = c;
                // Stages that were never revealed and are not found get the uncompleted sprite in
                // both the map and the notebook slot; other stages keep the sprites set in the
                // scene.
                if (!Data.instance.activeProfile.CurrentCase.areas[i].stages[j].alreadyFound)
                {
                    if (!Data.instance.activeProfile.CurrentCase.areas[i].stages[j].IsFound)
                    {
                        stages[j].GetComponent<SpriteRenderer>().sprite = uncompleteSp;

                        if (!tut)
                        {
                            // Before tutorial 0 has been shown, the second stage of the first area
                            // borrows the area's lock sprite so it looks locked.
                            if (i == 0 && j == 1)
                            {
                                Sprite ss = stages[j].transform.parent.Find("light/lock/lock").GetComponent<SpriteRenderer>().sprite;
                                stages[j].GetComponent<SpriteRenderer>().sprite = ss;
                            }
                        }

                        sp.GetComponent<SpriteRenderer>().sprite = uncompleteSp;
                    }
                }

                int star = s[j].Star;
                starObt += star;
                // Each stage counts as 3 possible stars, e.g. 3 stages earning 2, 3 and 2 give
                // "7/9".
                starTotal += 3;
                for (int k = 0; k < sp.Find("star").childCount; k++)
                {
                    GameObject chb = sp.Find("star").GetChild(k).gameObject;
                    // Star k is shown only when k is below the earned count; with star = 2 and
                    // three children, the first two are on and the third is off.
                    if (k < star)
                    {
                        chb.SetActive(true);
                        stages[j].Star[k].SetActive(true);
                    }
                    else
                    {
                        chb.SetActive(false);
                        stages[j].Star[k].SetActive(false);
                    }

                }

                c = Color.black;
                c.a = 0f;
                stages[j].ScoreText.color = c;
                stages[j].ScoreText.text = s[j].HighScore.ToString();

                // Stages stay inactive here; showArea later turns on every child of each item.
                stages[j].gameObject.SetActive(false);
            }
            items[i].gameObject.SetActive(true);
            items[i].GetComponent<Collider2D>().enabled = false;
        }

        transform.Find("note").Find("notebook").Find("progress").GetComponent<TextMesh>().text = starObt + "/" + starTotal;
        // Integer division truncates: 7 of 9 stars gives 700 / 9 = 77 %.
        transform.Find("note").Find("notebook").Find("percentage").GetComponent<TextMesh>().text = ((starObt * 100 / starTotal)).ToString() + " %";

        backCollider = transform.Find("note").Find("notebook").Find("back").GetComponent<Collider2D>();

        foreach (GameObject item in ui)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Evidence reveal: the notebook slides up for about 7 seconds and each found stage's slot
    /// flashes. When the notebook slides away, the newly completed areas are passed on to the
    /// minigame chain.
    /// </summary>
    void Journal()
    {
        Sequence seq = DOTween.Sequence();
        transform.Find("note").gameObject.SetActive(true);
        transform.Find("note").Find("notebook").Find("back").gameObject.SetActive(false);

        SpriteRenderer[] all = transform.Find("note").GetComponentsInChildren<SpriteRenderer>();
        foreach (var sprenderer in all)
        {
            Color curr_color = sprenderer.color;
            sprenderer.DOFade(0f, .5f).OnComplete(() => sprenderer.color = curr_color).SetDelay(7f);
            sprenderer.DOFade(curr_color.a, .5f);
            curr_color.a = 0f;
            sprenderer.color = curr_color;
            
        }
        Vector3 dest=transform.Find("note").Find("notebook").position;
        // The notebook always starts below the view at y = -1.5 and springs up to y = 0 with an
        // overshoot ease.
        dest.y = -1.5f;
        transform.Find("note").Find("notebook").position=dest;
        transform.Find("note").Find("notebook").DOMoveY(0f, .5f).SetEase(Ease.OutBack);

        for (int i = 0; i < items.Length; i++)
        {
            StageItem[] stages = items[i].items;
            for (int j = 0; j < stages.Length; j++)
            {
                if (Data.instance.activeProfile.CurrentCase.areas[i].stages[j].IsFound)
                {
                    SpriteRenderer sp = transform.Find("note").Find("notebook").Find("Area" + (i + 1)).Find("Stage" + (j + 1)).GetComponent<SpriteRenderer>();
                    // A copy of the notebook slot covered with the uncompleted sprite, placed 0.1
                    // nearer the camera. Three yoyo loops (1→0, 0→1, 1→0) end invisible, and then
                    // the copy is destroyed.
                    SpriteRenderer block = Instantiate<GameObject>(sp.gameObject).GetComponent<SpriteRenderer>();
                    block.sprite = uncompleteSp;
                    block.transform.parent = sp.transform;
                    block.transform.localPosition = new Vector3(0f, 0f, -.1f);
                    block.DOFade(1f, .5f);
                    block.DOFade(0f, 1f).SetDelay(.5f).SetLoops(3, LoopType.Yoyo).OnStart(() =>
                    {
                        Instantiate<GameObject>(effectEvidence,block.transform);
                        SoundMaster.Instance.playSfx("evidencefound");
                    }).OnComplete(() =>
                    {
                        Destroy(block.gameObject);
                    });
                    // Records that this stage's reveal has been shown.
                    Data.instance.activeProfile.CurrentCase.areas[i].stages[j].alreadyFound = true;
                }
            }
        }
        

        transform.Find("note").Find("notebook").DOMoveY(-1.5f, .5f).SetDelay(7f).OnComplete(() =>
        {
            transform.Find("note").gameObject.SetActive(false);
            List<int> idArea = new List<int>();
            for (int i = 0; i < Data.instance.activeProfile.CurrentCase.areas.Length; i++)
            {
                Area current=Data.instance.activeProfile.CurrentCase.areas[i];
                // IsComplete is the derived state and isComplete the stored flag; an area where
                // they differ has just been completed and still needs its conclusion minigame.
                if (current.IsComplete && !current.isComplete)
                {
                    idArea.Add(i);
                }
            }
            transform.Find("note").Find("notebook").Find("back").gameObject.SetActive(true);
            playMiniGame(idArea);
        });

        seq.Play();
        seq.OnUpdate(() =>
        {
            
        });

    }

    /// <summary>
    /// Handles one area per call: takes the first id, removes it from the caller's list and passes
    /// the rest to the minigame through Mulai. An empty list ends the chain and opens the map.
    /// </summary>
    public void playMiniGame(List<int> listIdAreaComplete)
    {
        if (listIdAreaComplete.Count > 0)
        {
            int idArea = listIdAreaComplete[0];
            listIdAreaComplete.RemoveAt(0);
            SpriteRenderer textevidence = transform.Find("Conclusion Time").GetComponent<SpriteRenderer>();
            textevidence.gameObject.SetActive(true);
            textevidence.transform.localScale = Vector3.zero;
            // The banner scales in from 0.5 s to 1.5 s with alpha tracking scale.y. The second
            // tween starts at 2 s from full scale and shrinks it, and its completion launches the
            // minigame.
            transform.Find("Conclusion Time").DOScale(Vector3.one, 1f).OnUpdate(() =>
            {
                Color c = textevidence.color;
                c.a = textevidence.transform.localScale.y;
                textevidence.color = c;
            }).SetDelay(.5f);
            transform.Find("Conclusion Time").DOScale(Vector3.zero, 1f).OnUpdate(() =>
            {
                Color c = textevidence.color;
                c.a = textevidence.transform.localScale.y;
                textevidence.color = c;
            }).OnComplete(() =>
            {
                lastCompleted = idArea;
                GameObject main;
                MiniGame mg;
                // The area's CompleteGP decides the game: memory uses the shared memoryItems
                // images, and any other value uses the area's own puzzle pieces.
                if (items[idArea].CompleteGP == AreaItem.Game_Play.memory)
                {
                    main = Instantiate<GameObject>(memoryminigame.gameObject);
                    mg = main.GetComponent<MemoryController>();
                    ((MemoryController)mg).images = memoryItems;
                }
                else
                {
                    main = Instantiate<GameObject>(puzzleminigame.gameObject);
                    mg = main.GetComponent<PuzzleController>();
                    ((PuzzleController)mg).spPiece = items[idArea].puzzlePieces;
                }

                mg.bgDark = items[idArea].bgDark;
                mg.bgLight = items[idArea].bgLight;
                mg.Mulai(this, listIdAreaComplete);
            }).SetDelay(2f);
        }
        else
        {
            showArea();
        }
    }

    /// <summary>
    /// Plays the area story numbered from one: lastCompleted = 2 plays "Area3".
    /// </summary>
    public void endMiniGame()
    {
        dialog.PlayStory("Area" + (lastCompleted + 1));
        
    }

    /// <summary>
    /// Opens the notebook with the same fade and slide as Journal and flashes each given area's
    /// conclusion. Three yoyo loops (0→1, 1→0, 0→1) end fully visible. After 7 s the notebook
    /// closes and the map celebration in showParticle begins.
    /// </summary>
    public void showNote(List<int> idComplete)
    {
        Sequence seq = DOTween.Sequence();
        transform.Find("note").gameObject.SetActive(true);
        transform.Find("note").Find("notebook").Find("back").gameObject.SetActive(false);
        SpriteRenderer[] all = transform.Find("note").GetComponentsInChildren<SpriteRenderer>();
        foreach (var sprenderer in all)
        {
            Color curr_color = sprenderer.color;
            sprenderer.DOFade(0f, .5f).OnComplete(() => sprenderer.color = curr_color).SetDelay(7f);
            sprenderer.DOFade(curr_color.a, .5f);
            curr_color.a = 0f;
            sprenderer.color = curr_color;

        }
        Vector3 dest = transform.Find("note").Find("notebook").position;
        dest.y = -1.5f;
        transform.Find("note").Find("notebook").position = dest;
        transform.Find("note").Find("notebook").DOMoveY(0f, .5f).SetEase(Ease.OutBack);
        

        foreach (int id in idComplete)
        {
            Transform conc = transform.Find("note").Find("notebook").Find("conclusion" + (id+1));
            conc.gameObject.SetActive(true);
            conc.GetComponentInChildren<ParticleSystem>().Play();
            conc.GetComponent<SpriteRenderer>().color=new Color(1f,1f,1f,0f);
            conc.GetComponent<SpriteRenderer>().DOFade(1f, 1f).SetDelay(1f).SetLoops(3,LoopType.Yoyo).OnStart(() =>
            {
                
            });
        }

        transform.Find("note").Find("notebook").DOMoveY(-1.5f, .5f).SetDelay(7f).OnComplete(() =>
        {
            transform.Find("note").gameObject.SetActive(false);
            showParticle(idComplete);
            transform.Find("note").Find("notebook").Find("back").gameObject.SetActive(true);
            
        });

        seq.OnUpdate(() =>
        {

        });

    }

    /// <summary>
    /// Lights up each completed area on the map and saves it as completed. It then either schedules
    /// the case-complete sequence or returns to the interactive map.
    /// </summary>
    public void showParticle(List<int> idComplete)
    {
        foreach (int id in idComplete)
        {
            items[id].transform.Find("particle complete").GetComponent<ParticleSystem>().Play();
            items[id].GetComponent<SpriteRenderer>().DOFade(1f, 1f).OnComplete(() =>
            {
                // Four yoyo loops go out and back twice, so the sprite ends on its starting white.
                items[id].GetComponent<SpriteRenderer>().DOColor(new Color(1f, .9f, .1f), 1f).SetLoops(4, LoopType.Yoyo);
            });
            Data.instance.activeProfile.CurrentCase.areas[id].IsCompleted = true;
        }

        SoundMaster.Instance.playSfx("upgrade");

        // Uses cases[caseID] rather than CurrentCase, so caseID must match the active case for
        // this check to apply.
        Case caseResume = Data.instance.activeProfile.cases[caseID];
        if (caseResume.IsComplete && !caseResume.isComplete)
        {
            // Invoke calls by method name, so renaming showCaseComplete silences this path without
            // any compiler error.
            Invoke("showCaseComplete", 5f);
        }
        else
        {
            showArea();
        }
    }

    public void showCaseComplete()
    {
        Case caseResume = Data.instance.activeProfile.cases[caseID];
        // Set before the animation so the saved state is already complete while the banner plays.
        caseResume.IsComplete = true;

        SpriteRenderer textevidence = transform.Find("Case Cleared").GetComponent<SpriteRenderer>();
        textevidence.gameObject.SetActive(true);
        textevidence.transform.localScale = Vector3.zero;
        textevidence.transform.DOScale(Vector3.one, 1f).OnUpdate(() =>
        {
            Color c = textevidence.color;
            c.a = textevidence.transform.localScale.y;
            textevidence.color = c;
        }).SetDelay(.5f);
        textevidence.transform.DOScale(Vector3.zero, 1f).OnUpdate(() =>
        {
            Color c = textevidence.color;
            c.a = textevidence.transform.localScale.y;
            textevidence.color = c;
        }).OnComplete(() =>
        {
            // A temporary full overlay with the completed-case sprite at z = -0.05 fades in over
            // the map. Once it covers the map, the area sprites are hidden, and after its yellow
            // flashes the background takes the same sprite and the overlay is removed.
            GameObject go = new GameObject();
            go.transform.position = new Vector3(0f, 0f, -.05f);
            SpriteRenderer sp = go.AddComponent<SpriteRenderer>();
            sp.sprite = completeCase;
            sp.color = new Color(1f, 1f, 1f, 0f);
            sp.DOFade(1, 1f).OnComplete(() =>
            {
                foreach (var item in items)
                {
                    item.GetComponent<SpriteRenderer>().enabled = false;
                    item.transform.Find("particle complete").GetComponent<ParticleSystem>().Play();
                }
                sp.DOColor(new Color(1f, 1f, .2f), 1f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
                {
                    GetComponent<SpriteRenderer>().sprite = completeCase;
                    Destroy(go);
                });
                // Starts 3 s after the overlay fades in, while the 4 s of yellow flashes are still
                // running.
                Invoke("showLastConclusion", 3f);
            });
        }).SetDelay(2f);
        
    }

    public void showEndingDialog()
    {
        dialog.PlayStory("Ending");
    }

    /// <summary>
    /// Shows the "Stage Complete" banner, scaling in at 1 s and out at 3 s, then opens the final
    /// notebook.
    /// </summary>
    public void showLastConclusion()
    {
        SpriteRenderer textevidence = transform.Find("Stage Complete").GetComponent<SpriteRenderer>();
        textevidence.gameObject.SetActive(true);
        textevidence.transform.localScale = Vector3.zero;
        transform.Find("Stage Complete").DOScale(Vector3.one, 1f).OnUpdate(() =>
        {
            Color c = textevidence.color;
            c.a = textevidence.transform.localScale.y;
            textevidence.color = c;
        }).SetDelay(1f);
        transform.Find("Stage Complete").DOScale(Vector3.zero, 1f).OnUpdate(() =>
        {
            Color c = textevidence.color;
            c.a = textevidence.transform.localScale.y;
            textevidence.color = c;
        }).OnComplete(() =>
        {
            showLastJournal();
        }).SetDelay(3f);
    }

    /// <summary>
    /// Final notebook view showing the case conclusion. When it closes it checks every case in the
    /// profile, saves the ending flag if all are complete, plays the end-of-case story and unlocks
    /// the next case.
    /// </summary>
    public void showLastJournal()
    {
        Sequence seq = DOTween.Sequence();
        transform.Find("note").gameObject.SetActive(true);
        transform.Find("note").Find("notebook").Find("back").gameObject.SetActive(false);
        
        SpriteRenderer[] all = transform.Find("note").GetComponentsInChildren<SpriteRenderer>();
        foreach (var sprenderer in all)
        {
            Color curr_color = sprenderer.color;
            sprenderer.DOFade(0f, .5f).OnComplete(() => sprenderer.color = curr_color).SetDelay(7f);
            sprenderer.DOFade(curr_color.a, .5f);
            curr_color.a = 0f;
            sprenderer.color = curr_color;

        }
        Vector3 dest = transform.Find("note").Find("notebook").position;
        dest.y = -1.5f;
        transform.Find("note").Find("notebook").position = dest;
        transform.Find("note").Find("notebook").DOMoveY(0f, .5f).SetEase(Ease.OutBack);
        
        Transform conc = transform.Find("note").Find("notebook").Find("finalconclusion");
        conc.gameObject.SetActive(true);
        conc.GetComponentInChildren<ParticleSystem>().Play();
        conc.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        conc.GetComponent<SpriteRenderer>().DOFade(1f, 1f).SetDelay(1f).SetLoops(3, LoopType.Yoyo);

        transform.Find("note").Find("notebook").DOMoveY(-1.5f, .5f).SetDelay(7f).OnComplete(() =>
        {
            transform.Find("note").gameObject.SetActive(false);
            transform.Find("note").Find("notebook").Find("back").gameObject.SetActive(true);
            bool allComplete = true;
            foreach (Case currentcase in Data.instance.activeProfile.cases)
            {
                // Stops at the first incomplete case; endingSequence is set only when none are
                // incomplete.
                if (!currentcase.isComplete)
                {
                    allComplete = false;
                    break;
                }
            }
            if (allComplete)
            {
                Data.instance.activeProfile.endingSequence = 1;
                Data.instance.Save();
            }
            dialog.PlayStory("EndCase");
            Data.instance.activeProfile.UnlockNextCase(caseID);
        });

        seq.OnUpdate(() =>
        {

        });
    }

    /// <summary>
    /// Kills every running tween first, because tweens still aimed at this scene's objects would
    /// otherwise keep running after those objects are gone.
    /// </summary>
    public void toCaseScene()
    {
        DOTween.Clear();
        SceneManager.LoadScene("CaseScene");
    }

    /// <summary>
    /// Makes the map interactive: shows each area's children, picks tutorial hints, enables clicks
    /// only on open areas, labels locked areas with the stars still needed, shows the UI and saves
    /// the profile.
    /// </summary>
    public void showArea()
    {
        print("show Area");
        bool tut1 = Data.instance.activeProfile.TutorialShown(0);
        int stars = Data.instance.activeProfile.CurrentCase.stars;
        foreach (AreaItem item in items)
        {
            foreach (Transform tr in item.transform)
            {
                tr.gameObject.SetActive(true);
            }

            // The first hint appears only until tutorial 0 has been shown; the second hint is
            // hidden in both cases.
            if (!tut1)
            {
                if (item.tut1)
                {
                    item.tut1.gameObject.SetActive(true);
                }
                if (item.tut2)
                {
                    item.tut2.gameObject.SetActive(false);
                }
            }
            else
            {
                if (item.tut1)
                {
                    item.tut1.gameObject.SetActive(false);
                }
                if (item.tut2)
                {
                    item.tut2.gameObject.SetActive(false);
                }
            }

            bool open = Data.instance.activeProfile.CurrentCase.areas[item.ID].isOpen;
            item.GetComponent<Collider2D>().enabled = open;
            if (!open)
            {
                TextMesh[] meshes = item.transform.Find("light").Find("lock").GetComponentsInChildren<TextMesh>();
                foreach (var T in meshes)
                {
                    Color cc = T.color;
                    cc.a = 1f;
                    T.color = cc;
                    // The clamp keeps the count from going negative: StarNeed 10 with 4 stars
                    // gives "Earn 6 more", and 12 stars gives "Earn 0 more".
                    T.text = "Earn " + (item.StarNeed - Mathf.Clamp(stars, 0, item.StarNeed)) + " more";
                }

                SpriteRenderer[] sprites = item.transform.Find("light").Find("lock").GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sp in sprites)
                {
                    sp.color = Color.white;
                }
            }
        }

        foreach (var item in ui)
        {
            item.SetActive(true);
            print("UI = " + item.name);
        }

        Data.instance.Save();
    }

    void Update()
    {
        // The number keys, O and E replay stories only while Cheat.isActive() returns true; the
        // dialog is activated first because it may be inactive.
        if (Input.GetKeyDown(KeyCode.Alpha1) && Cheat.isActive())
        {
            dialog.gameObject.SetActive(true);
            dialog.PlayStory("Area1");
        }
        if (Input.GetKeyDown(KeyCode.Alpha2) && Cheat.isActive())
        {
            dialog.gameObject.SetActive(true);
            dialog.PlayStory("Area2");
        }
        if (Input.GetKeyDown(KeyCode.Alpha3) && Cheat.isActive())
        {
            dialog.gameObject.SetActive(true);
            dialog.PlayStory("Area3");
        }
        if (Input.GetKeyDown(KeyCode.Alpha4) && Cheat.isActive())
        {
            dialog.gameObject.SetActive(true);
            dialog.PlayStory("Area4");
        }
        if (Input.GetKeyDown(KeyCode.O) && Cheat.isActive())
        {
            dialog.gameObject.SetActive(true);
            dialog.PlayStory("Opening");
        }
        if (Input.GetKeyDown(KeyCode.E) && Cheat.isActive())
        {
            dialog.gameObject.SetActive(true);
            dialog.PlayStory("EndCase");
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Only one collider is taken at the click point, and it is matched by reference
            // against the three stored colliders.
            Collider2D col = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            if (col == backCollider)
            {
                SoundMaster.Instance.playSfx("mouse");
                SpriteRenderer[] all = transform.Find("note").GetComponentsInChildren<SpriteRenderer>();
                foreach (var sprenderer in all)
                {
                    Color curr_color = sprenderer.color;
                    // Each renderer fades out and then gets its original colour back, so the
                    // notebook opens at full alpha next time.
                    sprenderer.DOFade(0f, .5f).OnComplete(() => sprenderer.color = curr_color);
                }


                transform.Find("note").Find("notebook").DOMoveY(-1.5f, .5f).OnComplete(() =>
                {
                    transform.Find("note").gameObject.SetActive(false);
                });
            }
            else if (col == sheet)
            {
                SoundMaster.Instance.playSfx("mouse");
                transform.Find("note").gameObject.SetActive(true);
                SpriteRenderer[] all = transform.Find("note").GetComponentsInChildren<SpriteRenderer>();
                foreach (var sprenderer in all)
                {
                    Color curr_color = sprenderer.color;
                    sprenderer.DOFade(curr_color.a, .5f);
                    curr_color.a = 0f;
                    sprenderer.color = curr_color;
                }


                // Opening by hand uses the same fade-in and slide from y = -1.5 as the scripted
                // openings, but with no timed close.
                Vector3 dest = transform.Find("note").Find("notebook").position;
                dest.y = -1.5f;
                transform.Find("note").Find("notebook").position = dest;
                transform.Find("note").Find("notebook").DOMoveY(0f, .5f).SetEase(Ease.OutBack);
            }else if (col == menu)
            {
                SoundMaster.Instance.playSfx("mouse");
                transform.Find("bgFade").gameObject.SetActive(true);
                Color cc=transform.Find("bgFade").GetComponent<SpriteRenderer>().color;
                cc.a = 0f;
                transform.Find("bgFade").GetComponent<SpriteRenderer>().color = cc;
                // The scene changes only after the fade overlay is fully opaque, and tweens are
                // cleared first so none outlive the scene.
                transform.Find("bgFade").GetComponent<SpriteRenderer>().DOFade(1f, .5f).OnComplete(() =>
                {
                    DOTween.Clear(true);
                    SceneManager.LoadScene("CaseScene");
                });
            }
        }


    }

    /// <summary>
    /// Only open areas respond. The chosen area and stage indices are saved to the case first, and
    /// only hidden-object stages start the zoom and scene change.
    /// </summary>
    public void selectStage(StageItem stage, AreaItem area)
    {
        if (Data.instance.activeProfile.CurrentCase.areas[area.ID].isOpen)
        {
            Data.instance.activeProfile.CurrentCase.currentArea = area.ID;
            Data.instance.activeProfile.CurrentCase.CurrentArea.currentStage = stage.ID;
            print(area.ID + "-" + stage.ID);
            if (stage.Game_play == StageItem.Game_Play.hidden_object)
            {
                Vector3 dest = area.transform.Find("light").position;
                // Keeps the camera's own z so the move changes only x and y and the camera stays
                // in front of the sprites.
                dest.z = Camera.main.transform.position.z;
                Camera.main.transform.DOMove(dest, 1f).SetEase(Ease.Linear);
                // Zooms the orthographic camera to size 0.5 over the same second as the move;
                // pindah runs when the zoom completes.
                Camera.main.DOOrthoSize(.5f, 1f).SetEase(Ease.Linear).OnComplete(pindah);



            }
        }
    }

    /// <summary>
    /// Completes all running tweens, then fades the persistent black block to opaque before loading
    /// the hidden-object scene. The block is handed to HiddenObjectManage through a static field so
    /// the next scene can use it.
    /// </summary>
    void pindah()
    {
        DOTween.CompleteAll();
        DontDestroyOnLoad(blackblock.gameObject);
        blackblock.DOFade(1f, .5f).OnComplete(() =>
        {
            SceneManager.LoadScene("InGameHiddenObject");
        });
        HiddenObjectManage.activeblackblock=blackblock;
    }

    /// <summary>
    /// Greedy word wrap. Each word plus a space is added to the current line, and a word that
    /// pushes the line past letterInRow starts a new line. With 50 characters on the line, the word
    /// "example " (8) gives 58 &gt; 55, so it moves to a new line. The result keeps a trailing
    /// space, and a first word longer than the limit produces a leading newline.
    /// </summary>
    string splitString(string source)
    {
        string[] ss = source.Split(" "[0]);
        string result = string.Empty;

        string total = string.Empty;
        for (int i = 0; i < ss.Length; i++)
        {
            string tmp = ss[i] + " ";
            total += tmp;
            if (total.Length > letterInRow)
            {
                result += "\n" + tmp;
                total = tmp;
            }
            else
            {
                result += tmp;
            }
        }

        return result;
    }
}
