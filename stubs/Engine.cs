// Stand-in for Unity's player loop and scene manager: runs a frame as Unity does (Start, FixedUpdate, physics,
// Update, coroutines, LateUpdate, destruction, scene load), written here from the scripts' needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object obj, float time)> doomed = new List<(Object, float)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Frame()
        {
            Time.frameCount++;
            // Each frame here lasts exactly one fixed step, and FixedUpdate runs exactly once per
            // frame. In Unity, frame length varies and FixedUpdate may run zero or several times
            // in one frame.
            Time.time = Time.frameCount * Time.fixedDeltaTime;
            foreach (var b in Behaviours(false))
            {
                b.started = true;
                Call(b, "Start", null);
            }
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.stopped || !c.owner || !c.owner.gameObject.activeSelf) coroutines.Remove(c);
                else if (Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime - 1e-4f) Resume(c);
            }
            Each("LateUpdate");
            foreach (var d in doomed.ToArray())
            {
                if (d.time > Time.time + 1e-4f) continue;
                doomed.Remove(d);
                Kill(d.obj);
            }
            if (SceneManager.pending != null) Open(SceneManager.pending);
        }

        // Every object of the old scene goes and the registered scene is built.
        public static void Open(string sceneName)
        {
            SceneManager.pending = null;
            foreach (var g in objects.ToArray()) Kill(g);
            coroutines.Clear();
            doomed.Clear();
            Physics.contacts.Clear();
            SceneManager.active = sceneName;
            // A name that was never registered throws a KeyNotFoundException here. In Unity,
            // loading a scene that is not in the build settings logs an error instead.
            SceneManager.scenes[sceneName]();
        }

        static List<MonoBehaviour> Behaviours(bool started) =>
            Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && b.started == started).ToList();

        static void Each(string message)
        {
            foreach (var b in Behaviours(true)) Call(b, message, null);
        }

        internal static void Send(GameObject g, string message, object arg)
        {
            if (g.activeSelf) foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) Call(b, message, arg);
        }

        // Messages are found by name, private ones included, and reach only active objects and enabled behaviours.
        static void Call(MonoBehaviour b, string message, object arg)
        {
            // A disabled behaviour gets no message at all here. Unity, by contrast, still sends
            // trigger and collision messages such as OnTriggerEnter to disabled behaviours.
            if (!b.enabled || !b.gameObject.activeSelf) return;
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { method?.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        // Runs to the next yield: a yielded IEnumerator runs nested, WaitForSeconds waits game time, anything else a frame.
        static void Resume(Coroutine c)
        {
            try
            {
                while (c.stack.Count > 0 && !c.stopped)
                {
                    var routine = c.stack.Peek();
                    if (!routine.MoveNext()) c.stack.Pop();
                    else if (routine.Current is IEnumerator nested) c.stack.Push(nested);
                    else
                    {
                        c.resumeFrame = Time.frameCount + 1;
                        c.resumeTime = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                        return;
                    }
                }
            }
            catch (Exception e) { Debug.LogError(e); }
            coroutines.Remove(c);
        }

        internal static void Destroy(Object obj, float time) => doomed.Add((obj, time));

        static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                objects.Remove(g);
                foreach (var c in g.components) c.destroyed = true;
            }
            else if (obj is Component c) c.gameObject.components.Remove(c);
        }

        // A new active copy of the object with all its components; fields that point into the original point into the copy.
        internal static T Copy<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var from = original as GameObject ?? (original as Component).gameObject;
            // The copy is active even when the original is inactive, as every prefab built in
            // Scenes is. In Unity, a clone keeps the original's active state.
            var to = new GameObject(from.name + "(Clone)") { tag = from.tag, layer = from.layer };
            to.components = from.components.Select(c => (Component)c.Clone()).ToList();
            foreach (var c in to.components)
            {
                c.gameObject = to;
                if (c is MonoBehaviour b) b.started = false;
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(c);
                        if (ReferenceEquals(v, from)) f.SetValue(c, to);
                        else if (v is Component vc && vc.gameObject == from) f.SetValue(c, to.components[from.components.IndexOf(vc)]);
                    }
            }
            to.transform = (Transform)to.components[0];
            to.transform.position = position;
            to.transform.rotation = rotation;
            return original is GameObject ? to as T : to.components[from.components.IndexOf(original as Component)] as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending, active;

        // The load happens at the end of the frame.
        public static void LoadScene(string sceneName) => pending = sceneName;
        public static Scene GetActiveScene() => new Scene { name = active };
        // Stand-in for the build settings' scene list: the start registers how each scene is built.
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;
    }
}
