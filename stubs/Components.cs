// Stand-in for the Unity engine's built-in components and assets (cameras, lights, materials,
// meshes, particles, audio, animators, textures), written from the game scripts' calls. Nothing
// is drawn or heard: each keeps the state that the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class Light : Behaviour
    {
        public float range = 10;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Unity's AudioClip has no public constructor, and clips come from assets or
        /// AudioClip.Create. This stub makes a clip from a name alone.
        /// </summary>
        public AudioClip(string name) { objectName = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public AudioClip lastPlayed;
        public int playCount;
        public bool isPlaying;

        /// <summary>
        /// Unity plays the clip here. This stub only records the clip and counts the calls.
        /// </summary>
        public void PlayOneShot(AudioClip sound)
        {
            lastPlayed = sound;
            playCount++;
        }
        public void Stop() { isPlaying = false; }
    }

    public class Shader : Object
    {
        static readonly List<string> ids = new List<string>();
        public static int PropertyToID(string name)
        {
            if (!ids.Contains(name)) ids.Add(name);
            return ids.IndexOf(name);
        }
        internal static string Name(int id) { return ids[id]; }
    }

    public class Material : Object
    {
        readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        /// <summary>
        /// Unity builds a Material from a Shader or another Material. This stub's Material takes
        /// only a name.
        /// </summary>
        public Material(string name) { objectName = name; }
        public void SetVector(string name, Vector4 value) { vectors[Shader.PropertyToID(name)] = value; }
        public Vector4 GetVector(string name) { return vectors.TryGetValue(Shader.PropertyToID(name), out Vector4 v) ? v : new Vector4(); }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(Shader.PropertyToID(name), out float f) ? f : 0; }
        public override string ToString()
        {
            return name + string.Concat(floats.Select(p => " " + Shader.Name(p.Key) + "=" + p.Value).Concat(vectors.Select(p => " " + Shader.Name(p.Key) + "=" + (Vector3)p.Value)));
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
        /// <summary>
        /// This is empty in the stub, whereas Unity computes normals from the mesh's triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    // Clips stand in as events: the clip's length after its trigger, a method is sent to the object.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, KeyValuePair<float, string>> clips = new Dictionary<string, KeyValuePair<float, string>>();

        public void AddClip(string trigger, float length, string method) { clips[trigger] = new KeyValuePair<float, string>(length, method); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public override string ToString() { return string.Join(" ", bools.Select(p => p.Key + "=" + p.Value)); }
        public void SetTrigger(string name)
        {
            if (!clips.TryGetValue(name, out var clip)) return;
            Engine.timers.Add(new KeyValuePair<float, Action>(Time.time + clip.Key, () =>
            {
                if (this != null && gameObject.activeInHierarchy) gameObject.SendMessage(clip.Value);
            }));
        }
    }

    public struct ParticleCollisionEvent
    {
        public Component colliderComponent;
        public Vector3 intersection;
    }

    // A playing system whose collision messages are on hits the first collider along its forward
    // axis within its reach (startSpeed x startLifetime) on each physics step while emitting.
    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
        public struct MainModule
        {
            internal ParticleSystem system;
            public float startSpeed { get { return system.speed; } set { system.speed = value; } }
            public float startLifetime { get { return system.lifetime; } set { system.lifetime = value; } }
        }
        public struct CollisionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.collides; } set { system.collides = value; } }
            public bool sendCollisionMessages { get { return system.messages; } set { system.messages = value; } }
        }

        internal bool playing = true, emitting = true, collides, messages;
        internal float speed = 5, lifetime = 5;
        internal List<ParticleCollisionEvent> hits = new List<ParticleCollisionEvent>();

        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public MainModule main { get { return new MainModule { system = this }; } }
        public CollisionModule collision { get { return new CollisionModule { system = this }; } }
        public bool isPlaying { get { return playing; } }
        public bool isEmitting { get { return playing && emitting; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        internal void Step()
        {
            hits.Clear();
            if (!isEmitting || !collides || !messages || !Alive) return;
            if (!Physics.Raycast(transform.position, transform.forward, out RaycastHit h, speed * lifetime)) return;
            hits.Add(new ParticleCollisionEvent { colliderComponent = h.collider, intersection = h.point });
            Engine.Notify(gameObject, "OnParticleCollision", h.collider.gameObject);
        }
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> events)
        {
            events.Clear();
            foreach (ParticleCollisionEvent e in ps.hits) if (e.colliderComponent.gameObject == go) events.Add(e);
            return events.Count;
        }
    }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

        public Color32[] GetPixels32()
        {
            return Array.ConvertAll(pixels, c => (Color32)c);
        }

        Color Pixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color a = Mix(Pixel(x0, y0), Pixel(x0 + 1, y0), fx), b = Mix(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), fx);
            return Mix(a, b, fy);
        }

        static Color Mix(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// This stub ignores the pivot, whereas Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class GUITexture : Behaviour { }
    public class CanvasGroup : Component { }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// This stub accepts any name and returns true. Unity returns false when the mixer does not
        /// expose that parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
        public override string ToString() { return name + "(" + string.Join(", ", values.Select(v => FormattableString.Invariant($"{v.Key}={v.Value}"))) + ")"; }
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }
}
