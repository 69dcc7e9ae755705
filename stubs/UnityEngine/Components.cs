// Stand-in for the Unity engine: renderers, camera, 2D colliders, animation, particles and audio.
// Nothing is drawn or heard: each keeps only the state the scripts read.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Only checks that data is not empty; no image is decoded and the size stays the same,
        /// unlike Unity, which decodes PNG or JPG data and resizes the texture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            return data.Length > 0;
        }

        /// <summary>
        /// Copies nothing here, unlike Unity, which reads pixels from the active render target into
        /// the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public int width, height;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { bounds = new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) } };
        }
    }

    public class TextAsset : Object
    {
        public string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = clip != null;
            Heard(clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Heard(oneShot);
        }

        void Heard(AudioClip played)
        {
            if (played != null && volume > 0)
                Engine.Write("sound " + played.name + (volume < 1 ? " at " + volume.ToString("0.##", CultureInfo.InvariantCulture) : ""));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public virtual Bounds bounds { get { return new Bounds(); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                // Only the size is scaled; the centre stays at the origin, unlike Unity's
                // world-space bounds around the sprite.
                Vector3 size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale);
                return new Bounds { size = size };
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Both calls do nothing here; no particles are emitted or stopped.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    // Plays no clip: while playing it only fires the events the host gave it, at their times.
    public class Animation : Behaviour
    {
        public List<string> eventFunctions = new List<string>();
        public List<float> eventTimes = new List<float>();
        public bool isPlaying;
        float time;

        public void AddEvent(float at, string function)
        {
            eventTimes.Add(at);
            eventFunctions.Add(function);
        }

        public void Play()
        {
            isPlaying = true;
            time = 0;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        void Update()
        {
            if (!isPlaying)
                return;
            float before = time;
            time += Time.deltaTime;
            for (int i = 0; i < eventTimes.Count; i++)
                if (eventTimes[i] >= before && eventTimes[i] < time)
                    Engine.SendAll(gameObject, eventFunctions[i]);
        }
    }

    // Orthographic. Camera.main is the newest enabled camera tagged MainCamera, so that a scene's
    // own camera wins over one kept from an earlier scene.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                for (int i = Engine.objects.Count - 1; i >= 0; i--)
                {
                    GameObject go = Engine.objects[i];
                    Camera c = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && !go.destroyed && go.activeInHierarchy && c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            // Ignores the camera's rotation, which Unity takes into account.
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3((s.x / Screen.width - rect.x) / rect.width, (s.y / Screen.height - rect.y) / rect.height, s.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
        }

        /// <summary>
        /// Draws nothing, unlike Unity, which renders into targetTexture.
        /// </summary>
        public void Render()
        {
        }
    }

    // A box of the size the host sets, centred on its transform and scaled with it.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Holds(Vector2 point)
        {
            Vector3 c = transform.position;
            Vector3 s = Vector3.Scale(size, transform.lossyScale);
            return System.Math.Abs(point.x - c.x) <= System.Math.Abs(s.x) / 2 && System.Math.Abs(point.y - c.y) <= System.Math.Abs(s.y) / 2;
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D[] all = OverlapPointAll(point);
            return all.Length > 0 ? all[0] : null;
        }

        // Lowest z first; of equal z, the one made last.
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            var found = new List<Collider2D>();
            for (int i = Engine.objects.Count - 1; i >= 0; i--)
            {
                GameObject go = Engine.objects[i];
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                    if (c is Collider2D && ((Collider2D)c).enabled && !c.destroyed && ((Collider2D)c).Holds(point))
                        found.Add((Collider2D)c);
            }
            var sorted = new List<Collider2D>(found);
            sorted.Sort((a, b) =>
            {
                int byZ = a.transform.position.z.CompareTo(b.transform.position.z);
                return byZ != 0 ? byZ : found.IndexOf(a).CompareTo(found.IndexOf(b));
            });
            return sorted.ToArray();
        }
    }
}
