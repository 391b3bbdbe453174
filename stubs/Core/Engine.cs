// Stand-in for the Unity engine (not the real thing): the host (frame loop, messages, wake-up, destroy, copies, reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Component> starts = new List<Component>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool inFrame, holding;
        internal static int fixedTicks, endTicks;
        static int copying;

        public static event Action OnReset;

        internal static void NextFrame(Action a) => nextFrame.Add(a);

        // Host: runs frames of 1/60 s until that much real time passed.
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds * 60 - 1e-3); i > 0; i--)
            {
                Frame();
            }
        }

        // Host: runs one frame of that real duration.
        public static void Frame(float seconds = 1f / 60f)
        {
            inFrame = true;
            try
            {
                Debug.Lines.Clear();
                GL.Vertices.Clear();
                Time.Advance(seconds);
                Input.NextFrame();
                Action[] actions = nextFrame.ToArray();
                nextFrame.Clear();
                foreach (Action a in actions)
                {
                    a();
                }
                Component[] pending = starts.ToArray();
                starts.Clear();
                foreach (Component c in pending)
                {
                    if (!c.started && c.enableSent && !c.destroyed && c.owner.activeInHierarchy)
                    {
                        RunStart(c);
                    }
                }
                while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
                {
                    Time.fixedNow += Time.fixedDeltaTime;
                    Time.inFixed = true;
                    Broadcast("FixedUpdate", true);
                    Physics2D.Step();
                    fixedTicks++;
                    RunCoroutines(Phase.Fixed);
                    Time.inFixed = false;
                }
                Broadcast("Update", true);
                RunCoroutines(Phase.Update);
                Broadcast("LateUpdate", false);
                foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                {
                    if (cam.enabled)
                    {
                        foreach (Component c in cam.gameObject.components.ToArray())
                        {
                            if (c.enableSent && !c.destroyed)
                            {
                                Send(c, "OnPostRender");
                            }
                        }
                    }
                }
                endTicks++;
                RunCoroutines(Phase.EndOfFrame);
                // Due destroys are carried out last, after OnPostRender and end-of-frame
                // coroutines; Unity carries out a Destroy after the current Update loop but before
                // rendering.
                foreach (var d in destroys.ToArray())
                {
                    if (d.due <= Time.time)
                    {
                        destroys.Remove(d);
                        DestroyNow(d.obj);
                    }
                }
                SceneManagement.SceneManager.EndOfFrame();
            }
            finally
            {
                Time.inFixed = false;
                inFrame = false;
            }
        }

        // Host: resets the whole world for the next test.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            destroys.Clear();
            coroutines.Clear();
            starts.Clear();
            nextFrame.Clear();
            inFrame = holding = false;
            copying = 0;
            SceneManagement.SceneManager.Clear();
            Resources.Clear();
            PlayerPrefs.DeleteAll();
            Input.Clear();
            Debug.Logs.Clear();
            Debug.Lines.Clear();
            GL.Vertices.Clear();
            AudioSource.Played.Clear();
            Time.Clear();
            Random.InitState(0);
            OnReset?.Invoke();
        }

        // Host: the tree becomes a prefab asset (in no scene, no messages, not found); Instantiate gives live copies.
        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                mb.StopAllCoroutines();
            }
            return go;
        }

        static void Broadcast(string message, bool startFirst)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.enableSent || c.destroyed || !c.isOn || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    MethodInfo m = FindMethod(c.GetType(), message);
                    if (m == null || (!c.started && !startFirst))
                    {
                        continue;
                    }
                    if (!c.started)
                    {
                        RunStart(c);
                        if (!c.enableSent || c.destroyed || !go.activeInHierarchy)
                        {
                            continue;
                        }
                    }
                    Call(c, m, null);
                }
            }
        }

        static void RunStart(Component c)
        {
            c.started = true;
            MethodInfo m = FindMethod(c.GetType(), "Start");
            if (m != null && Call(c, m, null) is IEnumerator routine && c is MonoBehaviour mb && mb)
            {
                mb.StartCoroutine(routine);
            }
        }

        // A message is looked up by name on the runtime type and up its base classes, private ones included.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        internal static bool Send(Object target, string message, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m != null)
            {
                Call(target, m, arg);
            }
            return m != null;
        }

        // Calls m as Unity does: an exception is logged and the frame goes on.
        static object Call(Object target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Serializer.New(type);
            c.owner = go;
            Serializer.Fill(c, 0);
            if (c is Transform t && go.components.Count > 0)
            {
                Transform old = go.transform;
                t.localPosition = old.localPosition;
                t.localScale = old.localScale;
                t.localRotation = old.localRotation;
                t.children = old.children;
                t.children.ForEach(child => child.parentTransform = t);
                t.parentTransform = old.parentTransform;
                if (t.parentTransform != null)
                {
                    t.parentTransform.children[t.parentTransform.children.IndexOf(old)] = t;
                }
                old.destroyed = true;
                go.components[0] = t;
            }
            else
            {
                go.components.Add(c);
            }
            return c;
        }

        // Awake then OnEnable, unless held back (scene builder, copy in progress) or the object is inactive.
        internal static void Wake(Component c)
        {
            if (holding || copying > 0 || c.destroyed || !c.owner.activeInHierarchy)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c.isOn && !c.enableSent && !c.destroyed && c.owner.activeInHierarchy)
            {
                Enable(c);
            }
        }

        internal static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        internal static void Enable(Component c)
        {
            c.enableSent = true;
            Send(c, "OnEnable");
            if (!c.started && FindMethod(c.GetType(), "Start") != null)
            {
                starts.Add(c);
            }
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was && !now)
            {
                Disable(go);
            }
            else if (!was && now)
            {
                Wake(go);
            }
        }

        internal static void SendDisable(Component c)
        {
            if (c.enableSent)
            {
                c.enableSent = false;
                Send(c, "OnDisable");
            }
        }

        // OnDisable to the enabled components of a tree that just went inactive; its coroutines stop.
        static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                (c as MonoBehaviour)?.StopAllCoroutines();
                SendDisable(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    Disable(child.gameObject);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is ignored without any message; Unity also refuses it but
            // logs an error.
            if (!obj || obj is Transform)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Disable(go);
                }
                DestroyTree(go);
                go.transform.parentTransform?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                SendDisable(c);
                Release(c);
                c.owner.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // OnDestroy (if it woke); its coroutines stop.
        static void Release(Component c)
        {
            (c as MonoBehaviour)?.StopAllCoroutines();
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Release(c);
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        // Instantiate: copies the object (a GameObject with its hierarchy), then wakes the copy.
        internal static Object Copy(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            if (!(original is GameObject) && !(original is Component))
            {
                var asset = (Object)Serializer.New(original.GetType());
                map[original] = asset;
                Serializer.CopyFields(original, asset, map, 0);
                Serializer.Fill(asset, 0);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            copying++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        Serializer.CopyFields(pair.Key, pair.Value, map, 0);
                        Serializer.Fill(pair.Value, 0);
                    }
                }
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (place)
                {
                    copy.transform.position = position;
                    copy.transform.rotation = rotation;
                }
            }
            finally
            {
                copying--;
            }
            Wake(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            foreach (Component c in source.components)
            {
                map[c] = c is Transform && c.GetType() == typeof(Transform) ? go.transform : CreateComponent(go, c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.Ready(phase))
                {
                    Step(co);
                }
            }
        }

        // Runs the routine to its next yield; a nested routine runs as a coroutine of the same behaviour.
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    more = false;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.Stop();
                    foreach (Coroutine waiting in coroutines.ToArray())
                    {
                        if (waiting.wait == co && !waiting.done)
                        {
                            Step(waiting);
                        }
                    }
                    return;
                }
                object y = co.routine.Current;
                if (y is IEnumerator nested)
                {
                    y = co.owner.StartCoroutine(nested);
                }
                co.wait = y;
                co.frame = Time.frameCount;
                co.tick = y is WaitForFixedUpdate ? fixedTicks : endTicks;
                co.until = y is WaitForSeconds s ? Time.time + s.seconds : y is WaitForSecondsRealtime r ? Time.unscaledTime + r.seconds : 0;
                if (!(y is Coroutine inner && inner.done))
                {
                    return;
                }
            }
        }
    }
}
