/*
 * Stand-in for the Unity engine: objects, components and the scene tree. A destroyed object
 * compares equal to null, as Unity's == and bool do, and a destroyed component throws when asked for
 * its components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public class Object {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj, float t = 0f) { SceneManager.DestroyLater(obj, t); }
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }
        /// <summary>
        /// For a component, Unity copies its whole GameObject and returns the copy's component;
        /// here only the component is copied, and the copy still points at the original GameObject
        /// without being in its list.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)original.Clone(); }
        internal virtual Object Clone() { return (Object)MemberwiseClone(); }
        public static Object FindObjectOfType(Type type) { return SceneManager.ActiveComponents().FirstOrDefault(type.IsInstanceOfType); }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() {
            if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            return gameObject.GetComponent<T>();
        }
    }

    public class MissingReferenceException : Exception {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        /// <summary>
        /// Unity refuses to start a coroutine on an inactive GameObject; here it starts and runs to
        /// its first yield regardless.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { SceneManager.StartCoroutine(this, routine); }
        public void Invoke(string methodName, float time) { SceneManager.Invoke(this, methodName, time); }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        readonly bool inScene;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }
        // Resources builds its prefabs outside the scene: they never update and are never found.
        internal GameObject(string name, bool inScene) {
            this.name = name;
            this.inScene = inScene;
            Attach(new Transform());
            if (inScene) SceneManager.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name) {
            return SceneManager.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T found) return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        // Adding a RectTransform replaces the plain Transform, as a UI object has one in its place.
        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            if (c is Transform) {
                c.gameObject = this;
                components[0] = c;
            } else {
                Attach(c);
                SceneManager.Added(c);
            }
            return c;
        }

        void Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
        }

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            activeSelf = value;
            // Deactivating calls no OnDisable here, unlike Unity.
            if (activeInHierarchy) SceneManager.Activate(this);
        }

        public void SendMessage(string methodName) {
            // A method that no script has is skipped silently, whereas Unity's SendMessage logs an
            // error when nothing receives it.
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) SceneManager.Call(m, methodName);
        }

        internal override Object Clone() {
            GameObject go = CloneTree(null);
            if (go.activeInHierarchy) SceneManager.Activate(go);
            return go;
        }

        GameObject CloneTree(Transform parent) {
            GameObject go = new GameObject(parent == null ? name + "(Clone)" : name) { layer = layer, tag = tag, activeSelf = activeSelf };
            go.components.Clear();
            foreach (Component c in components) {
                // Unity points references inside the copied tree at the copies; MemberwiseClone
                // leaves them pointing at the original's objects.
                Component copy = (Component)c.Clone();
                copy.gameObject = go;
                if (copy is MonoBehaviour m) m.awoken = m.started = false;
                go.components.Add(copy);
            }
            go.transform.children = new List<Transform>();
            // A root copy takes the original's localPosition as its world position, so copying a
            // child lands it at its offset, whereas Unity keeps the original's world position.
            go.transform.parentT = parent;
            if (parent != null) parent.children.Add(go.transform);
            foreach (Transform child in transform.children) child.gameObject.CloneTree(go.transform);
            return go;
        }
    }

    public class Transform : Component {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        // A child follows its parent by its offset; rotation and scale do not carry over.
        public Vector3 position {
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }
        public Transform parent { get { return parentT; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) {
            Vector3 world = position;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            position = world;
        }

        public void SetAsFirstSibling() {
            parentT.children.Remove(this);
            parentT.children.Insert(0, this);
        }

        // Finds a descendant by a path of names such as "a/b/c", active or not.
        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
