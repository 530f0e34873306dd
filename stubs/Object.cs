// Stand-in for the Unity engine, not the engine: objects, components, transforms and the player
// loop, with only the members the game's scripts call. The host runs the game frame by frame with
// PlayerLoop.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject) return (original as GameObject).Clone() as T;
            GameObject source = (original as Component).gameObject;
            return source.Clone().components[source.components.IndexOf(original as Component)] as T;
        }

        /// <summary>Destroys at the end of the frame.</summary>
        public static void Destroy(Object o) { PlayerLoop.pending.Add(o); }

        public static void DestroyImmediate(Object o) { o.Kill(); }

        internal virtual void Kill() { destroyed = true; }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        internal bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            // Only Awake is sent, here and on activation; Unity would follow it with OnEnable,
            // which this stub never sends.
            if (activeInHierarchy) c.Awaken();
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        /// <summary>Activation runs Awake of the components that have not had it.</summary>
        public void SetActive(bool value)
        {
            // Deactivating sends nothing, where Unity sends OnDisable; reactivating wakes only the
            // components not yet awoken.
            activeSelf = value;
            if (activeInHierarchy) AwakenTree();
        }

        private void AwakenTree()
        {
            components.ToList().ForEach(c => c.Awaken());
            transform.children.ToList().ForEach(t => { if (t.gameObject.activeSelf) t.gameObject.AwakenTree(); });
        }

        /// <summary>Copies this object with its components (their fields copied) and children.</summary>
        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name + "(Clone)");
            copy.activeSelf = activeSelf;
            copy.components = components.Select(c => c.CloneTo(copy)).ToList();
            copy.transform = (Transform)copy.components[0];
            foreach (Transform child in transform.children) child.gameObject.Clone().transform.SetParent(copy.transform);
            if (copy.activeInHierarchy) copy.AwakenTree();
            return copy;
        }

        internal override void Kill()
        {
            if (destroyed) return;
            transform.children.ToList().ForEach(t => t.gameObject.Kill());
            components.ToList().ForEach(c => c.Kill());
            destroyed = true;
            all.Remove(this);
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal virtual Component CloneTo(GameObject owner)
        {
            // A shallow copy: reference fields keep pointing at the original's objects, while
            // Unity's Instantiate points references inside the copied hierarchy at the clones.
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }

        internal virtual void Awaken() { }

        internal override void Kill()
        {
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private static Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();
        internal bool awoken, started;
        private List<Routine> _routines = new List<Routine>();

        private class Routine
        {
            public IEnumerator body;
            public float wakeAt;
            public int frame;
        }

        /// <summary>Runs the coroutine at once up to its first yield.</summary>
        public void StartCoroutine(IEnumerator body)
        {
            Routine r = new Routine { body = body };
            _routines.Add(r);
            Step(r);
        }

        public void StopAllCoroutines() { _routines.Clear(); }

        private void Step(Routine r)
        {
            r.frame = PlayerLoop.frame;
            if (!r.body.MoveNext())
            {
                _routines.Remove(r);
                return;
            }
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.wakeAt = wait == null ? 0f : Time.time + wait.seconds;
        }

        /// <summary>Resumes the coroutines that yielded in an earlier frame and whose wait is over.</summary>
        internal void ResumeCoroutines()
        {
            foreach (Routine r in _routines.ToList())
            {
                if (this && _routines.Contains(r) && r.frame != PlayerLoop.frame && Time.time >= r.wakeAt - 1e-4f) Step(r);
            }
        }

        /// <summary>Calls a message method by name, private ones and those of base classes too.</summary>
        internal void Send(string message)
        {
            string key = GetType().FullName + "." + message;
            MethodInfo method;
            if (!_messages.TryGetValue(key, out method))
            {
                for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                _messages[key] = method;
            }
            // The return value is dropped, so a Start written as an IEnumerator never runs its
            // body, whereas Unity runs it as a coroutine.
            if (method != null) method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal override Component CloneTo(GameObject owner)
        {
            MonoBehaviour c = (MonoBehaviour)base.CloneTo(owner);
            c.awoken = c.started = false;
            c._routines = new List<Routine>();
            return c;
        }

        internal override void Awaken()
        {
            if (awoken) return;
            awoken = true;
            Send("Awake");
        }

        internal override void Kill()
        {
            if (awoken)
            {
                if (enabled) Send("OnDisable");
                Send("OnDestroy");
            }
            base.Kill();
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal List<Transform> children = new List<Transform>();
        /// <summary>Kept as a world position: moving a parent moves no child.</summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
        }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Matches a direct child's name only, so a path such as "a/b" finds nothing here, while
        /// Unity walks it down the hierarchy.
        /// </summary>
        public Transform Find(string childName) { return children.FirstOrDefault(c => c.name == childName); }

        /// <summary>
        /// Adds axis times angle to the stored Euler angles instead of turning about the axis as
        /// Unity does.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) { localRotation = Quaternion.Euler(localRotation.euler + axis * angle); }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            localRotation = Quaternion.Euler(-Mathf.Atan2(d.y, new Vector3(d.x, 0f, d.z).magnitude) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
        }

        /// <summary>
        /// Built from position and scale only, so this matrix and InverseTransformPoint ignore
        /// rotation, which Unity's include.
        /// </summary>
        public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4 { scale = localScale, offset = position }; } }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            return new Vector3((p.x - position.x) / localScale.x, (p.y - position.y) / localScale.y, (p.z - position.z) / localScale.z);
        }

        internal override Component CloneTo(GameObject owner)
        {
            Transform t = (Transform)base.CloneTo(owner);
            t._parent = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, anchoredPosition;
    }

    /// <summary>The host's side of the engine: one call runs one frame of deltaTime seconds.</summary>
    public static class PlayerLoop
    {
        internal static int frame;
        internal static List<Object> pending = new List<Object>();

        public static void RunFrame()
        {
            frame++;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            Func<MonoBehaviour, bool> live = b => b && b.enabled && b.gameObject.activeInHierarchy;
            foreach (MonoBehaviour b in behaviours) if (live(b) && !b.started) { b.started = true; b.Send("Start"); }
            foreach (MonoBehaviour b in behaviours) if (live(b)) b.Send("Update");
            // Coroutines of an inactive object are only paused here and resume on reactivation,
            // while Unity stops them when the object is deactivated.
            foreach (MonoBehaviour b in behaviours) if (b && b.gameObject.activeInHierarchy) b.ResumeCoroutines();
            foreach (MonoBehaviour b in behaviours) if (live(b)) b.Send("OnGUI");
            pending.ToList().ForEach(o => o.Kill());
            pending.Clear();
            Input.EndFrame();
            GUILayout.clicked = null;
        }

        /// <summary>
        /// Clears the scene, the clock and the input, as for a fresh start, and seeds Random with 0,
        /// so that a run after it replays the same for the same input.
        /// </summary>
        public static void Reset()
        {
            Random.generator = new System.Random(0);
            GameObject.all.ToList().ForEach(g => g.Kill());
            pending.Clear();
            Time.time = 0f;
            Application.loadedLevelName = null;
            Input.mousePosition = Vector3.zero;
            Input.buttonHeld = false;
            Input.EndFrame();
        }
    }
}
