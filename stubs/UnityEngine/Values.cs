// Stands in for the Unity engine: its value types, clocks and plain components, as state the host and the tests read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        // Equal within 1e-5, as the engine compares vectors.
        public static bool operator ==(Vector2 a, Vector2 b) => Vector3.Equal(a, b);
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object o) => o is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => Equal(a, b);
        public static bool operator !=(Vector3 a, Vector3 b) => !Equal(a, b);
        internal static bool Equal(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
        }
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new(0, 0, 0, 1);

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            // The shorter way round, and a straight blend where the two are nearly one.
            if (dot < 0) { dot = -dot; b = new(-b.x, -b.y, -b.z, -b.w); }
            float wa = 1 - t, wb = t;
            if (dot < 0.9995f)
            {
                float angle = MathF.Acos(dot), sin = MathF.Sin(angle);
                wa = MathF.Sin(wa * angle) / sin;
                wb = MathF.Sin(wb * angle) / sin;
            }
            var q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int v) => new() { value = v };
        public static implicit operator int(LayerMask m) => m.value;
    }

    public static class Mathf
    {
        public static float Sin(float f) => MathF.Sin(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Log10(float f) => MathF.Log10(f);
        public static float Clamp01(float f) => Math.Clamp(f, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Time
    {
        /// <summary>
        /// Plain writable fields that the host and tests set; in Unity, time and deltaTime are
        /// read-only and advanced by the engine.
        /// </summary>
        public static float time, deltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Input
    {
        /// <summary>
        /// A writable field set by the host, unlike Unity's read-only property, which reports the
        /// real pointer.
        /// </summary>
        public static Vector3 mousePosition;
    }

    public static class Application
    {
        public static string persistentDataPath = ".";
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting and never ends the process, unlike Unity's player, which also shuts
        /// down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public class AsyncOperation
    {
        public event Action<AsyncOperation> completed;
        internal void Complete() => Engine.Safely(() => completed?.Invoke(this));
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public bool enabled = true, flipX;
        public Sprite sprite;
        public Vector2 size = new(1, 1);
        /// <summary>
        /// Centred on the transform with the size field; Unity takes a renderer's bounds from the
        /// sprite's mesh instead.
        /// </summary>
        public Bounds bounds => new(transform.position, size);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new();
        public string playing;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
        /// <summary>
        /// The layer and normalizedTime are ignored and the state name is only recorded, whereas
        /// Unity starts that state at the given time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => playing = stateName;
    }

    // No sound is made: a source plays from Play until Stop.
    public class AudioSource : Behaviour
    {
        public bool ignoreListenerPause;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }
}
