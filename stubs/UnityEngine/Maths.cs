// A stand-in for Unity, not Unity: vectors, rotations, colours, time and the maths helpers that the
// game's scripts call. System.Numerics does the quaternion maths.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new(0f, 0f);

        public float magnitude => System.MathF.Sqrt((x * x) + (y * y));

        public void Normalize()
        {
            float length = magnitude;
            this = length > 1e-5f ? new Vector2(x / length, y / length) : zero;
        }

        public static Vector2 operator *(Vector2 v, float d) => new(v.x * d, v.y * d);

        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y)
            : this(x, y, 0f)
        {
        }

        public static Vector3 zero => new(0f, 0f, 0f);

        public static Vector3 one => new(1f, 1f, 1f);

        public static Vector3 up => new(0f, 1f, 0f);

        public static Vector3 right => new(1f, 0f, 0f);

        public static Vector3 forward => new(0f, 0f, 1f);

        public float magnitude => System.MathF.Sqrt((x * x) + (y * y) + (z * z));

        public Vector3 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + ((b - a) * Mathf.Clamp(t, 0f, 1f));

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        private N.Quaternion _q;

        private Quaternion(N.Quaternion q)
        {
            _q = q;
        }

        public static Quaternion identity => new(N.Quaternion.Identity);

        /// <summary>
        /// Turns about Z, then X, then Y, in degrees, as Unity does.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            const float rad = System.MathF.PI / 180f;
            return new Quaternion(
                N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitY, y * rad)
                * N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitX, x * rad)
                * N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitZ, z * rad));
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion Inverse(Quaternion q) => new(N.Quaternion.Inverse(q._q));

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) =>
            new(N.Quaternion.Lerp(a._q, b._q, Mathf.Clamp(t, 0f, 1f)));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a._q * b._q);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q._q);
            return new Vector3(r.X, r.Y, r.Z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new(1f, 1f, 1f);

        public static Color green => new(0f, 1f, 0f);

        /// <summary>
        /// Prints four values to two places in parentheses, unlike Unity, which prefixes "RGBA" and
        /// prints three places.
        /// </summary>
        public override string ToString() => $"({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public static class Mathf
    {
        public static float Abs(float f) => System.MathF.Abs(f);

        public static float Max(float a, float b) => System.MathF.Max(a, b);

        /// <summary>
        /// Throws when min exceeds max, unlike Unity's Mathf.Clamp, which never throws.
        /// </summary>
        public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);

        public static float Lerp(float a, float b, float t) => a + ((b - a) * Clamp(t, 0f, 1f));

        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp(t, 0f, 1f);
            t = (-2f * t * t * t) + (3f * t * t);
            return (to * t) + (from * (1f - t));
        }
    }

    /// <summary>
    /// Seeded anew by SceneManager.Clear, so runs repeat exactly.
    /// </summary>
    public static class Random
    {
        private static System.Random _random = new(1);

        /// <summary>
        /// Never returns max, because NextDouble stays below 1, unlike Unity's float Range, which
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) => min + ((float)_random.NextDouble() * (max - min));

        internal static void Reset() => _random = new System.Random(1);
    }

    /// <summary>
    /// Only the ease-in-out curve the scripts make: flat at both keys, clamped outside them.
    /// </summary>
    public class AnimationCurve
    {
        private float _timeStart;
        private float _valueStart;
        private float _timeEnd;
        private float _valueEnd;

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new() { _timeStart = timeStart, _valueStart = valueStart, _timeEnd = timeEnd, _valueEnd = valueEnd };

        public float Evaluate(float time) =>
            Mathf.SmoothStep(_valueStart, _valueEnd, (time - _timeStart) / (_timeEnd - _timeStart));
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
