// The Player's stand-in for Unity's scene files: builds scene objects and fills their serialized references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// A scene builder creates roots and templates and sets fields through Set. WireAll then fills
    /// every serialized field still left empty: Unity objects are shared from roots, found on
    /// ancestors, loaded as assets or created as children and templates. Collections and
    /// serializable classes are filled element by element. All templates are destroyed when the
    /// scene of the first root unloads.
    /// </summary>
    public class SceneKit
    {
        /// <summary>
        /// Caps how deep created objects and serializable classes nest, so a type that references
        /// its own type cannot recurse forever.
        /// </summary>
        private const int MaxDepth = 6;
        /// <summary>
        /// DeclaredOnly makes each step of a base-type walk see only that type's own fields.
        /// SerializedFields and FindField climb BaseType themselves.
        /// </summary>
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Array fields whose users index a fixed number of elements.
        public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();

        // GameObject prefab fields and the component their users get from the clone.
        public static readonly Dictionary<string, Type> PrefabComponents = new Dictionary<string, Type>();

        /// <summary>
        /// These are the shared objects that MakeObject hands to every field of a matching type.
        /// </summary>
        private readonly List<Component> roots = new List<Component>();
        /// <summary>
        /// pendingTemplates holds templates made before WireAll and waiting to be wired. templates
        /// holds all of them, for destruction on unload.
        /// </summary>
        private readonly List<Component> pendingTemplates = new List<Component>();
        private readonly List<Component> templates = new List<Component>();
        /// <summary>
        /// Set once WireAll starts, so any template created during wiring is wired at once instead
        /// of queued.
        /// </summary>
        private bool wiring;

        // An object the scene holds at its root, shared by every field of its type.
        public T Root<T>(string name = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            // A fresh GameObject already has a Transform, so asking for Transform reuses it
            // instead of adding a second.
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            roots.Add(component);
            return component;
        }

        // A child object, in the scene or in the prefab of its parent.
        public static T Child<T>(Component parent, string name = null) where T : Component
        {
            return (T)Child(parent, typeof(T), name ?? typeof(T).Name);
        }

        private static Component Child(Component parent, Type type, string name)
        {
            // A parent in a valid scene gets a scene child. A parent that is a prefab asset gets
            // an asset child, so the whole prefab stays outside every scene.
            GameObject go = parent.gameObject.scene.IsValid() ? new GameObject(name) : UnityEngine.Internal.ObjectRegistry.CreateAsset(name);
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent(type) ?? go.AddComponent(type);
        }

        // A prefab: an asset outside every scene, awoken only in its clones.
        public T Template<T>(string name = null) where T : Component
        {
            return (T)Template(typeof(T), name);
        }

        public Component Template(Type type, string name = null)
        {
            GameObject go = UnityEngine.Internal.ObjectRegistry.CreateAsset(name ?? type.Name);
            Component component = go.GetComponent(type) ?? go.AddComponent(type);
            templates.Add(component);
            // Templates are wired at depth 1, one level below roots, so their nested creation
            // stops one level sooner.
            if (wiring)
            {
                WireTree(component, 1);
            }
            else
            {
                pendingTemplates.Add(component);
            }
            return component;
        }

        public static void Set(object target, string field, object value)
        {
            FieldInfo info = FindField(target.GetType(), field);
            if (info == null)
            {
                // Set fails loudly on a misspelt name, searching private and base-class fields
                // first.
                throw new ArgumentException(target.GetType().Name + " has no field " + field);
            }
            info.SetValue(target, value);
        }

        public static object Get(object target, string field)
        {
            // Unlike Set, a missing name here throws NullReferenceException, because FindField
            // returns null.
            return FindField(target.GetType(), field).GetValue(target);
        }

        // Fills what the builder left empty in every object of the scene.
        public void WireAll()
        {
            wiring = true;
            foreach (Component root in roots.ToArray())
            {
                // WireAll expects at least one Root, since roots[0] gives the scene whose unload
                // destroys the templates.
                WireTree(root, 0);
            }
            foreach (Component template in pendingTemplates)
            {
                WireTree(template, 1);
            }

            // The scene's prefabs are unloaded with it, as Unity does.
            Scene scene = roots[0].gameObject.scene;
            UnityAction<Scene> unloaded = null;
            // The handler removes itself on the first unload of this scene, so the templates are
            // destroyed exactly once.
            unloaded = s =>
            {
                if (s.Equals(scene))
                {
                    SceneManager.sceneUnloaded -= unloaded;
                    templates.ForEach(t => UnityEngine.Object.Destroy(t.gameObject));
                }
            };
            SceneManager.sceneUnloaded += unloaded;
        }

        private void WireTree(Component top, int depth)
        {
            // The true argument includes inactive descendants, so every component of the tree is
            // filled.
            foreach (Component component in top.GetComponentsInChildren<Component>(true))
            {
                Wire(component, depth);
            }
        }

        private void Wire(Component component, int depth)
        {
            if (component == null || component is Transform)
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                object value = field.GetValue(component);
                object filled = Fill(component, field.FieldType, field.Name, value, depth);
                // A field is written back only when Fill produced a different object, so values
                // that the builder set stay untouched.
                if (!ReferenceEquals(filled, value))
                {
                    field.SetValue(component, filled);
                }
            }
        }

        /// <summary>
        /// Fill keeps live Unity objects and makes missing ones. It turns a null string into "" and
        /// fills arrays and lists element by element. It creates null UnityEvents and serializable
        /// classes. Numbers, enums and structs come back unchanged.
        /// </summary>
        private object Fill(Component owner, Type type, string name, object value, int depth)
        {
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                // The != null check uses Unity's overloaded comparison, so a destroyed object
                // counts as empty and is replaced.
                if (value is UnityEngine.Object unityObject && unityObject != null)
                {
                    return value;
                }
                return MakeObject(owner, type, name, depth);
            }
            if (type == typeof(string))
            {
                return value ?? "";
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                var array = value as Array;
                int length;
                // A null or empty array takes its length from ArrayLengths, keyed
                // "OwnerType.field". An entry of 4 yields four elements, each filled under the
                // names field0 to field3.
                if ((array == null || array.Length == 0) && ArrayLengths.TryGetValue(owner.GetType().Name + "." + name, out length))
                {
                    array = Array.CreateInstance(element, length);
                }
                array = array ?? Array.CreateInstance(element, 0);
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Fill(owner, element, name + i, array.GetValue(i), depth), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A null list becomes an empty one. Existing elements are filled, but the list
                // never grows.
                var list = (IList)(value ?? Activator.CreateInstance(type));
                Type element = type.GetGenericArguments()[0];
                for (int i = 0; i < list.Count; i++)
                {
                    list[i] = Fill(owner, element, name + i, list[i], depth);
                }
                return list;
            }
            if (value == null && (typeof(UnityEventBase).IsAssignableFrom(type) || IsSerializableClass(type)))
            {
                value = Activator.CreateInstance(type, true);
                // Nested fields go one level deeper each time. At MaxDepth the instance keeps its
                // constructor defaults.
                if (IsSerializableClass(type) && depth < MaxDepth)
                {
                    foreach (FieldInfo field in SerializedFields(type))
                    {
                        field.SetValue(value, Fill(owner, field.FieldType, field.Name, field.GetValue(value), depth + 1));
                    }
                }
            }
            return value;
        }

        private object MakeObject(Component owner, Type type, string name, int depth)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // ScriptableObjects come from Assets, so every field of one type shares the same
                // asset.
                return Assets.Get(type);
            }
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                // Art: a blank placeholder named after what it shows.
                var art = (UnityEngine.Object)Activator.CreateInstance(type, true);
                // For example, a sprite field named icon gets a blank sprite named "icon", which
                // `show` prints as [icon].
                art.name = name;
                return art;
            }
            if (type.IsAbstract || type.IsInterface)
            {
                return null;
            }
            if (type != typeof(GameObject) && type != typeof(Transform) && type != typeof(RectTransform))
            {
                // First the scene's roots are searched, then the owner and its ancestors. A field
                // of a type the parent carries therefore gets the parent's component.
                Component shared = roots.FirstOrDefault(r => r != null && type.IsAssignableFrom(r.GetType()));
                if (shared != null)
                {
                    return shared;
                }
                for (Transform t = owner.transform; t != null; t = t.parent)
                {
                    Component ancestor = t.GetComponent(type);
                    if (ancestor != null)
                    {
                        return ancestor;
                    }
                }
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            // A field whose name contains "prefab" or "template", in any case, gets a template.
            // For a GameObject field, the component is looked up in PrefabComponents under
            // "OwnerType.field", or RectTransform when there is none.
            if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("template", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                if (type == typeof(GameObject))
                {
                    Type component;
                    PrefabComponents.TryGetValue(owner.GetType().Name + "." + name, out component);
                    return Template(component ?? typeof(RectTransform), name).gameObject;
                }
                return Template(type, name);
            }
            if (type == typeof(GameObject))
            {
                // Any other GameObject field gets a new child named after the field.
                return Child<Transform>(owner, name).gameObject;
            }
            Component made = Child(owner, type, name);
            if (made is Selectable && made.GetComponent<Graphic>() == null)
            {
                // A new Selectable gets an Image so it has a graphic to show and to receive taps.
                made.gameObject.AddComponent<Image>();
            }
            // The new child is wired right away, because the WireTree walk that reached its owner
            // already listed its components before the child existed.
            Wire(made, depth + 1);
            return made;
        }

        private static bool IsSerializableClass(Type type)
        {
            // Only [Serializable] classes outside the System namespaces count, never strings,
            // arrays or delegates.
            return type.IsClass && type.IsSerializable && !type.IsArray && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace != "System" && !(type.Namespace ?? "").StartsWith("System.");
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // The walk stops at MonoBehaviour, so Unity's own base fields are never filled.
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                {
                    // Readonly and [NonSerialized] fields are skipped. Public fields and fields
                    // marked [SerializeField] are kept, as Unity serializes them.
                    if (field.IsInitOnly || field.IsNotSerialized)
                    {
                        continue;
                    }
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, InstanceFields);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }
    }

    // ScriptableObject assets the scenes reference: loaded from Resources where the game ships one, else blank.
    public static class Assets
    {
        /// <summary>
        /// Maps an asset type to its Resources path. Types without an entry always get a blank.
        /// </summary>
        public static readonly Dictionary<Type, string> Paths = new Dictionary<Type, string>();
        private static readonly Dictionary<Type, ScriptableObject> blanks = new Dictionary<Type, ScriptableObject>();

        public static ScriptableObject Get(Type type)
        {
            string path;
            if (Paths.TryGetValue(type, out path))
            {
                // A shipped asset is loaded again on every call. Only blanks are cached.
                var loaded = (ScriptableObject)Resources.Load(path, type);
                if (loaded != null)
                {
                    return loaded;
                }
            }
            ScriptableObject blank;
            // A cached blank is made again when it was destroyed, which Unity's null check reports
            // as null.
            if (!blanks.TryGetValue(type, out blank) || blank == null)
            {
                blank = ScriptableObject.CreateInstance(type);
                blank.name = type.Name;
                blanks[type] = blank;
            }
            return blank;
        }
    }
}
