/*
 * Stand-in for the Unity engine API (UnityEngine and its UI, EventSystems, Audio, Video, AI,
 * Playables and Timeline namespaces): 2D physics, camera, animator, audio, rendering and UI
 * components, as far as src calls them. Nothing is drawn or simulated beyond what the scripts read
 * back. Not Unity's code: written from the callers in src and Unity's public documentation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        internal virtual Vector2 Size => Vector2.zero;

        internal (Vector2 min, Vector2 max) Box
        {
            get
            {
                var s = transform.lossyScale;
                var scale = new Vector2(Math.Abs(s.x), Math.Abs(s.y));
                var center = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
                var half = new Vector2(Size.x * scale.x / 2, Size.y * scale.y / 2);
                return (center - half, center + half);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    /// <summary>Only marks an object whose colliders get contact messages; no bodies are simulated.</summary>
    public class Rigidbody2D : Component { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider?.transform;
        public float distance { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static Collider2D[] Colliders() =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToArray();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            var length = direction.magnitude;
            foreach (var collider in Colliders())
            {
                var (min, max) = collider.Box;
                float near = 0, far = length == 0 ? 0 : distance;
                var hit = true;
                for (var axis = 0; axis < 2 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                    var d = length == 0 ? 0 : (axis == 0 ? direction.x : direction.y) / length;
                    if (Math.Abs(d) < 1e-9)
                    {
                        hit = o >= lo && o <= hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit) hits.Add(new RaycastHit2D { collider = collider, distance = near });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool HasBody(Transform t) => t != null && (t.GetComponent<Rigidbody2D>() != null || HasBody(t.parent));

        static bool Overlap(Collider2D a, Collider2D b)
        {
            var (amin, amax) = a.Box;
            var (bmin, bmax) = b.Box;
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y;
        }

        static void Notify(Collider2D a, Collider2D b, string phase)
        {
            var trigger = a.isTrigger || b.isTrigger;
            if (trigger)
            {
                Engine.SendToObject(a.gameObject, "OnTrigger" + phase + "2D", b);
                Engine.SendToObject(b.gameObject, "OnTrigger" + phase + "2D", a);
            }
            else
            {
                Engine.SendToObject(a.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = b });
                Engine.SendToObject(b.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = a });
            }
        }

        internal static void Step()
        {
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Length; i++)
            {
                for (var j = i + 1; j < colliders.Length; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (a.gameObject == b.gameObject || !(HasBody(a.transform) || HasBody(b.transform)) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    Notify(a, b, contacts.Contains((a, b)) ? "Stay" : "Enter");
                }
            }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed))
            {
                Notify(a, b, "Exit");
            }
            contacts = now;
        }
    }

    public struct LayerMask
    {
        internal static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

        public static Camera main =>
            Engine.objects.Where(o => o.CompareTag("MainCamera") && o.activeInHierarchy)
                .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float height = Screen.height * rect.height, width = Screen.width * rect.width;
            var centre = new Vector2(Screen.width * rect.x + width / 2, Screen.height * rect.y + height / 2);
            var unit = orthographicSize / (height / 2);
            var p = transform.position;
            return new Vector3(p.x + (position.x - centre.x) * unit, p.y + (position.y - centre.y) * unit, p.z + position.z);
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            var v = angularVelocity + (mode == ForceMode.Force || mode == ForceMode.Acceleration ? torque * Time.fixedDeltaTime : torque);
            angularVelocity = v.magnitude > maxAngularVelocity ? v * (maxAngularVelocity / v.magnitude) : v;
        }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string name, tag;
        public bool IsName(string name) => this.name == name;
        public bool IsTag(string tag) => this.tag == tag;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimatorStateInfo state;
        bool inTransition;

        public float speed { get; set; } = 1;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;
        public bool IsInTransition(int layerIndex) => inTransition;

        /// <summary>Stand-in only: there is no controller asset, so the caller says which state plays.</summary>
        public void SetState(string name, string tag = "", bool inTransition = false)
        {
            state = new AnimatorStateInfo { name = name, tag = tag };
            this.inTransition = inTransition;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        bool playing, looping;
        double start, end, oneShotEnd = -1;

        public AudioClip clip { get; set; }

        /// <summary>Turning the loop off lets the pass that is playing finish.</summary>
        public bool loop
        {
            get => looping;
            set
            {
                if (looping && !value && Engine.realTime > end && clip?.length > 0)
                {
                    end += Math.Ceiling((Engine.realTime - end) / clip.length) * clip.length;
                }
                looping = value;
            }
        }

        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying => (playing && (loop || Engine.realTime < end)) || Engine.realTime < oneShotEnd;
        public float time => isPlaying ? (float)Math.Max(0, Engine.realTime - start) : 0;

        public void Play() => PlayDelayed(0);
        public void Play(ulong delay) => PlayDelayed(delay / 44100f);

        public void PlayDelayed(float delay)
        {
            playing = true;
            start = Engine.realTime + delay;
            end = start + (clip?.length ?? 0);
        }

        public void PlayOneShot(AudioClip clip) => oneShotEnd = Engine.realTime + (clip?.length ?? 0);

        public void Stop()
        {
            playing = false;
            oneShotEnd = -1;
        }
    }

    public class Renderer : Component
    {
        Material shared;
        public Material material { get => shared ?? (shared = new Material(Shader.Find("Standard"))); set => shared = value; }
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader) { }

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var v) ? v : 0;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public int width { get; }
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = "Sprite" };
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; }
    }

    public class ParticleSystem : Component { }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        /// <summary>Stand-in only: a group is a mixer asset's part in Unity.</summary>
        public AudioMixerGroup(AudioMixer audioMixer) { this.audioMixer = audioMixer; }

        public AudioMixer audioMixer { get; }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;

        /// <summary>Stand-in only: the video reaches its end.</summary>
        public void End() => loopPointReached?.Invoke(this);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>Lists the shown UI objects under this canvas whose screen rect holds the pointer, front-most first.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = new List<RaycastResult>();
            void Visit(Transform t)
            {
                if (!t.gameObject.activeInHierarchy) return;
                var scale = t.lossyScale;
                if (t is RectTransform r && scale.x != 0 && scale.y != 0 && r.screenRect.Contains(eventData.position))
                {
                    hits.Add(new RaycastResult { gameObject = t.gameObject });
                }
                foreach (var child in t.children) Visit(child);
            }
            Visit(transform);
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour { }
}

namespace UnityEngine.Timeline
{
    public class TimelineAsset : ScriptableObject { }
}
