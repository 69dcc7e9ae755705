/*
 * Runs a profile menu on top of the shared Data.instance store. On startup it opens the profile
 * list, opens the new-profile form, or greets the stored active profile. Each panel (list, new,
 * confirm) opens the same way: every Text and Image is set to alpha 0 and tweened back to its old
 * alpha with DOTween, the panel slides up 100 units over 0.5 s, and BlockPanel is moved in the
 * sibling order to sit just behind it. Hiding reverses this: the panel fades and slides out, its
 * colours and position are restored when the tweens complete, and a 0.4 s Invoke deactivates it.
 * Creating or deleting a profile changes Data first, then adds or destroys a toggle row cloned
 * from the list's first child.
 */
using System;
using System.Linq;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProfileController : MonoBehaviour
{
    [SerializeField] Text                   ProfileText;
    [SerializeField] GameObject             ProfilePanel;
    [SerializeField] GameObject             ListPanel;
    [SerializeField] GameObject             NewPanel;
    [SerializeField] GameObject             ConfirmPanel;
    /// <summary>
    /// Moved in the sibling order to sit directly behind whichever panel is currently open; since
    /// later siblings draw on top, the open panel stays above it.
    /// </summary>
    [SerializeField] GameObject             BlockPanel;

    #region Init

    /// <summary>
    /// Picks one of three startup states: no profiles at all, a stored active profile whose name is
    /// no longer in the list, or a valid active profile that is simply greeted.
    /// </summary>
    private void Awake()
    {
        if (Data.instance.listProfiles.Length == 0)
        {
            // The list opens first and the new-profile form is opened over it, so a first-time
            // player lands on the name entry.
            ChangeProfile();
            NewProfile();
            ProfileText.text = String.Empty;
        }
        else
        {
            if (!Data.instance.HasProfile(Data.instance.activeProfile.name))
            {
                ChangeProfile();
                ProfileText.text = String.Empty;
            }
            else
            {
                ProfileText.text = "Welcome, " + Data.instance.activeProfile.name + "!";
            }
        }

        InputField newChar = NewPanel.GetComponentInChildren<InputField>();
        // Unity calls this for each typed character and inserts whatever it returns; a returned
        // '\0' drops the character.
        newChar.onValidateInput += delegate (string input, int charIndex, char addedChar)
        {
            return ValidateProfile(addedChar);
        };
    }
    #endregion

    #region Profile List Method
    /// <summary>
    /// Debug keys: Home adds 100 to the current stage's high score, F1 logs the profile names, and
    /// End logs the high-score list as JSON.
    /// </summary>
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Home))
        {
            Data.instance.activeProfile.CurrentCase.CurrentArea.CurrentStage.HighScore = Data.instance.activeProfile.CurrentCase.CurrentArea.CurrentStage.highScore + 100;
        }

        if (Input.GetKeyDown(KeyCode.F1))
        {
            printPlayerList();
        }

        if (Input.GetKeyDown(KeyCode.End))
        {
            print(JsonUtility.ToJson(Data.instance.listHighScore));
        }
    }
    /// <summary>
    /// Opens the profile list, filling it with rows, enabling buttons to match the profile count
    /// and active profile, and playing the show animation.
    /// </summary>
    public void ChangeProfile()
    {
        GameObject content = ListPanel.transform.Find("List").Find("Content").gameObject;
        // The first child of Content is the template row; every profile row is a clone of it.
        GameObject itemProfile = content.transform.GetChild(0).gameObject;

        if (Data.instance.activeProfile != null)
        {
            print("Active Profile is = " + Data.instance.activeProfile.name);
        }
        else
        {
            print("Active Profile is = Null");
        }

        // Content should hold the template plus one row per profile. For example, 3 profiles
        // expect 4 children, and rows are only built when the count differs.
        if (content.transform.childCount != Data.instance.listProfiles.Length + 1)
        {
            for (int i = 0; i < Data.instance.listProfiles.Length; i += 1)
            {
                string item = Data.instance.listProfiles[i];

                GameObject ambil = Instantiate(itemProfile);
                ambil.name = item;
                ambil.GetComponentInChildren<Text>().text = item;
                ambil.GetComponentInChildren<ProfileToogle>().id = item;

                if (item == Data.instance.activeProfile.name)
                {
                    ambil.GetComponent<Toggle>().isOn = true;
                }
                else
                {
                    ambil.GetComponent<Toggle>().isOn = false;
                }

                // SetParent keeps world scale by default, which changes localScale under a scaled
                // canvas; resetting it to one keeps clones the template's size.
                ambil.transform.SetParent(content.transform);
                ambil.transform.localScale = Vector3.one;
                ambil.SetActive(true);
            }
        }

        // Choose and Delete need an active profile, and Delete also needs more than one profile,
        // so the last remaining profile cannot be deleted.
        if (Data.instance.activeProfile == null)
        {
            ListPanel.transform.Find("Choose Profile Button").GetComponent<Button>().interactable = false;
            ListPanel.transform.Find("Delete Button").GetComponent<Button>().interactable = false;
        }
        else
        {
            ListPanel.transform.Find("Choose Profile Button").GetComponent<Button>().interactable = true;
            print("List Profile is = " + Data.instance.listProfiles.Length);
            if (Data.instance.listProfiles.Length > 1)
            {
                print("Activate Delete");
                ListPanel.transform.Find("Delete Button").GetComponent<Button>().interactable = true;
            }
            else
            {
                ListPanel.transform.Find("Delete Button").GetComponent<Button>().interactable = false;
            }
        }

        if(Data.instance.listProfiles.Length < Data.MAX_PROFILES)
        {
            ListPanel.transform.Find("New Button").GetComponent<Button>().interactable = true;
        }
        else
        {
            ListPanel.transform.Find("New Button").GetComponent<Button>().interactable = false;
        }

        var ListText = ListPanel.GetComponentsInChildren<Text>();
        var ListImage = ListPanel.GetComponentsInChildren<Image>();

        Transform pos = ListPanel.transform;
        foreach (var item in ListText)
        {
            // The fade target is read before alpha is zeroed, so each element fades from 0 up to
            // its former alpha.
            item.DOFade(item.color.a, 0.5f);

            Color colorChange = item.color;
            colorChange.a = 0;
            item.color = colorChange;
        }

        foreach (var item in ListImage)
        {
            item.DOFade(item.color.a, 0.5f);

            Color colorChange = item.color;
            colorChange.a = 0;
            item.color = colorChange;
        }

        // The panel is dropped 100 units and tweened back to its stored y, so it slides up into
        // place.
        Vector3 temp = pos.localPosition;
        float nilai = temp.y;

        temp.y -= 100f;
        pos.localPosition = temp;

        pos.DOLocalMoveY(nilai, 0.5f);

        // Example with BlockPanel after the panel (panel 3, block 6): setting the block to 3
        // pushes the panel to 4. With BlockPanel before it (block 2, panel 5): removing the block
        // shifts the panel to 4, so inserting at 5−1=4 leaves block 4, panel 5.
        if (BlockPanel.transform.GetSiblingIndex() > ListPanel.transform.GetSiblingIndex())
        {
            BlockPanel.transform.SetSiblingIndex(ListPanel.transform.GetSiblingIndex());
        }
        else
        {
            BlockPanel.transform.SetSiblingIndex(ListPanel.transform.GetSiblingIndex() - 1);
        }
        ProfilePanel.SetActive(true);
        SoundMaster.Instance.playSfx("mouse");
    }
    /// <summary>
    /// Opens the name-entry form with an empty field. Ok stays disabled until NewProfileTyping sees
    /// text, and the field gets focus once the slide finishes.
    /// </summary>
    public void NewProfile()
    {
        Transform pos = NewPanel.transform;

        InputField inputfield = pos.GetComponentInChildren<InputField>();
        inputfield.text = String.Empty;
        NewPanel.transform.Find("Ok New Button").GetComponent<Button>().interactable = false;

        var ListText = NewPanel.GetComponentsInChildren<Text>();
        var ListImage = NewPanel.GetComponentsInChildren<Image>();

        foreach (var item in ListText)
        {
            item.DOFade(item.color.a, 0.5f);

            Color colorChange = item.color;
            colorChange.a = 0;
            item.color = colorChange;
        }

        foreach (var item in ListImage)
        {
            item.DOFade(item.color.a, 0.5f);

            Color colorChange = item.color;
            colorChange.a = 0;
            item.color = colorChange;
        }

        Vector3 temp = pos.localPosition;
        float nilai = temp.y;

        temp.y -= 100f;
        pos.localPosition = temp;

        pos.DOLocalMoveY(nilai, 0.5f).OnComplete(delegate ()
        {
            NewPanel.GetComponentInChildren<InputField>().Select();
        });

        if (BlockPanel.transform.GetSiblingIndex() > NewPanel.transform.GetSiblingIndex())
        {
            BlockPanel.transform.SetSiblingIndex(NewPanel.transform.GetSiblingIndex());
        }
        else
        {
            BlockPanel.transform.SetSiblingIndex(NewPanel.transform.GetSiblingIndex() - 1);
        }
        NewPanel.SetActive(true);

        SoundMaster.Instance.playSfx("mouse");
    }

    /// <summary>
    /// Only opens the confirmation panel, and does nothing when no row is selected; the deletion
    /// itself happens in YesDeleteProfile.
    /// </summary>
    public void DeleteProfile()
    {
        GameObject content = ListPanel.transform.Find("List").Find("Content").gameObject;
        ToggleGroup toggleGroup = content.GetComponent<ToggleGroup>();

        if(!toggleGroup.AnyTogglesOn())
        {
            return;
        }

        Transform pos = ConfirmPanel.transform;

        var ListText = ConfirmPanel.GetComponentsInChildren<Text>();
        var ListImage = ConfirmPanel.GetComponentsInChildren<Image>();

        foreach (var item in ListText)
        {
            item.DOFade(item.color.a, 0.5f);

            Color colorChange = item.color;
            colorChange.a = 0;
            item.color = colorChange;
        }

        foreach (var item in ListImage)
        {
            item.DOFade(item.color.a, 0.5f);

            Color colorChange = item.color;
            colorChange.a = 0;
            item.color = colorChange;
        }

        Vector3 temp = pos.localPosition;
        float nilai = temp.y;

        temp.y -= 100f;
        pos.localPosition = temp;

        pos.DOLocalMoveY(nilai, 0.5f);

        if (BlockPanel.transform.GetSiblingIndex() > ConfirmPanel.transform.GetSiblingIndex())
        {
            BlockPanel.transform.SetSiblingIndex(ConfirmPanel.transform.GetSiblingIndex());
        }
        else
        {
            BlockPanel.transform.SetSiblingIndex(ConfirmPanel.transform.GetSiblingIndex() - 1);
        }
        ConfirmPanel.SetActive(true);

        SoundMaster.Instance.playSfx("mouse");
    }

    /// <summary>
    /// Loads the profile of the selected row. If Data.instance.LoadProfile fails, it logs and
    /// leaves the list open.
    /// </summary>
    public void ChooseProfile()
    {
        GameObject content = ListPanel.transform.Find("List").Find("Content").gameObject;
        ToggleGroup toggleGroup = content.GetComponent<ToggleGroup>();

        if (toggleGroup.ActiveToggles().Count() == 0)
        {
            return;
        }

        string Id = toggleGroup.ActiveToggles().First().GetComponentInChildren<ProfileToogle>().id;

        if (!Data.instance.LoadProfile(Id))
        {
            print("gagal" + Id);
            return;
        }

        ProfileText.text = "Welcome, " + Data.instance.activeProfile.name + "!";

        var ListText = ListPanel.GetComponentsInChildren<Text>();
        var ListImage = ListPanel.GetComponentsInChildren<Image>();

        Transform trans = ListPanel.transform;

        // Each element fades out and gets its colour back on completion. The show pattern reads
        // the current alpha as its fade target, so restoring it lets the next opening fade to the
        // right alpha.
        foreach (var child in ListText)
        {
            Color originalColor = child.color;

            child.DOFade(0, 0.5f).OnComplete(() =>
            {
                child.color = originalColor;
            });
        }

        foreach (var child in ListImage)
        {
            Color originalColor = child.color;

            child.DOFade(0, 0.5f).OnComplete(() =>
            {
                child.color = originalColor;
            });
        }

        Vector3 pos = trans.localPosition;
        // The panel slides down, then snaps back to its stored position so the next slide-in
        // starts from the right spot.
        trans.DOLocalMoveY(trans.localPosition.y - 100f, 0.5f).OnComplete(() =>
        {
            trans.localPosition = pos;
        }); ;

        // EndChange hides the whole ProfilePanel at 0.4 s, slightly before the 0.5 s tweens end.
        Invoke("EndChange", 0.4f);
        SoundMaster.Instance.playSfx("mouse");
    }

    void EndChange()
    {
        ProfilePanel.SetActive(false);
    }

    /// <summary>
    /// Overload taking the changed toggle: it enables Choose when a row turns on and never disables
    /// it.
    /// </summary>
    public void ChangeProfile(Toggle change)
    {
        if(change.isOn)
        {
            ListPanel.transform.Find("Choose Profile Button").GetComponent<Button>().interactable = true;
        }
    }
    #endregion


    #region New Method
    /// <summary>
    /// A name that already exists plays "nomatch" and keeps the form open. An empty name skips
    /// creation but still closes the form.
    /// </summary>
    public void OkNewProfile()
    {
        Transform pos = NewPanel.transform;
        InputField inputfield = pos.GetComponentInChildren<InputField>();
        string newProfileString = inputfield.text;

        if (Data.instance.HasProfile(newProfileString))
        {
            SoundMaster.Instance.playSfx("nomatch");
            return;
        }        

        if (!String.IsNullOrEmpty(newProfileString))
        {
            if (Data.instance.NewProfile(newProfileString))
            {
                GameObject content = ListPanel.transform.Find("List").Find("Content").gameObject;
                GameObject itemProfile = content.transform.GetChild(0).gameObject;

                GameObject ambilItem = Instantiate(itemProfile);
                ambilItem.GetComponentInChildren<Text>().text = newProfileString;
                ambilItem.GetComponentInChildren<ProfileToogle>().id = newProfileString;
                ambilItem.GetComponent<Toggle>().isOn = (newProfileString == Data.instance.listProfiles[Data.instance.activeIndex]);

                ambilItem.transform.SetParent(content.transform);
                ambilItem.transform.localScale = Vector3.one;
                ambilItem.SetActive(true);
                // The new row ends up switched on whatever the comparison above gave.
                ambilItem.GetComponent<Toggle>().isOn = true;
            }
        }

        HideNewProfile();

        SoundMaster.Instance.playSfx("mouse");
    }

    public void CancelNewProfile()
    {
        HideNewProfile();

        SoundMaster.Instance.playSfx("mouse");
    }

    /// <summary>
    /// Closes the new-profile form with the same fade-and-slide-out pattern used by ChooseProfile.
    /// The panel is deactivated later by EndHideNewProfile.
    /// </summary>
    void HideNewProfile()
    {
        var ListText = NewPanel.GetComponentsInChildren<Text>();
        var ListImage = NewPanel.GetComponentsInChildren<Image>();

        Transform pos = NewPanel.transform;
        foreach (var child in ListText)
        {
            Color originalColor = child.color;

            child.DOFade(0, 0.5f).OnComplete(() =>
            {
                child.color = originalColor;
            });
        }

        foreach (var child in ListImage)
        {
            Color originalColor = child.color;

            child.DOFade(0, 0.5f).OnComplete(() =>
            {
                child.color = originalColor;
            });
        }

        Vector3 posAssist = pos.localPosition;
        pos.DOLocalMoveY(pos.localPosition.y - 100f, 0.5f).OnComplete(() =>
        {
           pos.localPosition = posAssist;
        });

        Invoke("EndHideNewProfile", 0.4f);
    }
    /// <summary>
    /// The list stays open under the form, so BlockPanel goes back behind ListPanel. New and Delete
    /// are refreshed because the profile count may have grown.
    /// </summary>
    void EndHideNewProfile()
    {
        NewPanel.SetActive(false);
        if (BlockPanel.transform.GetSiblingIndex() > ListPanel.transform.GetSiblingIndex())
        {
            BlockPanel.transform.SetSiblingIndex(ListPanel.transform.GetSiblingIndex());
        }
        else
        {
            BlockPanel.transform.SetSiblingIndex(ListPanel.transform.GetSiblingIndex() - 1);
        }

        if (Data.instance.listProfiles.Length == Data.MAX_PROFILES)
        {
            ListPanel.transform.Find("New Button").GetComponent<Button>().interactable = false;
            
        }
        if (Data.instance.listProfiles.Length > 1)
        {
            ListPanel.transform.Find("Delete Button").GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Runs as the field changes: Ok is enabled only while the text is non-empty, and a sound plays
    /// on each change.
    /// </summary>
    public void NewProfileTyping(InputField newProfile)
    {
        if (!string.IsNullOrEmpty(newProfile.text)) 
        {
            NewPanel.transform.Find("Ok New Button").GetComponent<Button>().interactable = true;
        }
        else
        {
            NewPanel.transform.Find("Ok New Button").GetComponent<Button>().interactable = false;
        }

        SoundMaster.Instance.playSfx("cring");
    }

    /// <summary>
    /// Submits only when Enter or Return was pressed this frame, so leaving the field any other way
    /// does not create a profile.
    /// </summary>
    public void NewProfileEnd()
    {
        if(Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            OkNewProfile();
        }
    }
    #endregion

    #region Validate
    /// <summary>
    /// Letters, apostrophes and periods are kept and upper-cased; for example 'a' gives 'A' and '5'
    /// gives '\0', which the field rejects.
    /// </summary>
    private char ValidateProfile(char newChar)
    {
        if (char.IsLetter(newChar) || newChar == '\'' || newChar == '.')
        {
            return char.ToUpper(newChar);
        }
        return '\0';
    }

    /// <summary>
    /// Builds a comma-joined list with a trailing comma, for example three names give "A,B,C,".
    /// </summary>
    public void printPlayerList()
    {
        string log = string.Empty;

        for (int i = 0; i < Data.instance.listProfiles.Length; i += 1)
        {
            log += Data.instance.listProfiles[i] + ",";
        }

        print(log);
    }
    #endregion

    #region Delete
    /// <summary>
    /// Expects a selected row, which DeleteProfile checks before showing this panel. The row is
    /// destroyed only when Data.instance.DeleteProfile reports success.
    /// </summary>
    public void YesDeleteProfile()
    {
        GameObject content = ListPanel.transform.Find("List").Find("Content").gameObject;
        ToggleGroup toggleGroup = content.GetComponent<ToggleGroup>();

        string Id = toggleGroup.ActiveToggles().First().GetComponentInChildren<ProfileToogle>().id;

        if (!Data.instance.DeleteProfile(Id))
        {
            print("gagal");
        }
        else
        {
            Destroy(toggleGroup.ActiveToggles().First().gameObject);
        }

        HideDeleteProfile();

        SoundMaster.Instance.playSfx("mouse");
    }

    public void NoDeleteProfile()
    {
        HideDeleteProfile();

        SoundMaster.Instance.playSfx("mouse");
    }
    /// <summary>
    /// Closes the confirmation panel with the same fade, restore and slide-out steps as
    /// HideNewProfile, then deactivates it after 0.4 s through EndHideDeleteProfile.
    /// </summary>
    void HideDeleteProfile()
    {
        var ListText = ConfirmPanel.GetComponentsInChildren<Text>();
        var ListImage = ConfirmPanel.GetComponentsInChildren<Image>();

        Transform pos = ConfirmPanel.transform;
        foreach (var child in ListText)
        {
            Color originalColor = child.color;

            child.DOFade(0, 0.5f).OnComplete(() =>
            {
                child.color = originalColor;
            });
        }

        foreach (var child in ListImage)
        {
            Color originalColor = child.color;

            child.DOFade(0, 0.5f).OnComplete(() =>
            {
                child.color = originalColor;
            });
        }

        Vector3 posAssist = pos.localPosition;
        pos.DOLocalMoveY(pos.localPosition.y - 100f, 0.5f).OnComplete(() =>
        {
            pos.localPosition = posAssist;
        });

        Invoke("EndHideDeleteProfile", 0.4f);
    }

    /// <summary>
    /// Returns BlockPanel behind the list and refreshes buttons after a possible deletion. New
    /// re-enables below MAX_PROFILES, and Delete turns off with one profile or fewer, or with no
    /// active profile.
    /// </summary>
    void EndHideDeleteProfile()
    {
        ConfirmPanel.SetActive(false);
        if (BlockPanel.transform.GetSiblingIndex() > ListPanel.transform.GetSiblingIndex())
        {
            BlockPanel.transform.SetSiblingIndex(ListPanel.transform.GetSiblingIndex());
        }
        else
        {
            BlockPanel.transform.SetSiblingIndex(ListPanel.transform.GetSiblingIndex() - 1);
        }

        if (Data.instance.listProfiles.Length < Data.MAX_PROFILES)
        {
            ListPanel.transform.Find("New Button").GetComponent<Button>().interactable = true;
        }
        if (Data.instance.listProfiles.Length <= 1)
        {
            ListPanel.transform.Find("Delete Button").GetComponent<Button>().interactable = false;
        }

        if (Data.instance.activeProfile == null)
        {
            ListPanel.transform.Find("Delete Button").GetComponent<Button>().interactable = false;
        }
    }
    #endregion
}
