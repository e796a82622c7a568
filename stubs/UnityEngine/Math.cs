// A plain stand-in for the Unity engine's maths, colours and time, written for this mod; not Unity's code.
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

        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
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

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color red => new Color(1f, 0f, 0f);
        public static Color white => new Color(1f, 1f, 1f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = System.Math.Max(0f, System.Math.Min(1f, t));
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    public class Gradient
    {
        /// <summary>
        /// Unity's Gradient also has alpha keys. Here, alpha comes from the colour keys' own
        /// colours.
        /// </summary>
        public GradientColorKey[] colorKeys;

        // Blends linearly between the two keys around time; before the first key or past the last, that key's colour.
        public Color Evaluate(float time)
        {
            GradientColorKey from = colorKeys[0];
            foreach (GradientColorKey key in colorKeys)
            {
                if (key.time >= time)
                {
                    return key.time == from.time ? key.color : Color.Lerp(from.color, key.color, (time - from.time) / (key.time - from.time));
                }

                from = key;
            }

            return from.color;
        }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f)
        {
            return (int)System.Math.Ceiling(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            // max is never returned here, because NextDouble stays below 1; Unity's float Range
            // can return max.
            return min + (float)random.NextDouble() * (max - min);
        }

        // max is excluded
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    // The host's part sets both.
    public static class Time
    {
        /// <summary>
        /// These are plain fields here; in Unity, deltaTime is read-only and set by the engine each
        /// frame.
        /// </summary>
        public static float deltaTime;
        public static float fixedDeltaTime;
    }
}
