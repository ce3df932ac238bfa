// Stand-in for the Unity engine: scene objects, components, coroutines and the frame loop, only as
// far as the game's scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || a is null && b.destroyed || b is null && a.destroyed;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        // Copies the original's whole GameObject with its components' field values into the scene.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = new GameObject(source.name);
            copy.transform.position = position;
            foreach (Component component in source.components.Skip(1))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return original is GameObject ? copy as T : copy.components[source.components.IndexOf(original as Component)] as T;
        }

        /// <summary>
        /// Takes effect at once, unlike Unity, which destroys at the end of the current frame; from
        /// here on the object already compares equal to null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Component[] components;
            if (obj is GameObject gameObject)
            {
                Engine.scene.Remove(gameObject);
                components = gameObject.components.ToArray();
            }
            else
            {
                components = new[] { (Component)obj };
                components[0].gameObject.components.Remove(components[0]);
            }
            foreach (Component component in components)
            {
                component.destroyed = true;
                Engine.Stop(component);
            }
            obj.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.scene.SelectMany(g => g.components).OfType<T>().ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public Transform transform => (Transform)components[0];

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.scene.Find(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public class MonoBehaviour : Component
    {
        // Runs the routine to its first yield at once.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => coroutine.done = true;

        public void StopAllCoroutines() => Engine.Stop(this);

        public static void print(object message) => Debug.Log(message);

        // As the engine does, finds Awake, Start and Update by name, private ones and ones of a base class too.
        internal void Call(string method)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (info != null)
                {
                    info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal float wakeAt;
        internal Coroutine waitFor;

        internal bool Due => !done && frame < Engine.frameCount && Time.time >= wakeAt && (waitFor == null || waitFor.done);

        internal void Step()
        {
            frame = Engine.frameCount;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            // WaitForSeconds counts scaled time, so it never ends while timeScale is 0.
            wakeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            waitFor = routine.Current as Coroutine;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // The engine's loop, stand-in only.
    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        // Takes an object out of the scene as an asset: it takes no part in the loop and isn't found.
        public static T Prefab<T>(T asset) where T : Object
        {
            scene.Remove(asset as GameObject ?? (asset as Component)?.gameObject);
            return asset;
        }

        // One frame: Start for new behaviours, Update, then the due coroutines.
        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.destroyed && started.Add(behaviour))
                    behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.destroyed)
                    behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.Due)
                    coroutine.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Empties the scene and resets time, so that a run starts fresh.
        public static void Reset()
        {
            foreach (GameObject gameObject in scene.ToArray())
            {
                Object.Destroy(gameObject);
            }
            coroutines.Clear();
            started.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
        }

        internal static void Stop(Component owner)
        {
            coroutines.ForEach(c => c.done |= c.owner == owner);
        }
    }
}
