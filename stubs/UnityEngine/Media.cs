// Stand-in for the Unity engine (not Unity's code): audio that plays for its clip's length,
// animators holding parameters and state time, renderers, materials, lights and textures. There is
// no renderer: ReadPixels fills a texture with a plain colour; PNG goes through StbImageWriteSharp
// and StbImageSharp.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // A zero frequency gives an infinite or NaN length here; Unity throws for a
            // non-positive sample count, channel count or frequency.
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioBehaviour : Behaviour { }

    public class AudioListener : AudioBehaviour
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public class AudioSource : AudioBehaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        /// <summary>
        /// Plays the clip each time the source becomes enabled and active, as Unity does. Unity's
        /// Inspector ticks it by default; here sources are built in code, so it starts off and the
        /// scene builder ticks it where the scene has it.
        /// </summary>
        public bool playOnAwake;
        public float time;
        private bool playing, paused;

        public bool isPlaying { get { return playing && !paused && isActiveAndEnabled; } }

        public void Play()
        {
            // Play on a disabled or inactive source is silently ignored here; Unity also logs a
            // warning.
            if (clip == null || !isActiveAndEnabled) return;
            playing = true;
            paused = false;
            time = 0;
        }
        public void Stop() { playing = false; paused = false; time = 0; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        internal override void OnEngineEnable() { if (playOnAwake) Play(); }
        internal override void OnEngineDisable() { Stop(); }
        internal override void EngineUpdate()
        {
            if (!playing || paused || AudioListener.pause) return;
            time += Time.unscaledDeltaTime * Math.Abs(pitch);
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length;
            else Stop();
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return stateName == name; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private bool playback;
        private string currentState;
        private float stateTime;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            stateTime = float.IsInfinity(normalizedTime) ? 0 : normalizedTime;
        }
        /// <summary>
        /// The time in seconds is stored as normalised time here, unlike Unity.
        /// </summary>
        public void PlayInFixedTime(string stateName, int layer, float fixedTime) { Play(stateName, layer, fixedTime); }
        public void StartPlayback() { playback = true; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = currentState, normalizedTime = stateTime }; }

        /// <summary>
        /// Any name is stored here, unlike Unity, which only accepts parameters declared in its
        /// controller and warns on others.
        /// </summary>
        public void SetBool(string name, bool value) { parameters[name] = value ? 1 : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = 1; }
        public void ResetTrigger(string name) { parameters[name] = 0; }
        public bool GetBool(string name) { float v; return parameters.TryGetValue(name, out v) && v != 0; }
        public float GetFloat(string name) { float v; return parameters.TryGetValue(name, out v) ? v : 0; }

        internal override void EngineUpdate()
        {
            // Normalised time grows by seconds times speed here; Unity divides elapsed time by the
            // state's length.
            if (!playback) stateTime += Time.deltaTime * speed;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material _material;
        public Material material
        {
            get { return _material ?? (_material = new Material()); }
            set { _material = value; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Material : Object
    {
        /// <summary>
        /// This is kept apart from the property table, so SetColor("_Color") leaves it unchanged;
        /// in Unity, color maps to the main colour property.
        /// </summary>
        public Color color = Color.white;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) ? (Color)v : Color.clear; }
        public float GetFloat(string name) { object v; return properties.TryGetValue(name, out v) ? (float)v : 0; }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class ReflectionProbe : Behaviour { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture == null ? "Sprite" : texture.name };
        }
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] rgba;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            rgba = new byte[width * height * 4];
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>No renderer here: the read pixels are one plain grey.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int i = 0; i < rgba.Length; i++) rgba[i] = (i & 3) == 3 ? (byte)255 : (byte)128;
        }
        public void Apply() { }
        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates throw or read another row here; Unity applies the texture's
            // wrap mode.
            int i = (y * width + x) * 4;
            return new Color32(rgba[i], rgba[i + 1], rgba[i + 2], rgba[i + 3]);
        }

        internal void Load(int w, int h, byte[] data)
        {
            width = w;
            height = h;
            rgba = data;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture { width = width, height = height };
        }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            if (tex == null) return null;
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(tex.rgba, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            StbImageSharp.ImageResult img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            tex.Load(img.Width, img.Height, img.Data);
            // This always returns true; Unity returns false when the data can't be decoded.
            return true;
        }
    }
}
