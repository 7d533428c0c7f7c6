// Stand-in for the Unity engine: cameras, renderers, materials, text, particles, animation and audio,
// as plain holders of what the scripts set and read. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        /// <summary>The first enabled, active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.cameras)
                    if (!c.destroyed && c.enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// Every camera is treated as orthographic and unrotated, and fieldOfView is ignored. Unity
        /// instead projects through the camera's real projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * HalfWidth, c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / HalfWidth + 1f) / 2f * Screen.width, ((p.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, p.z - c.z);
        }

        internal bool Sees(Vector3 min, Vector3 max)
        {
            Vector3 c = transform.position;
            return max.x >= c.x - HalfWidth && min.x <= c.x + HalfWidth && max.y >= c.y - orthographicSize && min.y <= c.y + orthographicSize;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material { get; set; }
        /// <summary>
        /// In this stub, sharedMaterial and material are the same object. In Unity, reading
        /// material gives a per-renderer copy, so a change to it leaves sharedMaterial alone.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }

        /// <summary>True while enabled, on an active object, and its bounds meet the main camera's view.</summary>
        public bool isVisible
        {
            get
            {
                // Only the main camera and these bounds decide visibility here. Unity reports
                // whether the renderer was drawn by any camera, the Scene view included.
                Camera cam = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
                Vector3 min, max;
                Bounds(out min, out max);
                return cam.Sees(min, max);
            }
        }

        internal virtual Vector2 Size { get { return Vector2.zero; } }

        internal virtual void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale, c = transform.position;
            Vector3 half = new Vector3(Math.Abs(Size.x * s.x), Math.Abs(Size.y * s.y), 0) / 2f;
            min = c - half;
            max = c + half;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        internal override Vector2 Size { get { return sprite == null ? Vector2.zero : sprite.size; } }
    }

    public sealed class MeshRenderer : Renderer
    {
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            MeshFilter f = GetComponent<MeshFilter>();
            if (f == null || f.mesh == null || f.mesh.vertices.Length == 0) { base.Bounds(out min, out max); return; }
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            foreach (Vector3 v in f.mesh.vertices)
            {
                Vector3 w = transform.TransformPoint(v);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time;
        public float startWidth;
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
        /// <summary>
        /// In this stub, mesh and sharedMesh are the same object. In Unity, reading mesh makes a
        /// per-filter copy.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public void RecalculateNormals() { }
    }

    public sealed class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(string name) { this.name = name; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0f; }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { Color v; return colors.TryGetValue(property, out v) ? v : Color.white; }
    }

    /// <summary>A blank placeholder sprite: a name and a size in world units.</summary>
    public sealed class Sprite : Object
    {
        internal readonly Vector2 size;
        public Sprite(string name, float width, float height) { this.name = name; size = new Vector2(width, height); }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public float startSize = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class Animator : Behaviour
    {
        public float speed = 1f;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Straight lines between keys, held flat outside them.</summary>
    public sealed class AnimationCurve
    {
        readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>
        /// Values between keys are joined by straight lines here. Unity interpolates with each
        /// key's tangents, so the same keys give a curved result.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>A blank placeholder clip: a name and a length in seconds.</summary>
    public sealed class AudioClip : Object
    {
        public readonly float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f, volume = 1f;
        public bool playOnAwake, loop;
        bool playing;
        float startedAt;

        /// <summary>Playing until Stop, or until the clip's length has passed in real time.</summary>
        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Engine.realTime - startedAt < clip.length / Math.Max(pitch, 0.01f)); }
        }

        public void Play() { playing = true; startedAt = Engine.realTime; }
        public void Stop() { playing = false; }
    }
}
