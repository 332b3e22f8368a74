// Stand-in for UnityEngine rendering, particles, audio and GUI: renderers, materials, shaders, textures, LOD; they hold values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;

        // Each renderer owns its material instance, as renderer.material does in Unity.
        public Material material
        {
            // The first read makes a fresh empty material with no shader, whereas Unity copies the
            // renderer's shared material.
            get { return mat ?? (mat = new Material { name = name + " (Instance)" }); }
            set { mat = value; }
        }

        internal override void Cloned() { if (mat != null) mat = mat.Copy(); }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    // Property values by name; a colour never set reads white, a texture scale (1, 1), anything else zero/null.
    public class Material : Object
    {
        Dictionary<string, object> values = new Dictionary<string, object>();

        internal Material Copy()
        {
            Material m = new Material { name = name, shader = shader };
            m.values = new Dictionary<string, object>(values);
            return m;
        }

        T Get<T>(string key, T fallback) => values.TryGetValue(key, out object v) ? (T)v : fallback;

        public Shader shader { get; set; }
        public Color color { set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("t_MainTex", null); } set { SetTexture("_MainTex", value); } }

        public Color GetColor(string n) => Get("c" + n, Color.white);
        public void SetColor(string n, Color c) { values["c" + n] = c; }
        public float GetFloat(string n) => Get("f" + n, 0f);
        public void SetFloat(string n, float v) { values["f" + n] = v; }
        public void SetTexture(string n, Texture t) { values["t" + n] = t; }
        public void SetTextureOffset(string n, Vector2 v) { values["o" + n] = v; }
        public Vector2 GetTextureScale(string n) => Get("s" + n, new Vector2(1, 1));
        public void SetTextureScale(string n, Vector2 v) { values["s" + n] = v; }
    }

    public class Shader : Object
    {
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        static Shader() { EngineDriver.OnReset += () => globalMaximumLOD = int.MaxValue; }

        /// <summary>
        /// Any name gives a new shader, whereas Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        // Nothing is drawn, so no shader reads a global value.
        public static void SetGlobalFloat(string propertyName, float value) { }
    }

    public class Texture : Object { }
    public class RenderTexture : Texture { }
    public class Cubemap : Texture { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        // The image bytes are accepted and not decoded.
        public bool LoadImage(byte[] data) => true;
    }

    public static class QualitySettings
    {
        public static int maximumLODLevel { get; set; }
        static QualitySettings() { EngineDriver.OnReset += () => maximumLODLevel = 0; }
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight; this.renderers = renderers;
        }
    }

    // Nothing is drawn, so no level of detail is ever chosen: the levels are not kept.
    public class LODGroup : Component
    {
        public void SetLODS(LOD[] scriptingLODs) { }
        public void RecalculateBounds() { }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public bool loop { get; set; } = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Emit(int count) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying turns true even with no clip and stays true until Stop, whereas Unity reports
        /// false without a clip and once a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum CursorMode { Auto = 0 }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        /// <summary>
        /// Never reports a click, unlike Unity, which returns true when the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
        public static string TextField(Rect position, string text) => text;
    }
}
