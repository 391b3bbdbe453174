// Stand-in for the Unity engine (not the real thing): GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, prefab, dontDestroy;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Engine.CreateComponent(this, typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return active && !destroyed && (p == null ? !prefab : p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            Engine.ActivityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = Engine.CreateComponent(this, type);
            Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.active)
            {
                return;
            }
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        /// <summary>
        /// Inactive game objects on the way up are searched as well, unlike Unity, whose
        /// GetComponentInParent without an includeInactive argument returns only components on
        /// active game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        // Calls the method of that name on every MonoBehaviour of this (active) object, enabled or not.
        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!SendEngineMessage(methodName, null) && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        internal bool SendEngineMessage(string method, object arg)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is MonoBehaviour && !c.destroyed)
                    {
                        received |= Engine.Send(c, method, arg);
                    }
                }
            }
            return received;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag that is not defined anywhere just gives no match here, unlike Unity, which throws
        /// for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
    }
}
