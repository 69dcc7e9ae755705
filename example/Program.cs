// The host: does Unity's part for the game's scripts. It builds each scene's objects, runs frames
// of 1/60 s and takes one command a line from standard input (the commands are in README.md).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The runner: startup arguments set the data folder, the seed and the first scene. After that,
/// each input line becomes engine frames and simulated input.
/// </summary>
static class Program
{
    /// <summary>
    /// Arguments: --dir and --seed each consume the next argument. Any other argument names the
    /// start scene, and the last one given wins. The exit code is 1 if the engine counted any
    /// errors.
    /// </summary>
    static int Main(string[] args)
    {
        string dir = Directory.GetCurrentDirectory();
        string scene = "Splash";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--dir")
                dir = Path.GetFullPath(args[++i]);
            else if (args[i] == "--seed")
                UnityEngine.Random.InitState(int.Parse(args[++i]));
            else
                scene = args[i];
        }
        // Backslashes are turned into forward slashes in the data path.
        Application.dataPath = Path.Combine(dir, "Game_Data").Replace('\\', '/');
        Application.persistentDataPath = Path.Combine(dir, "save");
        Engine.Log += Console.WriteLine;
        // Scenes must be registered before the first load. One frame then runs so the scene's
        // scripts start before any command.
        Scenes.Register();
        Engine.LoadScene(scene);
        Engine.Step();
        string line;
        // The loop stops on a quit request from the game, at the end of input, or on a line
        // reading "quit".
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Run(line.Trim());
        // PlayerPrefs are written once, after the loop ends.
        PlayerPrefs.Save();
        return Engine.Errors > 0 ? 1 : 0;
    }

    static void Run(string line)
    {
        // The command is the text before the first space, and the rest is its argument. For
        // example, "slider Volume meter 0.5" gives the command "slider" and the argument "Volume
        // meter 0.5".
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1);
        switch (command)
        {
            case "":
                break;
            case "wait":
                // Seconds are turned into frames with rounding. "wait 0.5" gives floor(30.5) = 30
                // frames, and "wait 0.01" gives floor(1.1) = 1. The loop stops early if the game
                // asks to quit.
                for (int i = Mathf.FloorToInt(float.Parse(arg, CultureInfo.InvariantCulture) * 60 + 0.5f); i > 0 && !Engine.QuitRequested; i--)
                    Engine.Step();
                break;
            case "click":
                if (PointAt(arg))
                    Click(0);
                break;
            // A right click uses the current mouse position, without pointing at anything.
            case "rclick":
                Click(1);
                break;
            case "drag":
                string[] words = arg.Split(' ');
                // The last two words are the world x and y of the drop point, and everything
                // before them is the path. Down, move and up each get their own frame, so scripts
                // see a press, a drag and a release.
                if (PointAt(string.Join(" ", words, 0, words.Length - 2)))
                {
                    Engine.PressMouse(0);
                    Engine.Step();
                    Engine.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(words[words.Length - 2]), Number(words[words.Length - 1]), 0));
                    Engine.Step();
                    Engine.ReleaseMouse(0);
                    Engine.Step();
                }
                break;
            case "hover":
                // Hovering moves the pointer and runs one frame so hover handlers fire.
                if (PointAt(arg))
                    Engine.Step();
                break;
            case "key":
                // The argument must be a KeyCode member name; Enum.Parse matches it
                // case-sensitively.
                Engine.PressKey(Enum.Parse<KeyCode>(arg));
                Engine.Step();
                break;
            case "button":
                Button button = Control<Button>(arg);
                if (button != null)
                    Guard(button.Press);
                // A frame runs even when the button is not found.
                Engine.Step();
                break;
            case "toggle":
                Toggle toggle = Control<Toggle>(arg);
                // A toggle is only flipped when it is interactable. Setting isOn fires its
                // value-changed listeners.
                if (toggle != null && toggle.interactable)
                    Guard(() => toggle.isOn = !toggle.isOn);
                Engine.Step();
                break;
            case "slider":
                // The value is the last word, and the name before it may contain spaces. For
                // example, "Volume meter 0.5" sets the control named "Volume meter" to 0.5.
                int last = arg.LastIndexOf(' ');
                Slider slider = Control<Slider>(arg.Substring(0, last));
                if (slider != null)
                    Guard(() => slider.value = Number(arg.Substring(last + 1)));
                Engine.Step();
                break;
            case "type":
                Guard(() => InputField.Type(arg));
                Engine.Step();
                break;
            case "window":
                string[] size = arg.Split(' ');
                // Width and height are read as integers, and the window is set to non-fullscreen.
                Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), false);
                Engine.Step();
                break;
            case "show":
                Show();
                break;
            case "scene":
                SceneManager.LoadScene(arg);
                Engine.Step();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    static float Number(string s)
    {
        // The invariant culture makes "0.5" parse with a dot on every system locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Exceptions from a UI handler are logged through Debug.LogException instead of ending the
    /// command loop.
    /// </summary>
    static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// A click spans two frames: press in one, release in the next.
    /// </summary>
    static void Click(int button)
    {
        Engine.PressMouse(button);
        Engine.Step();
        Engine.ReleaseMouse(button);
        Engine.Step();
    }

    // An object by its path from a scene root.
    static GameObject Find(string path)
    {
        // Only the first '/' is split on, so "Canvas/menuPanel/Title" looks for roots named
        // "Canvas" and the child path "menuPanel/Title". Every root with that name is tried until
        // one has the child.
        string[] parts = path.Split('/', 2);
        foreach (GameObject root in Engine.Roots())
            if (root.name == parts[0])
            {
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t != null)
                    return t.gameObject;
            }
        Console.WriteLine("not found: " + path);
        return null;
    }

    static bool PointAt(string path)
    {
        GameObject go = Find(path);
        if (go == null || Camera.main == null)
            return false;
        // The pointer goes to the object's pivot, projected to screen space, not to the centre of
        // its box.
        Engine.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
        return true;
    }

    // A UI control by its path, or by its object's name among the active ones.
    static T Control<T>(string name) where T : Component
    {
        // A name with a slash is treated as a path and may hit an inactive object. A bare name is
        // matched only against active controls, and the first one in root order wins.
        if (name.Contains('/'))
        {
            GameObject go = Find(name);
            return go == null ? null : go.GetComponent<T>();
        }
        foreach (GameObject root in Engine.Roots())
            foreach (T c in root.GetComponentsInChildren<T>())
                if (c.name == name && c.gameObject.activeInHierarchy)
                    return c;
        Console.WriteLine("not found: " + name);
        return null;
    }

    static string PathOf(Transform t)
    {
        // Builds the slash path from the scene root down to t, by recursion.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // The scene's visible texts and the pictures it loaded (not the blank sprites), the main
    // camera's rect, then the saved game.
    static void Show()
    {
        foreach (GameObject root in Engine.Roots())
        {
            foreach (Text t in root.GetComponentsInChildren<Text>())
                if (t.enabled && t.gameObject.activeInHierarchy && t.color.a > 0 && t.text != "")
                    Console.WriteLine("text " + PathOf(t.transform) + ": " + t.text.Replace('\n', ' '));
            foreach (TextMesh t in root.GetComponentsInChildren<TextMesh>())
                if (t.gameObject.activeInHierarchy && t.color.a > 0 && t.text != "" && (t.GetComponent<MeshRenderer>() == null || t.GetComponent<MeshRenderer>().enabled))
                    Console.WriteLine("text " + PathOf(t.transform) + ": " + t.text.Replace('\n', ' '));
            foreach (SpriteRenderer s in root.GetComponentsInChildren<SpriteRenderer>())
                if (s.enabled && s.gameObject.activeInHierarchy && s.color.a > 0 && s.sprite != null && s.sprite.name != "blank")
                    Console.WriteLine("image " + PathOf(s.transform));
        }
        if (Camera.main != null)
        {
            Rect r = Camera.main.rect;
            // The camera rect is printed with up to three decimals in the invariant culture.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "camera {0:0.###} {1:0.###} {2:0.###} {3:0.###}", r.x, r.y, r.width, r.height));
        }
        // The save file is the PlayerPrefs.json in persistentDataPath, printed only if it exists.
        string saved = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        if (File.Exists(saved))
            Console.WriteLine("saved " + File.ReadAllText(saved));
    }
}
