// A stand-in for Unity's API, not the engine: the frame loop that the example drives, done plainly.
// No physics engine, renderer or editor.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static System.Action<string> build;
        public static string scene;
        internal static List<Object> doomed = new List<Object>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        // Drops the loaded scene's objects and has the named scene built.
        internal static void Load(string name)
        {
            foreach (var o in objects) o.destroyed = true;
            objects.Clear();
            contacts.Clear();
            scene = name;
            build(name);
        }

        // One frame: Start on new components, FixedUpdate, physics and its trigger messages, Update, then the
        // frame's Destroy calls. The keys are held through the frame; pressed says they went down in it.
        public static void Frame(HashSet<KeyCode> keys, bool pressed)
        {
            Input.held = keys;
            Input.down = pressed ? keys : new HashSet<KeyCode>();
            foreach (var b in Live<MonoBehaviour>().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            SendAll("FixedUpdate");
            foreach (var rb in Live<Rigidbody2D>()) rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
            Triggers();
            SendAll("Update");
            foreach (var o in doomed)
            {
                o.destroyed = true;
                if (o is GameObject g) objects.Remove(g);
                if (o is Component c) c.gameObject.components.Remove(c);
            }
            doomed.Clear();
        }

        static void SendAll(string message)
        {
            foreach (var b in Live<MonoBehaviour>()) if (b.enabled && b.gameObject.activeSelf) Send(b, message);
        }

        static List<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToList();

        // Axis-aligned boxes around the colliders' positions.
        static void Triggers()
        {
            var cols = Live<BoxCollider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Vector3 d = cols[i].transform.position - cols[j].transform.position;
                    if (System.Math.Abs(d.x) < (cols[i].size.x + cols[j].size.x) / 2 && System.Math.Abs(d.y) < (cols[i].size.y + cols[j].size.y) / 2)
                        now.Add((cols[i], cols[j]));
                }
            foreach (var p in now) Contact(p, contacts.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var p in contacts.Except(now)) Contact(p, "OnTriggerExit2D");
            contacts = now;
        }

        static void Contact((Collider2D a, Collider2D b) pair, string message)
        {
            foreach (var m in pair.a.gameObject.GetComponents<MonoBehaviour>()) Send(m, message, pair.b);
            foreach (var m in pair.b.gameObject.GetComponents<MonoBehaviour>()) Send(m, message, pair.a);
        }

        // The scripts' messages are private, so they are found by name.
        static void Send(Component c, string message, params object[] args) =>
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
    }
}
