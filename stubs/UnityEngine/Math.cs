// Stand-in for the Unity engine (not the engine): vectors, rotations, colours, maths and random.
using System;

namespace UnityEngine
{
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

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    }

    // Keeps a rotation as its Euler angles in degrees: nothing here renders it.
    public struct Quaternion
    {
        private Vector3 angles;

        /// <summary>
        /// The angles come back as they were stored. Unity gives them normalised to 0..360.
        /// </summary>
        public Vector3 eulerAngles => angles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { angles = euler };

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
            => Euler(new Vector3(LerpAngle(a.angles.x, b.angles.x, t), LerpAngle(a.angles.y, b.angles.y, t), LerpAngle(a.angles.z, b.angles.z, t)));

        private static float LerpAngle(float from, float to, float t)
        {
            float delta = ((to - from) % 360f + 540f) % 360f - 180f;
            return from + delta * Mathf.Clamp(t, 0f, 1f);
        }
    }

    public struct Color
    {
        public float r;

        public float g;

        public float b;

        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1f, 0f, 0f, 1f);

        public static Color green => new Color(0f, 1f, 0f, 1f);

        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);

        public static float Abs(float f) => Math.Abs(f);

        public static float Min(float a, float b) => Math.Min(a, b);

        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        // The upper bound is excluded; a range with nothing in it gives min.
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }
}
