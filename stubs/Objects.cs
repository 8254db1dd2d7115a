// Stand-in for the Unity engine's objects, components and behaviours, written from what this game's
// scripts call: it is not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Object {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // Unity's rule: a destroyed object equals null and is false.
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        // At the end of the frame.
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
        public static void DestroyImmediate(Object obj) => obj.Kill();
        internal virtual void Kill() => destroyed = true;

        public static Object[] FindObjectsOfType(Type type) =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).Where(type.IsInstanceOfType).ToArray();

        // A deep copy; fields that point inside the original hierarchy are pointed at the copies.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Copy(original, null, copies);
            foreach (var component in copies.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object o && copies.TryGetValue(o, out var target)) field.SetValue(component, target);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Sync();
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
            var go = (GameObject)original.MemberwiseClone();
            copies[original] = go;
            go.components = new List<Component>();
            foreach (var component in original.components) {
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = go;
                copies[component] = copy;
                go.components.Add(copy);
                if (copy is MonoBehaviour behaviour) behaviour.on = behaviour.started = false;
            }
            go.transform = (Transform)copies[original.transform];
            go.transform.children = new List<Transform>();
            go.transform.Attach(parent);
            Engine.objects.Add(go);
            foreach (var child in original.transform.children) Copy(child.gameObject, go.transform, copies);
            return go;
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public int layer;
        bool activeSelf = true;

        public GameObject(string name) {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        // Inactive parents hide their children.
        public bool activeInHierarchy => activeSelf && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            activeSelf = value;
            Engine.Sync();
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() {
            // No Awake is sent here. Unity calls Awake on a new script at once, while this stub
            // only sends OnEnable through Sync, and Start on the next Step.
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Sync();
            return component;
        }

        /// <summary>
        /// Matches the whole name only. Unity's Find also reads a name containing "/" as a path
        /// through parents.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal override void Kill() {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.Kill();
            // OnDisable is sent but never OnDestroy, which Unity sends when an object is
            // destroyed.
            foreach (var behaviour in components.OfType<MonoBehaviour>()) behaviour.Turn(false);
            transform.Attach(null);
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal override void Kill() {
            (this as MonoBehaviour)?.Turn(false);
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component {
        bool isEnabled = true;

        public bool enabled {
            get => isEnabled;
            set { isEnabled = value; Engine.Sync(); }
        }
    }

    public class MonoBehaviour : Behaviour {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        // on: enabled on an active object (OnEnable has run); started: Start has run.
        internal bool on, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.now + time));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);

        // Calls a message such as Update, if the script has it, as Unity does.
        internal void Call(string message, params object[] args) {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal void Turn(bool value) {
            if (on == value) return;
            on = value;
            Call(value ? "OnEnable" : "OnDisable");
        }
    }

    public class Transform : Component {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position {
            get => parent ? parent.rotation * Vector3.Scale(parent.lossyScale, localPosition) + parent.position : localPosition;
            set => localPosition = parent ? Vector3.Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale) : value;
        }

        public Quaternion rotation {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;

        // Keeps the world position, rotation and scale.
        public void SetParent(Transform newParent) {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            Attach(newParent);
            position = worldPosition;
            rotation = worldRotation;
            localScale = newParent ? Vector3.Divide(worldScale, newParent.lossyScale) : worldScale;
            Engine.Sync();
        }

        internal void Attach(Transform newParent) {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }
}
