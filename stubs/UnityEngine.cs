// A stand-in for Unity's API, not the engine: the types and members that src/ calls, done plainly.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the parts of Unity that the scripts call, keeping state in plain fields that Engine
    /// reads each frame; Destroy only queues an object, and Engine applies it at the frame's end.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        // False for a missing or destroyed object.
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        // Takes effect at the frame's end.
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Unlike Unity, no Awake or OnEnable is sent here; Engine sends Start on the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, name = name };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable to the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class SerializeField : System.Attribute { }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public void Translate(Vector3 translation) => position += translation;
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * System.Math.Clamp(t, 0, 1);
    }

    public record struct Vector3Int(int x, int y, int z);

    public struct Bounds { }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new Color(1, 0, 0, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
        public static Color clear => new Color(0, 0, 0, 0);
    }

    public static class Mathf
    {
        public const float PI = System.MathF.PI;
        public static float Min(float a, float b) => System.Math.Min(a, b);
        public static float Atan2(float y, float x) => System.MathF.Atan2(y, x);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        // Leaves out its upper bound.
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 in this stub; Unity's deltaTime is the measured length of each frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, W, A, S, D, Space, Escape, P, Mouse0 }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKey(string name) => GetKey(System.Enum.Parse<KeyCode>(name, true));
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(System.Enum.Parse<KeyCode>(name, true));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        // The default axes: the arrows, or W A S D.
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal"
            ? (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0)
            : (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public static class Application
    {
        public static event System.Action quitting;
        /// <summary>
        /// Only raises quitting, and the process keeps running; a Unity player closes.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1600 by 900 here, unlike Unity, where Screen gives the current window's size.
        /// </summary>
        public static int width => 1600;
        public static int height => 900;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.objects.Where(o => o.activeSelf && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault();

        // Orthographic: the screen's height spans twice orthographicSize.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            return transform.position + new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class ParticleSystem : Component
    {
        public int particleCount;
        float rateMultiplier = 1;

        public EmissionModule emission => new EmissionModule { system = this };
        public void Emit(int count) => particleCount += count;

        // Like Unity's, a copy that writes through to its system.
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public float rateOverTimeMultiplier { get => system.rateMultiplier; set => system.rateMultiplier = value; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Tilemaps
{
    public enum TileFlags { None = 0, LockColor = 1 }

    // Cells of one unit; a tile's colour is locked until its flags unlock it.
    public class Tilemap : Behaviour
    {
        HashSet<Vector3Int> unlocked = new HashSet<Vector3Int>();
        Dictionary<Vector3Int, Color> colors = new Dictionary<Vector3Int, Color>();

        public Vector3Int WorldToCell(Vector3 position) => new Vector3Int((int)System.MathF.Floor(position.x), (int)System.MathF.Floor(position.y), (int)System.MathF.Floor(position.z));

        public void SetTileFlags(Vector3Int position, TileFlags flags)
        {
            if (flags.HasFlag(TileFlags.LockColor)) unlocked.Remove(position);
            else unlocked.Add(position);
        }

        public void SetColor(Vector3Int position, Color color)
        {
            if (unlocked.Contains(position)) colors[position] = color;
        }

        public Color GetColor(Vector3Int position) => colors.TryGetValue(position, out var c) ? c : new Color(1, 1, 1, 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class PixelPerfectCamera : Behaviour
    {
        public int assetsPPU = 100;
    }
}
