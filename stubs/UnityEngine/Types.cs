// Stand-in for the Unity engine, not the engine: value types, assets, attributes and the small
// services the scripts call (Random, Mathf, Debug, Application, Input, physics 2D).
using System;
using System.Collections;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0, 1) * 255);
        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    /// <summary>A blank placeholder of a given size: the art is not here.</summary>
    public class Sprite : Object
    {
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            rect = new Rect(0, 0, width, height);
        }

        public Rect rect { get; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public sealed class WaitForSeconds
    {
        /// <summary>
        /// The duration is dropped in this stub, unlike Unity, where yielding this suspends the
        /// coroutine for that many seconds.
        /// </summary>
        public WaitForSeconds(float seconds)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float value => (float)random.NextDouble();

        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive < maxExclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;

        public static void InitState(int seed) => random = new System.Random(seed);
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    /// <summary>The log goes to standard error, never to the screen.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public static class Application
    {
        /// <summary>
        /// Only logs the URL in this stub, unlike Unity, which opens it with the system's default
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);

        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Input
    {
        /// <summary>
        /// An unknown axis reads 0 in this stub, unlike Unity, which throws for an axis that is not
        /// set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => Engine.axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    /// <summary>Moves its object by its velocity on the player loop's fixed step.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>A unit square: a trigger is entered when another collider moves within a unit of it.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        [NonSerialized] internal readonly System.Collections.Generic.HashSet<Collider2D> touching = new System.Collections.Generic.HashSet<Collider2D>();
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }
}
