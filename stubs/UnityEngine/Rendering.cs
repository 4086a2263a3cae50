// Stand-in for Unity's rendering and audio components. Nothing is drawn or played: materials,
// textures, particles, lights and sounds keep the state the game sets and reads back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The size is ignored and not kept, whereas a Unity texture is allocated at that width and
        /// height.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material() { }

        public Material(Material source)
        {
            if ((object)source == null) return;
            name = source.name;
            foreach (KeyValuePair<string, object> p in source.properties) properties[p.Key] = p.Value;
        }

        T Get<T>(string property, T fallback)
        {
            object value;
            return properties.TryGetValue(property, out value) ? (T)value : fallback;
        }

        // What the game has set on it (the host's look shows it).
        public IEnumerable<KeyValuePair<string, object>> Properties { get { return properties; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string property, Color value) { properties[property] = value; }
        public Color GetColor(string property) { return Get(property, Color.white); }
        public void SetTexture(string property, Texture value) { properties[property] = value; }
        public Texture GetTexture(string property) { return Get<Texture>(property, null); }
        public void SetFloat(string property, float value) { properties[property] = value; }
        public void SetTextureScale(string property, Vector2 value) { properties[property + "_ST_Scale"] = value; }
        public void SetTextureOffset(string property, Vector2 value) { properties[property + "_ST_Offset"] = value; }

        internal override Object Copy() { return new Material(this); }
    }

    public class Renderer : Component
    {
        [SerializeField] bool isEnabled = true;
        [SerializeField] Material[] shared = { new Material() };
        Material[] instances;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

        // Like Unity, reading materials gives this renderer its own copies.
        public Material[] materials
        {
            get
            {
                if (instances == null)
                {
                    instances = new Material[shared.Length];
                    for (int i = 0; i < shared.Length; i++) instances[i] = new Material(shared[i]);
                }
                return instances;
            }
            set { instances = value; }
        }

        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set
            {
                Material[] m = materials;
                if (m.Length == 0) materials = new[] { value };
                else m[0] = value;
            }
        }

        public Material[] sharedMaterials { get { return shared; } set { shared = value; instances = null; } }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float startLifetime = 1f;
        bool playing;

        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }

        /// <summary>
        /// Play only raises a flag and nothing is emitted; unlike Unity, where a non-looping system
        /// stops on its own once its duration runs out, isPlaying stays true here until Stop is
        /// called.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogStartDistance;
        public static float fogEndDistance;
        public static float ambientIntensity = 1f;
        public static Material skybox;
    }

    public static class GL
    {
        // Nothing is drawn, so there are no faces to turn.
        public static void SetRevertBackfacing(bool revert) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        bool playing;

        public bool isPlaying { get { return playing; } }

        /// <summary>
        /// Nothing is heard, and isPlaying stays true until Stop, whereas in Unity it turns false
        /// once the clip has finished.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}
