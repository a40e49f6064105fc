// Part of the stand-in for the Unity player loop: the registry of live objects and their lifecycle messages (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the registries of live GameObjects and MonoBehaviours and drives their lifecycle
    /// messages through Messages.Send. Sync matches a behaviour's Awake/OnEnable/OnDisable state to
    /// its object's activeInHierarchy and enabled flag; while s_Loading is above zero it does
    /// nothing, and EndLoading then syncs the registered behaviours at once. ActiveChanged carries
    /// a change down through the children that are active themselves. Destroying a GameObject marks
    /// its whole tree, sends OnDisable across the tree before any OnDestroy, then unlinks the tree
    /// from its parent and from the registry. Timed destroys wait in s_PendingDestroys until
    /// RunPendingDestroys finds them due. In each frame the host calls RunStarts before RunMessage,
    /// so Update-style messages reach only behaviours that are live and started.
    /// </summary>
    internal static class Lifecycle
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroys = new List<KeyValuePair<Object, double>>();

        // While a scene is being built, Awake/OnEnable wait until all its objects exist (as in a loaded scene).
        internal static int s_Loading;

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void Register(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
            Sync(mb);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's state.
        internal static void Sync(MonoBehaviour mb)
        {
            if (s_Loading > 0 || mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            if (go == null) return;
            bool active = !mb.m_Destroying && go.activeInHierarchy;
            bool awoke = false;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = awoke = true;
                Messages.Send(mb, "Awake", null);
                if (mb.m_Destroyed) return;
                active = !mb.m_Destroying && go.activeInHierarchy;
            }
            bool want = active && mb.m_Enabled && mb.m_Awoken;
            if (want != mb.m_Live)
            {
                mb.m_Live = want;
                Messages.Send(mb, want ? "OnEnable" : "OnDisable", null);
            }
            // As the player does, each script gets OnApplicationPause(false) once after its Awake.
            if (awoke && !mb.m_Destroyed) Messages.Send(mb, "OnApplicationPause", false);
        }

        internal static void SyncObject(GameObject go)
        {
            if (s_Loading > 0) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (!active) Scheduler.StopAll(mb);
                Sync(mb);
            }
        }

        // Called when go's activeInHierarchy changed: cascades through the children that follow it.
        internal static void ActiveChanged(GameObject go)
        {
            List<GameObject> nodes = new List<GameObject>();
            Collect(go, nodes, true);
            foreach (GameObject n in nodes)
                if (!n.m_Destroyed) SyncObject(n);
        }

        static void Collect(GameObject go, List<GameObject> nodes, bool root)
        {
            if (!root && !go.m_ActiveSelf) return;
            nodes.Add(go);
            foreach (Transform child in go.transform.m_Children)
                Collect(child.gameObject, nodes, false);
        }

        internal static void EndLoading()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray()) Sync(mb);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
        }

        internal static void RunPendingDestroys()
        {
            if (s_PendingDestroys.Count == 0) return;
            List<Object> due = new List<Object>();
            for (int i = 0; i < s_PendingDestroys.Count; i++)
            {
                if (s_PendingDestroys[i].Value <= Time.s_Time + 1e-6)
                {
                    due.Add(s_PendingDestroys[i].Key);
                    s_PendingDestroys.RemoveAt(i--);
                }
            }
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            Component c = obj as Component;
            if (c == null) { obj.m_Destroyed = true; return; }
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) EndBehaviour(mb, true);
            else c.m_Destroyed = true;
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> nodes = new List<GameObject>();
            CollectAll(go, nodes);
            foreach (GameObject n in nodes) n.m_Destroying = true;
            // OnDisable for the whole tree first, then OnDestroy.
            foreach (GameObject n in nodes)
                foreach (Component c in n.m_Components.ToArray())
                    if (c is MonoBehaviour) EndBehaviour((MonoBehaviour)c, false);
            foreach (GameObject n in nodes)
                foreach (Component c in n.m_Components.ToArray())
                {
                    if (c is MonoBehaviour) EndBehaviour((MonoBehaviour)c, true);
                    else c.m_Destroyed = true;
                }
            Transform parent = go.transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.transform);
            go.transform.m_Parent = null;
            foreach (GameObject n in nodes)
            {
                n.m_Destroyed = true;
                s_Objects.Remove(n);
            }
        }

        static void CollectAll(GameObject go, List<GameObject> nodes)
        {
            nodes.Add(go);
            foreach (Transform child in go.transform.m_Children.ToArray())
                CollectAll(child.gameObject, nodes);
        }

        // Sends OnDisable (and, when destroy is set, OnDestroy) and drops the behaviour's coroutines and invokes.
        static void EndBehaviour(MonoBehaviour mb, bool destroy)
        {
            if (mb.m_Destroyed) return;
            mb.m_Destroying = true;
            Scheduler.StopAll(mb);
            if (mb.m_Live)
            {
                mb.m_Live = false;
                Messages.Send(mb, "OnDisable", null);
            }
            if (!destroy) return;
            Invoker.Cancel(mb, null);
            if (mb.m_Awoken) Messages.Send(mb, "OnDestroy", null);
            Scheduler.StopAll(mb);
            mb.m_Destroyed = true;
            s_Behaviours.Remove(mb);
        }

        // Takes a tree out of the scene (a prefab asset): no messages, not found, not destroyed with the scene.
        internal static void MakeAsset(GameObject go)
        {
            List<GameObject> nodes = new List<GameObject>();
            CollectAll(go, nodes);
            foreach (GameObject n in nodes) n.m_IsAsset = true;
            foreach (GameObject n in nodes)
            {
                foreach (Component c in n.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    Scheduler.StopAll(mb);
                    Invoker.Cancel(mb, null);
                    Sync(mb);
                    s_Behaviours.Remove(mb);
                }
                s_Objects.Remove(n);
            }
        }

        internal static Object[] FindObjects(Type type, bool firstOnly)
        {
            List<Object> result = new List<Object>();
            bool wantGo = typeof(GameObject).IsAssignableFrom(type);
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (wantGo) result.Add(go);
                else
                    foreach (Component c in go.m_Components)
                        if (type.IsInstanceOfType(c) && !c.m_Destroyed) { result.Add(c); if (firstOnly) break; }
                if (firstOnly && result.Count > 0) break;
            }
            return result.ToArray();
        }

        // --- the frame ---

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Live || mb.m_Started || mb.m_Destroyed) continue;
                mb.m_Started = true;
                object result;
                if (Messages.Send(mb, "Start", null, out result) && result is IEnumerator && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                    Scheduler.Start(mb, (IEnumerator)result, null);
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Live || !mb.m_Started || mb.m_Destroyed) continue;
                if (Messages.Has(mb, name)) Messages.Send(mb, name, null);
            }
        }

        // Sends a message with an argument to every live behaviour (OnApplicationPause, OnLevelWasLoaded...).
        internal static void Broadcast(string name, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Awoken || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) continue;
                Messages.Send(mb, name, arg);
            }
        }

        internal static void Reset()
        {
            s_Loading = 0;
            s_PendingDestroys.Clear();
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
        }
    }
}
