// Stand-in for the engine's (Unity's) built-in components that the scripts use: renderers and materials, text
// meshes, 2D colliders (with real hit tests), the Animator (state, parameters and normalized time, no clips) and the
// AudioSource (state only; PlayOneShot is recorded). Nothing is drawn and no sound is made.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Color color = Color.white;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public struct Bounds
    {
        public Vector3 size;
        public Bounds(Vector3 size) { this.size = size; }
    }

    public enum FontStyle { }

    public struct CharacterInfo
    {
        public int advance;
    }

    // A monospaced font: every character advances half the font size.
    public class Font : Object
    {
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            info = new CharacterInfo { advance = size / 2 };
            return true;
        }
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        // Each renderer has a material of its own, whose colour is kept apart from SpriteRenderer.color.
        public Material material { get => _material ??= new Material(); }
        // What the mesh covers: a unit square under the transform.
        public Bounds bounds { get => new Bounds(transform.lossyScale); }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public float characterSize = 1f;
        public Color color = Color.white;
        public Font font = new Font();
        public FontStyle fontStyle;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        float _volume = 1f;
        public bool mute;
        public bool isPlaying { get; private set; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        // The last clip played with PlayOneShot, kept for the host to read.
        public AudioClip lastOneShot { get; private set; }
        public int oneShotCount { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { lastOneShot = c; oneShotCount++; }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        // The point is taken into the collider's own space, so position, rotation and scale all count.
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Contains(new Vector2(p.x - offset.x, p.y - offset.y));
        }
        internal abstract bool Contains(Vector2 local);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override bool Contains(Vector2 p) => Math.Abs(p.x) <= size.x / 2f && Math.Abs(p.y) <= size.y / 2f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Contains(Vector2 p) => p.x * p.x + p.y * p.y <= radius * radius;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override bool Contains(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
                if ((points[i].y > p.y) != (points[j].y > p.y) &&
                    p.x < (points[j].x - points[i].x) * (p.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
                    inside = !inside;
            return inside;
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    // No clips: the animator keeps the state that Play set, its normalized time (a clip lasts one second, scaled by
    // speed) and the parameters set. What a clip would animate is set by the host.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        public int stateHash { get; private set; }
        public float normalizedTime { get; private set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateNameHash != 0 && stateNameHash != stateHash) { stateHash = stateNameHash; this.normalizedTime = 0f; }
            if (!float.IsNegativeInfinity(normalizedTime)) this.normalizedTime = normalizedTime;
        }
        public bool IsPlaying(string stateName) => stateHash == StringToHash(stateName);
        internal void Advance(float dt) { if (enabled && stateHash != 0) normalizedTime += dt * speed; }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
    }
}
