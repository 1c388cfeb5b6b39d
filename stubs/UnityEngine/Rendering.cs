// Stand-in for Unity's rendering, audio and particle parts: Renderer, MeshRenderer, SkinnedMeshRenderer,
// Material, Shader, Camera, RenderSettings, AudioSource, ParticleSystem and StaticBatchingUtility. They
// keep the values set on them; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] Material ownMaterial;

        /// <summary>As in Unity, the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, ownMaterial))
                    sharedMaterial = ownMaterial = new Material(sharedMaterial);
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        internal Material() { }
        internal Material(Material source)
        {
            name = source.name + " (Instance)";
            textures = new Dictionary<string, Texture>(source.textures);
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        public Texture mainTexture
        {
            get { Texture t; textures.TryGetValue("_MainTex", out t); return t; }
            set { SetTexture("_MainTex", value); }
        }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; vectors.TryGetValue(name, out v); return v; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
    }

    public class Shader : Object { }

    /// <summary>Projects as an orthographic camera of Unity's default size 5 (half the screen height in units).</summary>
    public class Camera : Behaviour
    {
        const float halfHeight = 5f;

        /// <summary>The first active Camera tagged MainCamera, else the first active Camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in Scene.AllObjects())
                {
                    Camera c = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (c == null || !c.enabled) continue;
                    if (go.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        static float PixelsPerUnit { get { return Screen.height / (2 * halfHeight); } }

        /// <summary>x, y in pixels from the bottom left; z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + v.x * PixelsPerUnit, Screen.height / 2f + v.y * PixelsPerUnit, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 v = new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
            return transform.position + transform.rotation * v;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color fogColor = DefaultFog;

        static Color DefaultFog { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }

        /// <summary>The settings belong to the scene: a load starts from Unity's defaults.</summary>
        internal static void Reset()
        {
            skybox = null;
            fogColor = DefaultFog;
        }
    }

    /// <summary>Plays nothing: isPlaying is true from Play until Stop, Pause or disabling.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }

        void OnDisable() { playing = false; }
    }

    /// <summary>Emits nothing; keeps the values the code sets.</summary>
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float startSpeed = 5f;
        public float emissionRate = 10f;
        [NonSerialized] internal bool playing;

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>Static batching only changes how meshes are drawn; nothing to do.</summary>
        public static void Combine(GameObject staticBatchRoot) { }
    }
}
