// Stand-in for the Unity engine's transforms, cameras, lights, renderers, materials and audio
// (UnityEngine). Nothing is drawn or heard: each part keeps the state the game sets and reads.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Translation only: position is the parents' positions plus localPosition.</summary>
    public class Transform : Component
    {
        Transform up;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        /// <summary>
        /// rotation is simply localRotation, with parents ignored, whereas Unity's rotation is the
        /// world rotation, combined with every parent's.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }

        /// <summary>localRotation as degrees from 0 to 360, in Quaternion.Euler's order (z, x, y).</summary>
        public Vector3 localEulerAngles
        {
            get
            {
                Quaternion q = localRotation;
                double x = System.Math.Asin(System.Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1));
                double y = System.Math.Atan2(2 * (q.w * q.y + q.x * q.z), 1 - 2 * (q.x * q.x + q.y * q.y));
                double z = System.Math.Atan2(2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.x * q.x + q.z * q.z));
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        static float Degrees(double radians) => (float)((radians * 180 / System.Math.PI + 360) % 360);

        public Vector3 position
        {
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }

        /// <summary>Keeps the world position, as in Unity.</summary>
        public Transform parent
        {
            get => up;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            up?.children.Remove(this);
            up = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        internal override void CopiedFrom(Component original)
        {
            up = null;
            children = new List<Transform>();
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are searched, by exact name; Unity's Find also follows
        /// slash-separated paths to deeper descendants.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public Transform FindChild(string n) => Find(n);
    }

    public class RectTransform : Transform { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = 16f / 9f;

        /// <summary>
        /// This camera is always orthographic and looks along +z without rotation; Unity's also
        /// handles perspective and rotated cameras.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Color color { get; set; } = Color.white;

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetFloat(string propertyName, float value) => properties[propertyName] = value;
        public void SetColor(string propertyName, Color value) => properties[propertyName] = value;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool[] own = new bool[0];
        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set => sharedMaterials = new[] { value };
        }

        public Material[] sharedMaterials
        {
            get => shared.ToArray();
            set { shared = value.ToArray(); own = new bool[shared.Length]; }
        }

        /// <summary>The getter gives this renderer its own copy, named "X (Instance)", as Unity does.</summary>
        public Material material
        {
            get => shared.Length > 0 ? Own(0) : null;
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get => Enumerable.Range(0, shared.Length).Select(Own).ToArray();
            set => sharedMaterials = value;
        }

        Material Own(int i)
        {
            if (!own[i] && shared[i] != null)
            {
                shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                own[i] = true;
            }
            return shared[i];
        }

        internal override void CopiedFrom(Component original)
        {
            shared = shared.ToArray();
            own = own.ToArray();
        }
    }

    public class MeshRenderer : Renderer { }

    public class LODGroup : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        float until;
        public AudioClip clip;
        public float volume = 1;
        /// <summary>Every clip PlayOneShot was given (not a Unity member).</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying => clip != null && Time.time < until;
        public void Play() => until = Time.time + (clip == null ? 0 : clip.length);
        public void Stop() => until = 0;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    public class Texture : Object { }

    public class MovieTexture : Texture
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// The movie stays playing until Stop is called; a Unity MovieTexture stops on its own at
        /// the end of the movie unless it loops.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
