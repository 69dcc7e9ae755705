// Stand-in for the Unity engine: the frame loop that the host drives, with time, input, scenes,
// the log and the static services the scripts call (Screen, Application, Debug, SceneManager).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Call
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int suspended;
        internal static int frame;
        internal static bool quit;

        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static int activeScene = -1;
        static int pendingScene = -1;
        static Collider2D hovered;

        internal static readonly bool[] buttonDown = new bool[3], buttonUp = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        // Every line the game logs: print and Debug.Log output, scene loads, sounds, errors.
        public static event Action<string> Log;
        public static int Errors { get; private set; }
        public static bool QuitRequested { get { return quit; } }
        public static Vector3 mousePosition;

        internal static void Write(string line)
        {
            if (Log != null)
                Log(line);
        }

        internal static void Error(Exception e)
        {
            Errors++;
            Write("error: " + e);
        }

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static int activeSceneIndex { get { return activeScene; } }

        internal static void RequestScene(int index)
        {
            if (index < 0 || index >= scenes.Count)
                throw new ArgumentException("Scene with build index " + index + " couldn't be loaded");
            pendingScene = index;
        }

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.Key == name);
        }

        public static void LoadScene(string name)
        {
            RequestScene(SceneIndex(name));
            LoadPending();
        }

        // Takes a built object and its children out of the scene: a prefab, with no lifecycle
        // calls until it is instantiated.
        public static void Prefab(GameObject root)
        {
            root.asset = true;
            objects.Remove(root);
            foreach (Transform child in root.transform)
                Prefab(child.gameObject);
        }

        public static List<GameObject> Roots()
        {
            return objects.FindAll(o => o.transform.parent == null && !o.destroyed);
        }

        public static void PressMouse(int button)
        {
            buttonDown[button] = true;
        }

        public static void ReleaseMouse(int button)
        {
            buttonUp[button] = true;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        // One frame: mouse messages, Start, Update, Invoke and coroutines, then destruction and
        // scene loading at its end.
        public static void Step()
        {
            frame++;
            Time.time += Time.deltaTime;
            MouseMessages();
            List<Behaviour> live = Live();
            foreach (Behaviour b in live)
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (Behaviour b in live)
                if (Runs(b) && b.started)
                    Send(b, "Update");
            RunInvokes();
            foreach (Coroutine co in coroutines.ToArray())
                if (coroutines.Contains(co) && co.resumeFrame <= frame && co.resumeAt <= Time.time)
                    Resume(co);
            DestroyPending();
            LoadPending();
            Array.Clear(buttonDown, 0, 3);
            Array.Clear(buttonUp, 0, 3);
            keysDown.Clear();
        }

        static bool Runs(Behaviour b)
        {
            return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
        }

        static List<Behaviour> Live()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Behaviour)
                            list.Add((Behaviour)c);
            return list;
        }

        static void MouseMessages()
        {
            Camera cam = Camera.main;
            Collider2D over = cam == null ? null : Physics2D.OverlapPoint(cam.ScreenToWorldPoint(mousePosition));
            if (over != hovered)
            {
                if (hovered != null)
                    SendAll(hovered.gameObject, "OnMouseExit");
                hovered = over;
                if (over != null)
                    SendAll(over.gameObject, "OnMouseEnter");
            }
            if (buttonDown[0] && over != null)
                SendAll(over.gameObject, "OnMouseDown");
        }

        internal static void SendAll(GameObject go, string method)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour)
                    Send(c, method);
        }

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            return m;
        }

        // Calls a method by name, as Unity's messages do; an exception is logged and the frame goes on.
        internal static void Send(object target, string name)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m != null)
                Guard(() => m.Invoke(target, null));
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        internal static void Awaken(Component c)
        {
            var b = c as Behaviour;
            if (suspended > 0 || c.gameObject.asset || c.destroyed)
                return;
            c.OnActivated();
            if (b != null && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        // An object became active in the hierarchy: Awake for the components that have not had it.
        internal static void Activated(GameObject go)
        {
            if (suspended > 0 || go.asset || !go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
                Awaken(c);
            foreach (Transform child in go.transform.children.ToArray())
                Activated(child.gameObject);
        }

        static void RunInvokes()
        {
            // At most 100 due calls run in one frame; any others wait for the next frame.
            for (int pass = 0; pass < 100; pass++)
            {
                Call due = invokes.Find(c => c.time <= Time.time);
                if (due == null)
                    return;
                invokes.Remove(due);
                if (due.owner != null)
                    Send(due.owner, due.method);
            }
        }

        internal static void Resume(Coroutine co)
        {
            if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
            {
                coroutines.Remove(co);
                return;
            }
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            co.resumeFrame = frame + 1;
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, including a
            // nested coroutine, resumes it on the next frame, unlike Unity, which waits for a
            // nested coroutine to finish.
            var wait = co.routine.Current as WaitForSeconds;
            co.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
        }

        static void DestroyPending()
        {
            foreach (Object o in pendingDestroy.ToArray())
                DestroyNow(o);
            pendingDestroy.Clear();
        }

        /// <summary>
        /// Sends no OnDisable or OnDestroy message, unlike Unity.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            var go = o as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                go.transform.parentValue = null;
                foreach (Component c in go.components)
                    c.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component)
            {
                ((Component)o).gameObject.components.Remove((Component)o);
            }
            o.destroyed = true;
        }

        static void LoadPending()
        {
            if (pendingScene < 0)
                return;
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject root in Roots())
                if (!root.keep)
                    DestroyNow(root);
            hovered = null;
            activeScene = index;
            Write("scene " + scenes[index].Key);
            suspended++;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                suspended--;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null)
                    Activated(go);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s for every Step, unlike Unity, where it varies from frame to frame.
        /// </summary>
        public static float deltaTime = 1f / 60f;
        public static float time;
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these keys exist here; Unity's KeyCode has many more.
        /// </summary>
        Return, Space, E, M, N, O, Alpha1, Alpha2, Alpha3, Alpha4, KeypadEnter, Home, End, F1
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.mousePosition; } }

        public static bool GetMouseButtonDown(int button)
        {
            return Engine.buttonDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Engine.buttonUp[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen = true;

        /// <summary>
        /// Applies at once, unlike Unity, which switches resolution when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Empty here, unlike Unity, which gives real folder paths.
        /// </summary>
        public static string dataPath = "";
        public static string persistentDataPath = "";

        public static void Quit()
        {
            // Only sets the flag the host reads; the program goes on running.
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Write(message == null ? "Null" : message.ToString());
        }

        public static void LogException(Exception exception)
        {
            Engine.Error(exception);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.activeSceneIndex };
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(Engine.SceneIndex(sceneName));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestScene(sceneBuildIndex);
        }
    }
}
