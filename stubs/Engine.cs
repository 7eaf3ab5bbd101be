// Stand-in for the game engine (UnityEngine): objects, components, transforms, the frame loop
// and the host's part. Plain: no renderer, only what the scripts in src/ call.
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
        internal bool destroyed;

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        internal Object Copy() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }
        /// <summary>
        /// Does nothing here; in Unity it keeps the object through scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects clone here; any other Object reaches Clone as null and fails, where
            // Unity clones a component's GameObject and returns the copied component. Awake
            // reaches inactive clones too, unlike Unity.
            GameObject clone = Engine.Clone(original as GameObject);
            clone.name = original.name + "(Clone)";
            foreach (MonoBehaviour m in clone.transform.GetComponentsInChildren<MonoBehaviour>(true)) Engine.Send(m, "Awake");
            return (T)(Object)clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            (clone as GameObject).transform.position = position;
            (clone as GameObject).transform.rotation = rotation;
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return Engine.components.OfType<T>().FirstOrDefault(c => !c.destroyed && c.gameObject.activeInHierarchy);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal float born = Engine.time;
        bool active = true;

        public GameObject()
        {
            name = "New Game Object";
            AddComponent<Transform>();
        }

        public bool activeSelf { get { return active; } }
        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// Only flips the flag; Unity also calls OnEnable or OnDisable and, on first activation,
        /// Awake.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public static GameObject Find(string name)
        {
            foreach (Component c in Engine.components)
                if (c is Transform && c.gameObject.name == name && !c.destroyed && c.gameObject.activeInHierarchy)
                    return c.gameObject;
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (c is MonoBehaviour && activeInHierarchy) Engine.Send(c as MonoBehaviour, "Awake");
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            Transform t = c as Transform;
            if (t != null && transform != null)
            {
                // A RectTransform takes the place of the plain Transform.
                components.Remove(transform);
                Engine.components.Remove(transform);
                t.position = transform.position;
                t.rotation = transform.rotation;
                t.localScale = transform.localScale;
                Transform p = transform.parent;
                int index = transform.GetSiblingIndex();
                foreach (Transform child in transform.children.ToList()) child.SetParent(t);
                transform.SetParent(null);
                t.SetParent(p);
                if (p != null) t.SetSiblingIndex(index);
            }
            if (t != null) transform = t;
            components.Add(c);
            Engine.components.Add(c);
        }
    }

    /// <summary>
    /// A component's name is its own field here, null unless set; in Unity it reads and writes its
    /// GameObject's name.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Coroutine c = new Engine.Coroutine { owner = this, routine = routine };
            if (c.Step()) Engine.coroutines.Add(c);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.coroutines.RemoveAll(c => c.routine == routine);
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Kept apart from the parent: moving a parent leaves its children where they are, unlike
        /// Unity, where position is in world space and children follow their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform t)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = t;
            if (t != null) t.children.Add(this);
        }

        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive) where T : Component
        {
            if (!includeInactive && !gameObject.activeSelf) return;
            found.AddRange(gameObject.GetComponents<T>());
            foreach (Transform child in children) child.Collect(found, includeInactive);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Rect rect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                float w = p != null ? p.rect.width : Screen.width;
                float h = p != null ? p.rect.height : Screen.height;
                // x and y stay 0 here; Unity sets them to minus pivot times size, minus half the
                // size with its default centred pivot.
                return new Rect(0, 0, sizeDelta.x + (anchorMax.x - anchorMin.x) * w,
                    sizeDelta.y + (anchorMax.y - anchorMin.y) * h);
            }
        }
    }

    /// <summary>
    /// The host's part: load an empty world, run frames, hold and release keys, set the screen
    /// size and seed Random.
    /// </summary>
    public static class Engine
    {
        internal static List<Component> components = new List<Component>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> released = new HashSet<KeyCode>();
        internal static float time;
        static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        /// <summary>Set by Application.Quit: the host ends its frame loop.</summary>
        public static bool quit;

        public static void Load()
        {
            components.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            held.Clear();
            released.Clear();
            time = 0;
            quit = false;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            List<MonoBehaviour> scripts = components.OfType<MonoBehaviour>()
                .Where(m => m.enabled && !m.destroyed && m.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour m in scripts.Where(m => !m.started))
            {
                m.started = true;
                Send(m, "Start");
            }
            foreach (MonoBehaviour m in scripts) if (!m.destroyed) Send(m, "Update");
            // Coroutines end here only when their owner is destroyed, so they keep running on
            // inactive objects; Unity stops them when the GameObject is deactivated.
            foreach (Coroutine c in coroutines.ToList())
                if (c.owner.destroyed) coroutines.Remove(c);
                else if (c.Ready() && coroutines.Contains(c) && !c.Step()) coroutines.Remove(c);
            // Move runs once per frame here, after Update and the coroutines; in Unity physics
            // steps at a fixed rate before Update.
            foreach (Rigidbody body in components.OfType<Rigidbody>().ToList()) body.Move();
            foreach (Object o in destroyQueue.ToList()) Remove(o);
            destroyQueue.Clear();
            components.RemoveAll(c => c.destroyed);
            released.Clear();
        }

        public static void Hold(KeyCode key) { held.Add(key); }

        public static void Release(KeyCode key)
        {
            held.Remove(key);
            released.Add(key);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void Seed(int seed) { Random.random = new System.Random(seed); }

        static void Remove(Object o)
        {
            GameObject go = o as GameObject;
            if (go == null)
            {
                o.destroyed = true;
                (o as Component).gameObject.components.Remove(o as Component);
                return;
            }
            foreach (Transform t in go.transform.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.destroyed = true;
                foreach (Component c in t.gameObject.components) c.destroyed = true;
            }
            go.transform.SetParent(null);
        }

        internal static GameObject Clone(GameObject original)
        {
            GameObject clone = new GameObject { name = original.name, tag = original.tag };
            clone.components.Clear();
            components.Remove(clone.transform);
            clone.transform = null;
            clone.SetActive(original.activeSelf);
            foreach (Component c in original.components)
            {
                // A shallow copy: references to other objects of the original hierarchy stay on
                // the originals and lists are shared; Unity retargets such references to the
                // clones and copies serialized lists.
                Component copy = (Component)c.Copy();
                if (copy is MonoBehaviour) (copy as MonoBehaviour).started = false;
                if (copy is Transform) (copy as Transform).children = new List<Transform>();
                clone.Attach(copy);
            }
            clone.transform.parent = null;
            foreach (Transform child in original.transform.children) Clone(child.gameObject).transform.SetParent(clone.transform);
            return clone;
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[key] = method;
            }
            try
            {
                if (method != null) method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // As the engine does, a script's exception is logged and the frame goes on.
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            float until = -1;
            WWW request;

            public bool Ready()
            {
                return request != null ? request.isDone : time + 0.0001f >= until;
            }

            public bool Step()
            {
                try
                {
                    if (!routine.MoveNext()) return false;
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    return false;
                }
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                request = routine.Current as WWW;
                until = wait != null ? time + wait.seconds : -1;
                return true;
            }
        }
    }
}
