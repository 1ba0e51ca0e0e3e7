// Stand-in for the Unity engine (not the engine): the player loop, cloning and destroying.
// One Step is one fixed step of Time.fixedDeltaTime.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<Component> components = new List<Component>();

        private static readonly string[] messages = { "Awake", "Start", "FixedUpdate" };

        private static readonly Dictionary<Type, MethodInfo[]> methods = new Dictionary<Type, MethodInfo[]>();

        internal static int steps;

        // Awake once, then Start once, then FixedUpdate, on each enabled behaviour whose object is
        // active in the hierarchy, in creation order; what a step creates joins at the next step.
        public static void Step()
        {
            steps++;
            components.RemoveAll(c => c.destroyed);
            MonoBehaviour[] live = components.OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour b in live)
            {
                // Awake waits for the next Step and needs the behaviour enabled here, unlike
                // Unity, which calls it during Instantiate or AddComponent on an active object
                // even when the script is disabled.
                if (!b.awoken && Runs(b))
                {
                    b.awoken = true;
                    Send(b, 0);
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, 1);
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.started && Runs(b))
                {
                    Send(b, 2);
                }
            }
        }

        // A new start of the program: every object leaves the world and the clock starts again.
        public static void NewScene()
        {
            foreach (Component c in components.ToArray())
            {
                Remove(c.gameObject);
            }
            components.Clear();
            steps = 0;
            Resources.Clear();
            Input.heldKeys.Clear();
        }

        private static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        private static void Send(MonoBehaviour b, int message)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue(type, out MethodInfo[] found))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                found = messages.Select(m => type.GetMethod(m, flags, null, Type.EmptyTypes, null)).ToArray();
                methods[type] = found;
            }
            // An exception ends the whole step here, unlike Unity, which logs it and goes on with
            // the other behaviours.
            found[message]?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Remove(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Remove(child.gameObject);
            }
            go.transform.SetParent(null);
        }

        // Clones the object's whole GameObject with its children; fields that the engine
        // serializes are copied, and references inside the clone point at the clone's own parts.
        internal static Object Clone(Object original, (Vector3 position, Quaternion rotation)? pose)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            if (pose != null)
            {
                Vector3 offset = pose.Value.position - source.transform.position;
                foreach (Object o in map.Values)
                {
                    if (o is Transform t)
                    {
                        t.position += offset;
                    }
                }
                // Only the root turns: children are shifted by the same offset but neither turn
                // nor swing round it, unlike Unity, where they turn with their parent.
                copy.transform.rotation = pose.Value.rotation;
            }
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            copy.SetActive(source.activeSelf);
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.SetParent(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.AddComponent(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    Type fieldType = field.FieldType;
                    object value = field.GetValue(from);
                    if (fieldType.IsArray)
                    {
                        Array array = (Array)(value as Array)?.Clone();
                        for (int i = 0; array != null && i < array.Length; i++)
                        {
                            array.SetValue(Remap(array.GetValue(i), map), i);
                        }
                        field.SetValue(to, array);
                    }
                    else if (fieldType.IsValueType || fieldType == typeof(string) || typeof(Object).IsAssignableFrom(fieldType))
                    {
                        field.SetValue(to, Remap(value, map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
            => value is Object o && map.TryGetValue(o, out Object copy) ? copy : value;
    }
}
