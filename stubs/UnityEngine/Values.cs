// Stand-in for the Unity engine: time, random numbers, logging, the camera, the cursor, audio and
// the value types, only as far as the game's scripts call them.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        // Both ends can come out.
        public static float Range(float min, float max) => min + (max - min) * random.Next(16777217) / 16777216f;

        // The max is left out.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Resources
    {
        // Clips and effect prefabs are engine data: each load gives a blank placeholder named after the path.
        public static T Load<T>(string path) where T : Object, new() => Engine.Prefab(new T { name = path });
    }

    public class Camera : Component
    {
        public float orthographicSize;
        public float aspect;

        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public float pitch = 1;
        public float volume = 1;
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Animator : Component
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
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

        public static Vector3 left => new Vector3(-1, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + new Vector3(b.x - a.x, b.y - a.y, b.z - a.z) * t;

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
