// Stand-in for the Unity engine (not the engine): objects, components and the hierarchy.
// No renderer or physics; it keeps the state that the game sets and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceId;

        // Objects made at run time get negative ids, as in the engine.
        private readonly int instanceId = --lastInstanceId;

        internal bool destroyed;

        public virtual string name { get; set; }

        public override int GetHashCode() => instanceId;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        // A destroyed object compares equal to null and tests false.
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = a, aliveB = b;
            return aliveA && aliveB ? ReferenceEquals(a, b) : aliveA == aliveB;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original) => PlayerLoop.Clone(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)PlayerLoop.Clone(original, (position, rotation));

        /// <summary>
        /// Destroy takes effect at once in this stub, unlike Unity, which delays it until after the
        /// current update loop; a destroyed component leaves its object's list straight away.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                PlayerLoop.Remove(go);
            }
            else if (obj is Component component && component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        // Components of type T on objects active in the hierarchy, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Component
            => PlayerLoop.components.OfType<T>().Where(c => c && c.gameObject.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() where T : Component => owner.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        internal bool started;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// With no name given, the object is called "GameObject" here, unlike Unity, whose
        /// parameterless constructor names it "New Game Object".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// SetActive only sets the flag in this stub, unlike Unity, which also sends OnEnable or
        /// OnDisable to the object's behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            PlayerLoop.components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        // Positions are kept in world space: a parent's move doesn't carry its children.
        public Vector3 position { get; set; }

        public Quaternion rotation { get; set; }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            // Rodrigues' rotation of the position about the axis through point.
            Vector3 k = axis / axis.magnitude;
            Vector3 v = position - point;
            double a = angle * Math.PI / 180.0;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            float dot = k.x * v.x + k.y * v.y + k.z * v.z;
            Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            position = point + v * cos + cross * sin + k * (dot * (1f - cos));
        }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180.0 / Math.PI);
            float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180.0 / Math.PI);
            rotation = Quaternion.Euler(new Vector3(pitch, yaw, 0f));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
