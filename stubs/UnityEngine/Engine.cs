// A stand-in for the Unity engine, not Unity's code: scenes, frames, time, input, the camera, trigger contacts,
// randomness and the application, with Unity's names, only as far as CodeTrainer's scripts and its example call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Stand-in only: the part of the Unity editor and player that the host (the example, the tests) plays.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pending = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        internal static int nextScene = -1;
        static bool loading;
        static int frame;

        // The builder of each scene index, as the editor holds the scenes.
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        // Takes a GameObject the host built out of the scene: it is only a source for Instantiate.
        public static GameObject Prefab(GameObject prefab)
        {
            objects.RemoveAll(g => g.transform.root == prefab.transform);
            return prefab;
        }

        // Every object destroyed, every scene builder and listener gone, the clocks and keys back at the start.
        public static void Reset()
        {
            DestroyRoots(true);
            pending.Clear();
            coroutines.Clear();
            touching.Clear();
            Scenes.Clear();
            nextScene = -1;
            Time.timeScale = 1;
            Time.time = Time.realtime = 0;
            Input.Reset();
            Application.Reset();
        }

        // One frame that lasts step seconds of real time.
        public static void Frame(float step)
        {
            frame++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtime += step;
            if (nextScene >= 0) Load();
            Each(b => !b.started, b => { b.started = true; b.Send("Start"); });
            Contacts();
            Each(b => b.started, b => b.Send("Update"));
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.dying || (c.frame != frame && c.ready() && !Step(c))) coroutines.Remove(c);
            }
            pending.Where(o => !o.destroyed).ToList().ForEach(Object.DestroyImmediate);
            pending.Clear();
            Input.EndFrame();
        }

        static void Load()
        {
            int index = nextScene;
            nextScene = -1;
            DestroyRoots(false);
            loading = true;
            Scenes[index]();
            loading = false;
            objects.ToList().ForEach(Wake);
        }

        static void DestroyRoots(bool persistentToo) =>
            objects.Where(g => g.transform.parent == null && (persistentToo || !g.persistent)).ToList().ForEach(Object.DestroyImmediate);

        // Awake of each behaviour of an active object that has not had it, in the order the objects were made.
        internal static void Wake(GameObject root)
        {
            if (loading || !objects.Contains(root)) return;
            foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>().Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Send("Awake");
            }
        }

        static void Each(Func<MonoBehaviour, bool> when, Action<MonoBehaviour> act)
        {
            foreach (MonoBehaviour b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (b.awoken && !b.dying && b.gameObject.activeInHierarchy && when(b)) act(b);
            }
        }

        // Two colliders under different root objects that start to overlap tell the behaviours on their objects and above.
        static void Contacts()
        {
            CircleCollider2D[] colliders = Object.FindObjectsOfType<CircleCollider2D>();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    Vector3 apart = a.transform.position - b.transform.position;
                    if (a.dying || b.dying || a.transform.root == b.transform.root || new Vector2(apart.x, apart.y).magnitude >= a.worldRadius + b.worldRadius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Tell(a, b);
                    Tell(b, a);
                }
            }
            touching = now;
        }

        static void Tell(Collider2D collider, Collider2D other)
        {
            for (Transform t = collider.transform; t != null; t = t.parent)
            {
                foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) b.Send("OnTriggerEnter2D", other);
            }
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (Step(c)) coroutines.Add(c);
            return c;
        }

        // Runs the coroutine to its next yield; false when it has ended.
        static bool Step(Coroutine c)
        {
            c.frame = frame;
            if (!c.routine.MoveNext()) return false;
            float start = Time.time, realStart = Time.realtime;
            c.ready = c.routine.Current switch
            {
                WaitForSeconds w => () => Time.time - start >= w.seconds,
                WaitForSecondsRealtime w => () => Time.realtime - realStart >= w.seconds,
                _ => () => true,
            };
            return true;
        }
    }

    public static class Time
    {
        internal static float realtime;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float time { get; internal set; }
    }

    public enum KeyCode { A, K, Q, U, Space, LeftArrow, RightArrow, UpArrow, DownArrow, LeftControl, RightControl, RightShift }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        // -1, 0 or 1 from the held arrow keys.
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? Axis(KeyCode.RightArrow, KeyCode.LeftArrow)
            : axisName == "Vertical" ? Axis(KeyCode.UpArrow, KeyCode.DownArrow) : 0;
        static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);

        // Stand-in only: the host's keyboard.
        public static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);
        internal static void EndFrame() => down.Clear();

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        // For an orthographic camera looking along z.
        public Vector3 ViewportToWorldPoint(Vector3 position) =>
            transform.position + new Vector3((position.x - 0.5f) * 2 * orthographicSize * aspect, (position.y - 0.5f) * 2 * orthographicSize, position.z);
    }

    public class Collider2D : Component { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius => radius * transform.lossyScale.x;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => minInclusive < maxExclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);

        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 v;
                do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.magnitude > 1);
                return v;
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.magnitude > 1);
                return v;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
        internal static void Reset() => quitting = null;
    }
}
