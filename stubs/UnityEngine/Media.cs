// Stand-in for the engine's camera, sound, animation, rendering data, pictures and UI widgets
// (not the engine): nothing is drawn or heard; each keeps the state that the scripts read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // A pinhole camera on its transform.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        float Tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Unlike Unity, whose ray starts on the camera's near clip plane, this ray starts at the
        /// camera's own position.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 d = new Vector3((p.x / Screen.width * 2 - 1) * Aspect * Tan, (p.y / Screen.height * 2 - 1) * Tan, 1);
            return new Ray(transform.position, transform.rotation * d);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((l.x / l.z / (Aspect * Tan) + 1) / 2 * Screen.width, (l.y / l.z / Tan + 1) / 2 * Screen.height, l.z);
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    // Plays for the clip's length (loop keeps it on).
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        float play_end = -1, shot_end = -1;
        public AudioClip last_played;

        public bool isPlaying { get { return play_end >= 0 && (loop || Time.time < play_end) || Time.time < shot_end; } }
        public void Play()
        {
            if (clip == null) return;
            play_end = Time.time + clip.length;
            last_played = clip;
        }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1); }
        /// <summary>
        /// volumeScale is ignored here, while Unity scales the shot's loudness by it; only the end
        /// time and last_played change.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c == null) return;
            shot_end = Math.Max(shot_end, Time.time + c.length);
            last_played = c;
        }
        internal override void Copied() { play_end = shot_end = -1; }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public bool playing = true;
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void Stop() { playing = false; }
        internal override void Copied() { bools = new Dictionary<string, bool>(bools); }
    }

    public class AnimationState
    {
        public string name;
        public float time, length;
        internal bool playing;
    }

    // Placeholder clips: each runs from 0 to its length, then stops.
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public void AddClip(string name, float length) { states[name] = new AnimationState { name = name, length = length }; }
        public AnimationState this[string name] { get { return states[name]; } }
        public bool isPlaying { get { return states.Values.Any(s => s.playing); } }
        public bool IsPlaying(string name) { AnimationState s; return states.TryGetValue(name, out s) && s.playing; }
        public bool Play(string name)
        {
            Stop();
            AnimationState s;
            if (!states.TryGetValue(name, out s)) return false;
            s.playing = true;
            return true;
        }
        public void CrossFade(string name) { if (!IsPlaying(name)) Play(name); }
        public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0; } }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in states.Values)
                if (s.playing && (s.time += dt) >= s.length) s.playing = false;
        }
        internal override void Copied()
        {
            states = states.Values.ToDictionary(s => s.name, s => new AnimationState { name = s.name, length = s.length });
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
        }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        internal override void Copied() { material = new Material(material); }
    }
    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.zero };
        public int positionCount { get { return points.Count; } }
        public void SetVertexCount(int count)
        {
            while (points.Count < count) points.Add(Vector3.zero);
            if (points.Count > count) points.RemoveRange(count, points.Count - count);
        }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        internal override void Copied() { base.Copied(); points = new List<Vector3>(points); }
    }

    public class Mesh : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    public static class RenderSettings
    {
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f);
        public static float fogDensity = 0.01f;
        public static Material skybox = new Material();
    }

    public enum TextureFormat { RGB24, ARGB32, RGBA32 }

    public class Texture : Object
    {
        public int width, height;
    }

    // Pixels are RGB bytes; JPEG coding is handed on to StbImageWriteSharp and StbImageSharp.
    public class Texture2D : Texture
    {
        byte[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGB24, false) { }
        /// <summary>
        /// format and mipmap are ignored, so every texture holds three bytes per pixel, unlike
        /// Unity, which lays the pixels out by the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        // Nothing is rendered, so the frame read back is blank.
        public void ReadPixels(Rect source, int destX, int destY) { Array.Clear(pixels, 0, pixels.Length); }
        public void Apply() { }

        public byte[] EncodeToJPG(int quality)
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
                return stream.ToArray();
            }
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlue);
                width = image.Width;
                height = image.Height;
                pixels = image.Data;
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// rect and pivot are ignored, while Unity cuts the sprite out of the texture by rect and
        /// places its pivot; here the sprite only takes the texture and its name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class ScrollRect : Behaviour
    {
        public bool vertical = true;
        public float verticalNormalizedPosition;
    }

    public class InputField : Behaviour
    {
        public string text = "";
        public bool isFocused;
        public void Select() { isFocused = true; }
        public void ActivateInputField() { isFocused = true; }
    }
}
