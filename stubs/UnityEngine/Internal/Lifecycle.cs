// Stand-in for Unity's object lifecycle (Unity engine): Awake/Start/Update/OnDestroy as Unity runs them, and which behaviours are enabled.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Internal
{
    internal static class Lifecycle
    {
        // > 0 while a scene builder runs or a hierarchy is being cloned: Awake waits.
        internal static int s_Suspended;

        // > 0 while ObjectRegistry.CreateAsset runs: the new GameObject is an asset, outside every scene.
        internal static int s_AssetBuild;

        private static readonly List<Object> s_PendingDestroy = new List<Object>();

        internal static void OnComponentAdded(Component component)
        {
            Behaviour b = component as Behaviour;
            GameObject go = component.m_GameObject;
            if (b == null || s_Suspended > 0 || !go.isLive || !go.activeInHierarchy)
            {
                return;
            }
            Activate(b);
        }

        private static void Activate(Behaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                ObjectRegistry.s_Behaviours.Add(b);
                Messages.Send(b, Messages.Awake);
            }
            if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (b.m_Enabled)
            {
                // Enabling only sets this flag, and no OnEnable message is sent in this stub,
                // while Unity calls OnEnable right after Awake and again on each later enable.
                b.m_EnableCalled = true;
            }
        }

        private static void Deactivate(Behaviour b)
        {
            // No OnDisable message is sent here either, while Unity calls OnDisable on an enabled
            // behaviour when it is disabled, deactivated or destroyed, before any OnDestroy.
            b.m_EnableCalled = false;
        }

        private static void CollectActiveSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children)
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    CollectActiveSubtree(child, list);
                }
            }
        }

        internal static void OnActiveInHierarchyChanged(GameObject go, bool nowActive)
        {
            if (!go.isLive || (nowActive && s_Suspended > 0))
            {
                return;
            }
            List<GameObject> affected = new List<GameObject>();
            CollectActiveSubtree(go.m_Transform, affected);
            if (nowActive)
            {
                ActivateAll(affected);
                return;
            }
            foreach (GameObject g in affected)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || b.m_Destroyed)
                    {
                        continue;
                    }
                    Deactivate(b);
                    if (b is MonoBehaviour)
                    {
                        Scheduler.StopAll((MonoBehaviour)b);
                    }
                }
            }
        }

        // Awake (if needed) and enabling for every behaviour of these objects that is now active, in order.
        internal static void ActivateAll(List<GameObject> objects)
        {
            foreach (GameObject g in objects)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.m_Destroyed && g.isLive && g.activeInHierarchy)
                    {
                        Activate(b);
                    }
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (b.m_Destroyed || (object)go == null || !go.isLive || !go.activeInHierarchy)
            {
                return;
            }
            if (b.m_Enabled)
            {
                if (s_Suspended == 0 || b.m_Awoken)
                {
                    Activate(b);
                }
            }
            else
            {
                Deactivate(b);
            }
        }

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Behaviour b in ObjectRegistry.s_Behaviours.ToArray())
                {
                    if (b.m_Started || !b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    b.m_Started = true;
                    any = true;
                    IEnumerator routine = Messages.Send(b, Messages.Start) as IEnumerator;
                    if (routine != null && b is MonoBehaviour && !b.m_Destroyed)
                    {
                        ((MonoBehaviour)b).StartCoroutine(routine);
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        internal static void RunUpdate(int message)
        {
            foreach (Behaviour b in ObjectRegistry.s_Behaviours.ToArray())
            {
                if (b.m_Started && b.isActiveAndEnabled && Messages.Has(b, message))
                {
                    Messages.Send(b, message);
                }
            }
        }

        internal static void SendQuit()
        {
            foreach (Behaviour b in ObjectRegistry.s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed)
                {
                    Messages.Send(b, Messages.OnApplicationQuit);
                }
            }
        }

        internal static void MarkForDestroy(Object obj)
        {
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            if (obj.m_MarkedForDestroy)
            {
                return;
            }
            obj.m_MarkedForDestroy = true;
            s_PendingDestroy.Add(obj);
        }

        internal static void ProcessPendingDestroys()
        {
            for (int guard = 0; guard < 100 && s_PendingDestroy.Count > 0; guard++)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    if (!obj.m_Destroyed)
                    {
                        DestroyNow(obj);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject)
            {
                DestroyGameObject((GameObject)obj);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component)
            {
                DestroyComponent((Component)obj);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                Deactivate(b);
                if (b is MonoBehaviour)
                {
                    Scheduler.StopAll((MonoBehaviour)b);
                    Scheduler.CancelInvokes((MonoBehaviour)b);
                }
                if (b.m_Awoken)
                {
                    b.m_Awoken = false;
                    Messages.Send(b, Messages.OnDestroy);
                }
                ObjectRegistry.s_Behaviours.Remove(b);
            }
            c.m_Destroyed = true;
            if ((object)c.m_GameObject != null)
            {
                c.m_GameObject.m_Components.Remove(c);
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            List<GameObject> subtree = new List<GameObject>();
            go.m_Transform.CollectSubtree(subtree);
            if (go.isLive)
            {
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        Behaviour b = c as Behaviour;
                        if (b != null && !b.m_Destroyed)
                        {
                            Deactivate(b);
                            if (b is MonoBehaviour)
                            {
                                Scheduler.StopAll((MonoBehaviour)b);
                            }
                        }
                    }
                }
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        Behaviour b = c as Behaviour;
                        if (b != null && !b.m_Destroyed && b.m_Awoken)
                        {
                            b.m_Awoken = false;
                            Messages.Send(b, Messages.OnDestroy);
                        }
                    }
                }
            }
            if (go.m_Destroyed)
            {
                return;
            }
            Transform t = go.m_Transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
            }
            else if (go.m_Scene != null)
            {
                go.m_Scene.roots.Remove(go);
            }
            subtree.Clear();
            t.CollectSubtree(subtree);
            foreach (GameObject g in subtree)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components)
                {
                    Behaviour b = c as Behaviour;
                    if (b != null)
                    {
                        ObjectRegistry.s_Behaviours.Remove(b);
                    }
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour)
                    {
                        Scheduler.StopAll((MonoBehaviour)c);
                        Scheduler.CancelInvokes((MonoBehaviour)c);
                    }
                }
                ObjectRegistry.Unregister(g);
            }
        }

        internal static void Clear()
        {
            s_PendingDestroy.Clear();
            s_Suspended = 0;
            s_AssetBuild = 0;
        }
    }
}
