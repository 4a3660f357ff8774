// Stand-in for the Unity engine: time, input, saved settings, scenes, the camera, 2D physics,
// renderers, animators and audio, kept in memory; nothing is drawn or heard.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public static class Input
    {
        internal static bool held, down, up;
        internal static KeyCode? key;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is tracked in this stub, so any other button gives false, unlike Unity,
        /// which also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        /// <summary>
        /// Only one key per frame is held, the last one Host.Key set, unlike Unity, which reports
        /// every key pressed in that frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return Input.key == key; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept in memory only and lost when the process ends, unlike Unity, which saves
        /// them between runs.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            int value;
            ints.TryGetValue(key, out value);
            return value;
        }

        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { Host.asked = name; }
        public static void LoadLevel(int index) { Host.asked = index; }
        /// <summary>
        /// Prints instead of opening the address, and Quit below only prints and raises Host.quit,
        /// unlike Unity, which opens the page and closes the player.
        /// </summary>
        public static void OpenURL(string url) { System.Console.WriteLine("Opens " + url); }

        public static void Quit()
        {
            System.Console.WriteLine("Quits");
            Host.quit = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 800 by 480, unlike Unity, where these give the real window size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 480; } }
    }

    // An orthographic camera that sees from its own transform.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                var camera = GameObject.FindGameObjectWithTag("MainCamera");
                return camera == null ? null : camera.GetComponent<Camera>();
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // The camera's rotation and the point's z are ignored here, so the result keeps the
            // camera's own z, unlike Unity, which places the point p.z units in front of the
            // camera.
            return transform.position + new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // A point test at origin, as every caller passes a zero direction.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Direction and distance are ignored here, and the first enabled collider in scene
            // order that holds the point is returned.
            return new RaycastHit2D { collider = Colliders().Find(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Holds(origin, 0)) };
        }

        static List<Collider2D> Colliders()
        {
            var colliders = new List<Collider2D>();
            foreach (var gameObject in GameObject.all)
            {
                var collider = gameObject.GetComponent<Collider2D>();
                if (collider != null && collider.enabled && gameObject.activeInHierarchy)
                    colliders.Add(collider);
            }
            return colliders;
        }

        // One physics step: trigger messages to both objects of each pair that starts or stops overlapping.
        internal static void Step()
        {
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Holds(colliders[j].transform.position, colliders[j].r))
                        now.Add((colliders[i], colliders[j]));
            foreach (var pair in now)
                if (!touching.Contains(pair))
                    Tell(pair, "OnTriggerEnter2D");
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null)
                    Tell(pair, "OnTriggerExit2D");
            touching = now;
        }

        static void Tell((Collider2D, Collider2D) pair, string message)
        {
            foreach (var component in pair.Item1.gameObject.components.ToArray())
                (component as MonoBehaviour)?.Send(message, pair.Item2);
            foreach (var component in pair.Item2.gameObject.components.ToArray())
                (component as MonoBehaviour)?.Send(message, pair.Item1);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal float r;

        internal bool Holds(Vector2 point, float margin)
        {
            return (point - (Vector2)transform.position).magnitude < r + margin;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get { return r; } set { r = value; } }
    }

    public class Renderer : Behaviour
    {
        Material own;

        public Material material { get { return own ?? (own = new Material()); } }
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    // A blank placeholder.
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    // Keeps what was set.
    public class Animator : Behaviour
    {
        public List<string> triggers = new List<string>();
        public List<float> layerWeights = new List<float>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            while (layerWeights.Count <= layerIndex)
                layerWeights.Add(0);
            layerWeights[layerIndex] = weight;
        }
    }

    // Keeps what was played.
    public class AudioSource : Behaviour
    {
        public List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    // The host's part, which Unity's player does and the scripts never call: scenes built by the
    // host, the frame loop, and the pointer and keys.
    public static class Host
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float until;
        }

        static List<KeyValuePair<string, System.Action>> scenes = new List<KeyValuePair<string, System.Action>>();
        static float fixedTime;
        internal static bool loading;
        internal static object asked;
        internal static List<Routine> routines = new List<Routine>();
        internal static List<KeyValuePair<GameObject, float>> doomed = new List<KeyValuePair<GameObject, float>>();
        public static bool quit;
        public static string scene { get; private set; }

        // Registers a scene; its index is the order of registration.
        public static void Scene(string name, System.Action build)
        {
            scenes.Add(new KeyValuePair<string, System.Action>(name, build));
        }

        // Clears the scene and builds the one named, or the one at that index; then wakes it.
        public static void Load(object which)
        {
            int index = which is int i ? i : scenes.FindIndex(s => s.Key == (string)which);
            if (index < 0 || index >= scenes.Count)
            {
                System.Console.WriteLine("Scene " + which + " couldn't be loaded");
                return;
            }
            foreach (var gameObject in GameObject.all)
                gameObject.gone = true;
            GameObject.all.Clear();
            routines.Clear();
            doomed.Clear();
            Physics2D.touching.Clear();
            scene = scenes[index].Key;
            loading = true;
            scenes[index].Value();
            loading = false;
            foreach (var gameObject in GameObject.all.ToArray())
                if (gameObject.transform.parent == null)
                    gameObject.Wake();
        }

        public static void Mouse(float x, float y, bool pressed)
        {
            Input.mousePosition = new Vector3(x, y);
            Input.down = pressed && !Input.held;
            Input.up = !pressed && Input.held;
            Input.held = pressed;
        }

        public static void Key(KeyCode key)
        {
            Input.key = key;
        }

        // One frame of 1/60 s of real time.
        public static void Frame()
        {
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            foreach (var behaviour in Live())
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                foreach (var behaviour in Live())
                    if (behaviour.started)
                        behaviour.Send("FixedUpdate");
                Physics2D.Step();
            }
            foreach (var behaviour in Live())
                if (behaviour.started)
                    behaviour.Send("Update");
            foreach (var run in routines.ToArray())
                if (run.owner == null || !run.owner.gameObject.activeInHierarchy || (Time.time >= run.until && !Resume(run)))
                    routines.Remove(run);
            foreach (var doom in doomed.ToArray())
                if (doom.Value <= Time.time)
                {
                    doomed.Remove(doom);
                    if (!doom.Key.gone)
                    {
                        doom.Key.transform.parent = null;
                        doom.Key.Die();
                    }
                }
            Input.down = Input.up = false;
            Input.key = null;
            if (asked != null)
            {
                object next = asked;
                asked = null;
                Load(next);
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (var gameObject in GameObject.all.ToArray())
                foreach (var component in gameObject.components.ToArray())
                    if (component is MonoBehaviour behaviour && behaviour.enabled && !gameObject.gone && gameObject.activeInHierarchy)
                        yield return behaviour;
        }

        // Runs a coroutine to its next yield; false once it has ended.
        internal static bool Resume(Routine run)
        {
            try
            {
                if (!run.steps.MoveNext())
                    return false;
            }
            catch (System.Exception e)
            {
                System.Console.Error.WriteLine(e);
                return false;
            }
            var wait = run.steps.Current as WaitForSeconds;
            run.until = Time.time + (wait == null ? 0 : wait.seconds);
            return true;
        }
    }
}
