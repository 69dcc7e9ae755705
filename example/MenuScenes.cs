// The menu scenes' builders: Loading, GameMenu (menu, options, profiles, high scores, quit), the
// opening and ending stories, and the credits.
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    static void Loading()
    {
        Build.MainCamera();
        Text text = Build.Ui("Canvas/loadingtext").Add<Text>();
        text.text = "loading";
        Build.Obj("Loading").Add<Loading>().Set("loadingtext", text).Set("loadingbar", Build.Ui("Canvas/loadingbar").Add<Slider>());
    }

    static void GameMenu()
    {
        Build.MainCamera();
        GameObject canvas = Build.Ui("Canvas");
        var menu = Build.Obj("MenuController").Add<MenuController>();
        var option = Build.Obj("OptionController").Add<OptionController>();
        var profile = Build.Obj("ProfileController").Add<ProfileController>();

        // The main menu: title, buttons and the profile's welcome, which MenuController fades in.
        GameObject panel = Build.Ui("menuPanel", canvas);
        Build.Ui("Title", panel).Add<Image>();
        Build.Button("Menu/Start", menu, "StartGame", panel);
        Build.Button("Menu/Option", option, "showOption", panel);
        Build.Button("Menu/High Score", menu, "Highscore", panel);
        Build.Button("Menu/Credit", menu, "Credit", panel);
        Build.Button("Menu/Quit", menu, "EnterQuit", panel);
        Text welcome = Build.Ui("Profile/Welcome", panel).Add<Text>();
        Build.Button("Profile/Change Profile", profile, "ChangeProfile", panel);

        // The board: Highscore fills Panel/List with copies of its first row.
        GameObject high = Build.Ui("highPanel", canvas);
        GameObject row = Build.Ui("Panel/List/Row", high);
        Build.Ui("Name", row).Add<Text>();
        Build.Ui("Score", row).Add<Text>();
        row.SetActive(false);
        Build.Button("OK", menu, "EndHighscore", high);
        high.SetActive(false);

        GameObject quit = Build.Ui("quitPanel", canvas);
        Build.Button("Yes", menu, "QuitGame", quit);
        Build.Button("No", menu, "EndQuit", quit);
        quit.SetActive(false);

        GameObject window = Build.Ui("Option/optionPanel", canvas);
        Build.Ui("Title", window).Add<Text>().text = "Options";
        Build.Button("Close", option, "hideOption", window);
        GameObject fullscreen = Build.Ui("fullscreen", window);
        Build.Ui("Toggle", fullscreen).Add<Toggle>().onValueChanged.AddPersistentListener(option, "fullscreenToggle");
        option.Set("optionPanel", window).Set("sfx", Volume("sfx", window, option)).Set("music", Volume("music", window, option))
            .Set("fullscreen", fullscreen).Set("soundEnable", Build.Blanks(2)).Set("soundDisable", Build.Blanks(2));
        window.SetActive(false);

        // Profiles, shown when ProfileController asks: the list (its first item the template that
        // it copies), the new name, the delete confirmation, and the block panel that it puts
        // behind the front one.
        GameObject profiles = Build.Ui("ProfilePanel", canvas);
        Build.Ui("BlockPanel", profiles).Add<Image>();
        GameObject list = Build.Ui("ListPanel", profiles);
        GameObject content = Build.Ui("List/Content", list);
        GameObject item = Build.Ui("Item", content);
        Toggle toggle = item.Add<Toggle>();
        toggle.group = content.Add<ToggleGroup>();
        toggle.onValueChanged.AddPersistentListener(profile, "ChangeProfile", toggle);
        item.Add<Image>();
        Build.Ui("Label", item).Add<Text>();
        item.Add<ProfileToogle>();
        item.SetActive(false);
        Build.Button("Choose Profile Button", profile, "ChooseProfile", list);
        Build.Button("Delete Button", profile, "DeleteProfile", list);
        Build.Button("New Button", profile, "NewProfile", list);
        GameObject create = Build.Ui("NewPanel", profiles);
        InputField field = Build.Ui("InputField", create).Add<InputField>();
        field.onValueChanged.AddPersistentListener(profile, "NewProfileTyping", field);
        field.onEndEdit.AddPersistentListener(profile, "NewProfileEnd");
        Build.Button("Ok New Button", profile, "OkNewProfile", create).interactable = false;
        Build.Button("Cancel New Button", profile, "CancelNewProfile", create);
        create.SetActive(false);
        GameObject confirm = Build.Ui("ConfirmPanel", profiles);
        Build.Button("Yes Delete Button", profile, "YesDeleteProfile", confirm);
        Build.Button("No Delete Button", profile, "NoDeleteProfile", confirm);
        confirm.SetActive(false);
        profiles.SetActive(false);
        profile.Set("ProfileText", welcome).Set("ProfilePanel", profiles).Set("ListPanel", list).Set("NewPanel", create)
            .Set("ConfirmPanel", confirm).Set("BlockPanel", profiles.transform.Find("BlockPanel").gameObject);

        Image fade = Build.Ui("fadeUI", canvas).Add<Image>();
        fade.color = Color.black;
        menu.Set("fadeUI", fade).Set("menuPanel", panel).Set("highPanel", high).Set("quitPanel", quit);
    }

    // A volume group as OptionController reads it: on/off toggle, slider (the meter, whose icon
    // sits three levels down), and the min and plus buttons.
    static GameObject Volume(string name, GameObject under, OptionController option)
    {
        GameObject group = Build.Ui(name, under);
        Build.Ui("Toggle", group).Add<Toggle>().onValueChanged.AddPersistentListener(option, name + "Toggle");
        GameObject meter = Build.Ui("Volume meter", group);
        meter.Add<Slider>().onValueChanged.AddPersistentListener(option, name + "Volume");
        Build.Ui("Fill Area/Fill/Icon", meter).Add<Image>();
        Build.Button("min", option, name + "MinVolume", group);
        Build.Button("plus", option, name + "PlusVolume", group);
        return group;
    }

    static void OpeningStory()
    {
        Story(SceneType.OPENING, "OpeningStory.txt", "opening");
    }

    static void EndingStory()
    {
        Story(SceneType.ENDING, "EndingStory.txt", "ending");
    }

    // Four slides for four lines: a picture, the animated slide, whose event at 1 s shows the
    // third line (so it stands second and third), and a picture; a voice of 2 s each.
    static void Story(SceneType type, string lines, string voice)
    {
        Build.MainCamera();
        GameObject root = Build.Obj("Story");
        var story = root.Add<DialogOpeningStory>();
        story.storyType = type;
        GameObject first = Build.Obj("Slide1", 0, 0, 0, root);
        first.Sprite();
        GameObject moving = Build.Obj("Slide2", 0, 0, 0, root);
        moving.Add<Animation>().AddEvent(1, "next");
        moving.Add<AnimationEvent>().Set("story", story);
        GameObject last = Build.Obj("Slide3", 0, 0, 0, root);
        last.Sprite();
        var slides = new[] { first, moving, moving, last };
        var voices = new AudioClip[slides.Length];
        for (int i = 0; i < slides.Length; i++)
        {
            slides[i].SetActive(false);
            voices[i] = Build.Clip(voice + (i + 1), 2);
        }
        SpriteRenderer black = Build.Obj("Black", 0, 0, -1, root).Sprite();
        black.color = Color.black;
        GameObject skip = Build.Obj("Skip", 7.5f, -4.5f, -2, root);
        skip.Sprite();
        story.Set("storySp", slides).Set("storyVoices", voices).Set("spRenderer", Build.Obj("Background", 0, 0, 1, root).Sprite())
            .Set("translasiBg", black).Set("storyXml", Build.Text(lines)).Set("storyText", Build.Ui("Canvas/Text").Add<Text>())
            .Set("skipper", skip.Box(2, 1));
    }

    // The credits start below the screen and scroll up through it.
    static void Credit()
    {
        Build.MainCamera();
        GameObject credit = Build.Obj("Credit", 0, -6, 0);
        credit.Label();
        credit.Add<global::Credit>().creditText = Build.Text("Credit.txt");
    }
}
