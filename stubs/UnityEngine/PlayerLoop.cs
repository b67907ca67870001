// Stand-in for the Unity engine's player loop, for the console host (not engine API): scenes
// registered by index and name, frames that call Start and Update, coroutines, timed destruction
// and level loads, and the one world of live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int startFrame;
            public double resumeAt;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<KeyValuePair<GameObject, double>> doomed = new List<KeyValuePair<GameObject, double>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static double elapsed;
        static int frame;
        internal static int? pendingLevel;

        /// Where Debug.Log, print, sounds and ads write their lines.
        public static Action<string> Output;

        public static bool quit;

        public static string SceneName { get; private set; }

        /// Frames run since the current scene was loaded.
        public static int SceneFrames { get; private set; }

        public static void Reset()
        {
            foreach (GameObject o in objects) o.IsDestroyed = true;
            objects.Clear();
            scenes.Clear();
            routines.Clear();
            doomed.Clear();
            elapsed = 0;
            frame = 0;
            pendingLevel = null;
            quit = false;
            Time.time = 0;
            Input.releasedThisFrame = null;
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

        /// Destroys every object that DontDestroyOnLoad does not keep, then builds the scene.
        public static void LoadScene(int index)
        {
            foreach (GameObject o in objects.ToList())
            {
                if (!o.transform.Root.gameObject.keepOnLoad) DestroyNow(o);
            }
            Debug.Log("load " + scenes[index].Key);
            Application.loadedLevel = index;
            SceneName = scenes[index].Key;
            SceneFrames = 0;
            scenes[index].Value();
        }

        public static void ReleaseKey(KeyCode key) { Input.releasedThisFrame = key; }

        /// Components of type T on every live object, active or not.
        public static List<T> All<T>() { return objects.SelectMany(o => o.components.OfType<T>()).ToList(); }

        public static void Frame(float deltaTime)
        {
            frame++;
            SceneFrames++;
            elapsed += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = (float)elapsed;
            foreach (MonoBehaviour b in All<MonoBehaviour>())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    // Only Start and Update are called here; Unity also calls Awake, OnEnable and
                    // LateUpdate.
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in All<MonoBehaviour>())
            {
                if (b.started && Runs(b)) Call(b, "Update");
            }
            foreach (Routine r in routines.ToList())
            {
                if (r.owner.IsDestroyed || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (r.startFrame < frame && elapsed + 1e-4 >= r.resumeAt)
                {
                    routines.Remove(r);
                    Step(r);
                }
            }
            foreach (KeyValuePair<GameObject, double> d in doomed.ToList())
            {
                if (d.Value <= elapsed + 1e-4)
                {
                    doomed.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            Input.releasedThisFrame = null;
            if (pendingLevel.HasValue)
            {
                int level = pendingLevel.Value;
                pendingLevel = null;
                LoadScene(level);
            }
        }

        static bool Runs(MonoBehaviour b) { return !b.IsDestroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static void Call(MonoBehaviour b, string name)
        {
            string key = b.GetType().FullName + "." + name;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log("Exception in " + key + ": " + e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Step(new Routine { owner = owner, body = body });
        }

        /// Runs the routine to its next yield: null waits for the next frame, WaitForSeconds for
        /// that much game time.
        static void Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.Log("Exception in coroutine of " + r.owner.GetType().FullName + ": " + e);
                return;
            }
            r.startFrame = frame;
            // Any yield other than WaitForSeconds resumes next frame here, unlike Unity, where
            // yielding a nested coroutine waits for it to finish.
            r.resumeAt = r.body.Current is WaitForSeconds w ? elapsed + w.seconds : elapsed;
            routines.Add(r);
        }

        internal static void DestroyAfter(GameObject go, float t)
        {
            doomed.Add(new KeyValuePair<GameObject, double>(go, elapsed + t));
        }

        static void DestroyNow(GameObject go)
        {
            if (go.IsDestroyed) return;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            go.IsDestroyed = true;
            objects.Remove(go);
            go.transform.SetParentKeepLocal(null);
        }

        /// Copies an object with its children and components. Component fields that point into the
        /// copied hierarchy point at the copy; the others stay. The copy has no parent.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(original, map);
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object target && map.TryGetValue(target, out Object mapped)) f.SetValue(c, mapped);
                    }
                }
            }
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)c.CloneRaw();
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParentKeepLocal(copy.transform);
            }
            return copy;
        }
    }
}
