// Stand-in for the Unity engine (not the real thing): Object, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Object, Component, Behaviour and MonoBehaviour on top of the stub Engine
    /// class. A destroyed object equals null and tests false. Destroy queues the object with the
    /// time it falls due. FindObjectsOfType collects matches from the active objects in Engine's
    /// list. Coroutines join Engine's list and take their first step at once. Setting enabled on a
    /// Behaviour reaches Engine only after it has awoken on an object active in the hierarchy:
    /// Engine.Enable when switched on, or OnDisable, if one is owed, when switched off.
    /// </summary>
    public class Object
    {
        [NonSerialized] string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        internal static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            return IsNull(a) && IsNull(b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Copy(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Copy(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Copy(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Copy(original, parent, true, position, rotation);

        // Takes effect at the end of the frame (or once t seconds of scaled time have passed).
        public static void Destroy(Object obj, float t = 0)
        {
            if (!IsNull(obj))
            {
                Engine.destroys.Add((obj, Time.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroy = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new System.Collections.Generic.List<T>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    if (go is T g)
                    {
                        found.Add(g);
                    }
                    foreach (Component c in go.components)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken, enableSent, started;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        internal virtual bool isOn => true;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;

        internal override bool isOn => on;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (!awoken || destroyed || !owner.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    Engine.Enable(this);
                }
                else if (enableSent)
                {
                    enableSent = false;
                    Engine.Send(this, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        // Runs the routine to its first yield at once; it then belongs to this behaviour.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!owner.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.coroutines.ToArray())
            {
                if (co.owner == this && co.routine == routine)
                {
                    co.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines.ToArray())
            {
                if (co.owner == this)
                {
                    co.Stop();
                }
            }
        }
    }
}
