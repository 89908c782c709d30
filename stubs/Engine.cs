// Stand-in for what the Unity engine itself does around the scripts, for the host (not a Unity API):
// the scene, the frame loop, instantiating and destroying, coroutines and animation events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Tuple<Object, float>> destroys = new List<Tuple<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);
        static bool InScene(GameObject g) => !g.destroyed && !Root(g).prefab;

        /// <summary>Components of type T on the active objects of the scene, or on all of them.</summary>
        public static IEnumerable<T> Live<T>(bool includeInactive = false) => objects.Where(g => InScene(g) && (includeInactive || g.activeInHierarchy))
            .SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>Keeps an object that the host builds out of the scene, as a prefab asset.</summary>
        public static GameObject Prefab(GameObject g)
        {
            g.prefab = true;
            return g;
        }

        /// <summary>Runs one frame of Time.deltaTime.</summary>
        public static void Step()
        {
            Time.time += Time.deltaTime;
            Time.frameCount++;
            DestroyDue();
            for (var due = true; due;)
            {
                due = false;
                foreach (var b in Live<MonoBehaviour>().Where(b => !b.awoken))
                    Awake(b);
                foreach (var b in Live<MonoBehaviour>().Where(b => !b.started && b.awoken && b.enabled))
                {
                    b.started = due = true;
                    b.Call("Start");
                }
            }
            // FixedUpdate and the physics step run exactly once per Step here, since deltaTime
            // equals fixedDeltaTime; Unity may run them zero or several times in one frame.
            Each("FixedUpdate");
            Physics.Step();
            Resume(true);
            Each("Update");
            Resume(false);
            // Animation events wait until the Animator's due time and then all go out in one step,
            // whatever their places in the clip; Unity sends each at its own time in the clip.
            foreach (var animator in Live<Animator>().Where(a => a.pending != null && Time.time >= a.due))
            {
                var names = animator.pending;
                animator.pending = null;
                if (animator.enabled)
                    foreach (var name in names)
                        Send(animator.gameObject, name);
            }
            DestroyDue();
        }

        public static void Run(float seconds)
        {
            for (var t = 0f; t < seconds - 1e-4f; t += Time.deltaTime)
                Step();
        }

        /// <summary>Unloads the scene, as a scene change does.</summary>
        public static void LoadEmptyScene()
        {
            foreach (var g in objects.ToList())
                if (g.transform.parent == null)
                    Kill(g);
            objects.Clear();
            destroys.Clear();
            coroutines.Clear();
            Physics.Clear();
        }

        /// <summary>Clears the scene, the saved data, the input and the time, so that a test starts fresh.</summary>
        public static void Reset()
        {
            LoadEmptyScene();
            PlayerPrefs.values.Clear();
            CrossPlatformInputManager.axes.Clear();
            Time.time = 0;
            Time.frameCount = 0;
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy)
                return;
            b.awoken = true;
            // As Unity's serializer does, a public list or array that the asset leaves empty is not null.
            foreach (var f in b.GetType().GetFields().Where(f => f.GetValue(b) == null && (f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType))))
                f.SetValue(b, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            b.Call("Awake");
        }

        static void Each(string method)
        {
            foreach (var b in Live<MonoBehaviour>())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                    b.Call(method);
        }

        internal static void Send(GameObject g, string method, params object[] args)
        {
            if (InScene(g) && g.activeInHierarchy)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    b.Call(method, args);
        }

        internal static GameObject Clone(GameObject original, Tuple<Vector3, Quaternion> place)
        {
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(original, null, map);
            // Only public fields are copied to the clone, so a private field marked SerializeField
            // keeps its default, unlike Unity's Instantiate; Unity also skips NonSerialized public
            // fields, which are copied here.
            foreach (var pair in map.Where(p => p.Key is Component))
                foreach (var field in pair.Key.GetType().GetFields())
                    field.SetValue(pair.Value, Map(field.GetValue(pair.Key), map));
            root.name = original.name + "(Clone)";
            if (place != null)
            {
                root.transform.position = place.Item1;
                root.transform.rotation = place.Item2;
            }
            foreach (var b in root.GetComponentsInChildren<MonoBehaviour>(true))
                Awake(b);
            return root;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(original.name) { tag = original.tag, active = original.active };
            g.transform.Link(parent);
            map[original] = g;
            map[original.transform] = g.transform;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in original.transform.children)
                CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        // References into the original's hierarchy point at the clone; arrays and lists are copied.
        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Map(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(Map(item, map));
                return copy;
            }
            return value;
        }

        static void DestroyDue()
        {
            foreach (var d in destroys.Where(d => d.Item2 <= Time.time).ToList())
            {
                destroys.Remove(d);
                if (d.Item1 is GameObject g)
                    Kill(g);
                else if (d.Item1 is Component c && !c.destroyed)
                {
                    Finish(c);
                    c.gameObject.components.Remove(c);
                }
            }
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed)
                return;
            foreach (var x in g.Tree(true).ToList())
            {
                foreach (var c in x.components.ToList())
                    Finish(c);
                x.destroyed = true;
                objects.Remove(x);
            }
            g.transform.Link(null);
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                b.Call("OnDestroy");
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (Advance(c))
                coroutines.Add(c);
            return c;
        }

        static bool Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            if (!c.routine.MoveNext())
                return false;
            // Any other yielded value, a Coroutine included, waits just one frame here; Unity
            // waits for a yielded Coroutine to finish.
            c.until = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0;
            c.fixedStep = c.routine.Current is WaitForFixedUpdate;
            return true;
        }

        // yield null waits for the next frame, WaitForSeconds for its time, WaitForFixedUpdate for the
        // next physics step. A coroutine ends with its object.
        static void Resume(bool afterPhysics)
        {
            foreach (var c in coroutines.ToList())
            {
                if (!coroutines.Contains(c) || c.fixedStep != afterPhysics)
                    continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(c);
                else if ((afterPhysics || c.frame < Time.frameCount) && Time.time >= c.until && !Advance(c))
                    coroutines.Remove(c);
            }
        }
    }
}
