// A plain stand-in for the Unity engine, which is not on these machines and is not rebuilt: only the
// members that the scripts in src/ call, and the few that the host's part (example/, tests/) needs to
// build a scene and run frames. Nothing is drawn and nothing is heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>A new active object named like the prefab with "(Clone)"; the prefab's components are not copied.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            return new GameObject(original.name + "(Clone)") { tag = original.tag };
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        /// <summary>An object under an inactive parent is inactive too.</summary>
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) Host.behaviours.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<T> GetComponents<T>() => components.OfType<T>();

        /// <summary>Finds only objects that are active in the hierarchy.</summary>
        public static GameObject Find(string name) => all.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>Runs the coroutine at once up to its first yield.</summary>
        public void StartCoroutine(IEnumerator routine) => Host.Resume(routine, this);

        /// <summary>Drops the coroutines that this behaviour started and that are still waiting.</summary>
        public void StopAllCoroutines() => Host.waiting.RemoveAll(w => w.owner == this);

        public static void print(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// The host's side, which Unity's player loop plays: a scene is built, then frames are run.
    /// </summary>
    public static class Host
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(IEnumerator routine, double wake, MonoBehaviour owner)> waiting = new List<(IEnumerator, double, MonoBehaviour)>();
        private static double now;

        /// <summary>Drops the scene and all engine state, for a new scene.</summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            behaviours.Clear();
            waiting.Clear();
            now = 0;
            Input.Reset();
            Cursor.lockState = CursorLockMode.None;
        }

        /// <summary>
        /// One frame: Awake, then Start, for behaviours newly active, in the order they were added;
        /// Update on every active behaviour; then the coroutines whose wait is over.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;

            List<MonoBehaviour> active = behaviours.Where(b => b.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour behaviour in active.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in active.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in active)
                if (behaviour.gameObject.activeInHierarchy) Call(behaviour, "Update");

            // A coroutine resumed or started here that waits 0 seconds goes on in this same pass. The
            // scan starts again after each one, as it may have stopped others.
            for (int i = 0; i < waiting.Count; i++)
            {
                if (waiting[i].wake > now + 1e-6) continue;
                (IEnumerator routine, double wake, MonoBehaviour owner) = waiting[i];
                waiting.RemoveAt(i);
                i = -1;
                Resume(routine, owner);
            }
            Input.EndFrame();
        }

        internal static void Resume(IEnumerator routine, MonoBehaviour owner)
        {
            if (routine.MoveNext()) waiting.Add((routine, now + ((WaitForSeconds)routine.Current).seconds, owner));
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                info?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    /// <summary>Gives what the host set: axes until set again, held buttons, and buttons or keys down for one frame.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> held = new HashSet<string>();
        private static readonly HashSet<string> down = new HashSet<string>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetKeyDown(string name) => down.Contains(name);

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static void Hold(string buttonName, bool isHeld)
        {
            if (isHeld) held.Add(buttonName);
            else held.Remove(buttonName);
        }

        public static void Press(string name) => down.Add(name);

        internal static void EndFrame() => down.Clear();

        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            down.Clear();
        }
    }

    public class SelectionBaseAttribute : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
