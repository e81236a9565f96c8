// Stand-in for the Unity engine: the value types, assets, attributes and small services that the
// game's scripts use.
using System;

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

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0;
        }

        public static Vector3 one => new Vector3(1, 1) { z = 1 };
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color white => new Color(1, 1, 1);

        public static Color black => new Color(0, 0, 0);
    }

    /// <summary>
    /// Art: only its name is shown.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Only prints the state name; no state machine runs, unlike Unity's Animator.
        /// </summary>
        public void Play(string stateName)
        {
            Player.Show(gameObject, "plays " + stateName);
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Player.Show(gameObject, "plays");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// Seeds System.Random, so a seed repeats runs here but not Unity's own sequence.
        /// </summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// An int from minInclusive up to, not including, maxExclusive.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return generator.Next(minInclusive, maxExclusive);
        }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsNotNull(object value)
        {
            // Throws InvalidOperationException, where Unity throws AssertionException.
            if (value == null)
                throw new InvalidOperationException("Assertion failed: value is null");
        }
    }
}
