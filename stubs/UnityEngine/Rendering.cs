// Stand-in for the Unity engine (UnityEngine): rendering, animation and audio, not rebuilt. These components keep what
// is set on them; every camera sees everything, so a renderer is visible while it is enabled and active (the player
// loop sends OnBecameVisible/OnBecameInvisible); a camera's Render draws nothing; an AudioSource prints what it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        [NonSerialized] internal bool visible;
        public Material[] materials = { new Material((Shader)null) };
        /// <summary>
        /// Unity's material getter gives this renderer its own copy of the first material, but here
        /// it reads and replaces the shared first entry of materials.
        /// </summary>
        public Material material { get => materials[0]; set => materials[0] = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> blendShapes = new Dictionary<int, float>();
        public void SetBlendShapeWeight(int index, float value) => blendShapes[index] = value;
        public float GetBlendShapeWeight(int index) => blendShapes.TryGetValue(index, out float v) ? v : 0f;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Color color = Color.white;
        public Material(Shader shader) { name = "Material"; }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var t in source.textures) textures[t.Key] = t.Value;
        }
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = "Texture2D"; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// This copies nothing, whereas Unity reads pixels from the active render target into the
        /// texture; Apply is also empty here.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; name = "RenderTexture"; }
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public float orthographicSize = 50f;
        public float[] layerCullDistances = new float[32];
        public int renderCount;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// With no target texture, this stub always reports 1920 by 1080, where Unity uses the
        /// screen size.
        /// </summary>
        public int pixelWidth => targetTexture != null ? targetTexture.width : 1920;
        public int pixelHeight => targetTexture != null ? targetTexture.height : 1080;

        public void Render() => renderCount++;

        /// <summary>Projects top-down from the camera: world x to screen x, world z to screen y.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // This ignores camera rotation and projection settings, unlike Unity's
            // WorldToScreenPoint.
            Vector3 c = transform.position;
            float aspect = (float)pixelWidth / pixelHeight;
            return new Vector3((position.x - c.x) / (2 * orthographicSize * aspect) * pixelWidth + pixelWidth / 2f,
                (position.z - c.z) / (2 * orthographicSize) * pixelHeight + pixelHeight / 2f, c.y - position.y);
        }
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
        public float length = 0.5f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        [NonSerialized] float playingUntil = -1f;

        public bool isPlaying => Time.unscaledTime < playingUntil;
        public void Play() => PlayOneShot(clip, volume);
        public void Stop() => playingUntil = -1f;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            playingUntil = Time.unscaledTime + clip.length;
            Debug.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Sound: {0} (volume {1:F2}, pitch {2:F2})", clip.name, volumeScale, pitch));
        }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        public AnimatorUpdateMode updateMode;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = 17;
                foreach (char ch in name) h = h * 31 + ch;
                return h;
            }
        }

        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public bool GetBool(int id) => parameters.TryGetValue(id, out object v) && v is bool b && b;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public float GetFloat(int id) => parameters.TryGetValue(id, out object v) && v is float f ? f : 0f;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public void SetInteger(int id, int value) => parameters[id] = value;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        /// <summary>
        /// Nothing here ever clears a trigger, so it stays true, whereas Unity clears it when a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(int id) => parameters[id] = true;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
    }
}
