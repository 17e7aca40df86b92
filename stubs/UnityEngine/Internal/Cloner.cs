// Stand-in for Unity's Object.Instantiate (Unity engine): clones hierarchies, copying serialized data and remapping inner references.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.Internal
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNullOrDestroyed(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            // Only GameObjects and components are handled: for any other Object, component is null
            // and this line throws, while Unity's Instantiate also clones other objects such as
            // ScriptableObjects.
            GameObject source = (object)go != null ? go : component.gameObject;
            GameObject clone;
            Lifecycle.s_Suspended++;
            try
            {
                clone = CreateTree(source, map);
                clone.m_Name = source.m_Name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        Serializer.CopyFields(pair.Key, pair.Value, map);
                        if (pair.Value.GetType().Assembly != Serializer.StubsAssembly)
                        {
                            Serializer.FillDefaults(pair.Value);
                        }
                    }
                }
                if (parent != null)
                {
                    clone.m_Transform.SetParent(parent, false);
                }
                else
                {
                    SceneData scene = SceneManager.ActiveOrDefault();
                    clone.m_Scene = scene;
                    scene.roots.Add(clone);
                }
                if (setPose)
                {
                    clone.m_Transform.position = position;
                    clone.m_Transform.rotation = rotation;
                }
            }
            finally
            {
                Lifecycle.s_Suspended--;
            }
            if (Lifecycle.s_Suspended == 0 && clone.activeInHierarchy)
            {
                List<GameObject> objects = new List<GameObject>();
                clone.m_Transform.CollectSubtree(objects);
                Lifecycle.ActivateAll(objects);
            }
            return (object)go != null ? clone : map[component];
        }

        private static GameObject CreateTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.m_Name, false);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = clone;
            RectTransform from = source.m_Transform;
            RectTransform to = clone.m_Transform;
            map[from] = to;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            to.m_AnchorMin = from.m_AnchorMin;
            to.m_AnchorMax = from.m_AnchorMax;
            to.m_Pivot = from.m_Pivot;
            to.m_SizeDelta = from.m_SizeDelta;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = clone;
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                }
                clone.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in from.m_Children)
            {
                if (child.m_GameObject.m_Destroyed)
                {
                    continue;
                }
                GameObject childClone = CreateTree(child.m_GameObject, map);
                childClone.m_Transform.m_Parent = to;
                to.m_Children.Add(childClone.m_Transform);
            }
            return clone;
        }
    }
}
