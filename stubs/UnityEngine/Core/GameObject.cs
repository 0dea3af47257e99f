// Unity engine stand-in (plain, not the real engine): GameObject. Its first component is its
// Transform; adding a component to an active object runs Awake and OnEnable at once, as Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool template;
        internal bool dontDestroy;
        internal bool m_Active = true;

        public int layer;
        /// <summary>
        /// This stub accepts any string as a tag and any integer as a layer. Unity instead reports
        /// an error for a tag not defined in the Tag Manager, and for a layer outside 0 to 31.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, typeof(Transform))
        {
        }

        // A prefab template (never live) or a clone in the making; registered when not a template.
        internal GameObject(string name, bool template, Type transformType)
        {
            this.name = name;
            this.template = template;
            Attach((Component)Activator.CreateInstance(transformType, true));
            if (!template)
            {
                Engine.objects.Add(this);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return m_Active && !template && !destroyed && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_Active = value;
            Engine.ActiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            // UI components live on a RectTransform, as in Unity.
            bool ui = type == typeof(Canvas) || type == typeof(RectTransform);
            for (Type t = type; t != null && !ui; t = t.BaseType)
            {
                ui = t.Namespace == "UnityEngine.UI";
            }
            if (ui && transform.GetType() == typeof(Transform))
            {
                transform.ToRect();
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type == typeof(RectTransform) ? transform : null;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy)
            {
                Engine.Awaken(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // Depth first, this object first; active objects only (templates count as active).
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeSelf)
            {
                return;
            }
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, found);
            }
        }

        // An active scene object by name, or by path "root/child/..." from a root.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.objects)
            {
                if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
                {
                    Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            if (parts.Length == 1)
            {
                return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
            }
            return null;
        }

        // Calls the method on every MonoBehaviour of this object that has it (any visibility).
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                // Engine.Call looks only for receivers with exactly one parameter, so a matching
                // method with no parameters is not called. Unity lets the receiving method ignore
                // the argument by declaring zero parameters.
                received |= Engine.Call(mb, methodName, value);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
