// Stand-in for the Unity engine, a host program that is not rebuilt here: only the members that the
// scripts call, and the engine's own part in small (a scene load, then frames that call Awake, Start
// and Update). Nothing is drawn, and no physics runs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }
    }

    public class GameObject : Object
    {
        public bool activeSelf = true;
        public Transform transform;
        private List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            Engine.Register(component as MonoBehaviour);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.Find(component => component is T) as T;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localEulerAngles;

        // Faces the target: pitch about x and yaw about y, in degrees from 0 to 360. With no parent,
        // local angles are the world's.
        public void LookAt(Vector3 target, Vector3 up)
        {
            float x = target.x - position.x;
            float y = target.y - position.y;
            float z = target.z - position.z;
            localEulerAngles = new Vector3(Degrees(-Math.Atan2(y, Math.Sqrt(x * x + z * z))), Degrees(Math.Atan2(x, z)), 0);
        }

        private static float Degrees(double radians)
        {
            return (float)((radians * 180 / Math.PI + 360) % 360);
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

        public static Vector3 up
        {
            get { return new Vector3(0, 1, 0); }
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }
    }

    // The engine's part: a scene load calls Awake on each of its behaviours before any Start; each
    // frame calls Start once before a behaviour's first Update, then Update on those whose object
    // is active.
    public static class Engine
    {
        private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        internal static void Register(MonoBehaviour behaviour)
        {
            if (behaviour != null)
            {
                behaviours.Add(behaviour);
            }
        }

        public static void LoadScene(Action build)
        {
            behaviours.Clear();
            started.Clear();
            build();
            behaviours.ForEach(behaviour => Call(behaviour, "Awake"));
        }

        public static void Frame(float seconds)
        {
            Time.frameSeconds = seconds;
            List<MonoBehaviour> active = behaviours.FindAll(behaviour => behaviour.gameObject.activeSelf);
            active.FindAll(started.Add).ForEach(behaviour => Call(behaviour, "Start"));
            active.ForEach(behaviour => Call(behaviour, "Update"));
        }

        private static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, null);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        internal static float frameSeconds;

        public static float deltaTime
        {
            get { return frameSeconds * timeScale; }
        }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Mathf
    {
        public static float Abs(float value)
        {
            return Math.Abs(value);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    // The sound device: it keeps the clip that it played last.
    public class AudioSource : Component
    {
        public AudioClip lastPlayed;

        public void PlayOneShot(AudioClip clip)
        {
            lastPlayed = clip;
        }
    }

    // Kept in memory for as long as the process runs.
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
