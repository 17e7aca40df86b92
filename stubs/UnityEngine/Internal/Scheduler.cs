// Stand-in for Unity's coroutine and Invoke scheduler (Unity engine): resumes coroutines on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Internal
{
    internal enum WaitKind
    {
        Frame,
        Seconds,
        EndOfFrame,
        Coroutine,
        Custom,
        AsyncOperation
    }

    internal static class Scheduler
    {
        private const double TimeEpsilon = 1E-05;

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public double time;
            public int frame;
        }

        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static bool s_InEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Owner == (object)owner)
                {
                    Finish(co);
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            if (co.m_Finished)
            {
                return;
            }
            co.m_Finished = true;
            co.m_Stack.Clear();
            s_Running.Remove(co);
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine waiter in waiters)
            {
                if (!waiter.m_Finished && waiter.m_Wait == WaitKind.Coroutine && waiter.m_WaitTarget == co)
                {
                    Advance(waiter);
                }
            }
        }

        // Runs the coroutine until its next yield and records what it waits for.
        private static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.m_Finished)
                {
                    return;
                }
                // Before each resume, only the owner's destruction is checked here. Unity also
                // ends a behaviour's coroutines when its GameObject is deactivated, and this check
                // does not cover that.
                if (co.m_Owner.m_Destroyed)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Finished)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                co.m_YieldFrame = Time.frameCount;
                co.m_WaitTarget = yielded;
                if (yielded == null)
                {
                    co.m_Wait = WaitKind.Frame;
                    return;
                }
                if (yielded is WaitForSeconds)
                {
                    co.m_Wait = WaitKind.Seconds;
                    co.m_WaitTime = Time.s_Time + ((WaitForSeconds)yielded).m_Seconds;
                    return;
                }
                if (yielded is WaitForEndOfFrame)
                {
                    co.m_Wait = WaitKind.EndOfFrame;
                    co.m_YieldFrame = s_InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                    return;
                }
                Coroutine other = yielded as Coroutine;
                if (other != null)
                {
                    if (other.m_Finished)
                    {
                        continue;
                    }
                    co.m_Wait = WaitKind.Coroutine;
                    other.m_Waiters.Add(co);
                    return;
                }
                AsyncOperation operation = yielded as AsyncOperation;
                if (operation != null)
                {
                    if (operation.isDone)
                    {
                        continue;
                    }
                    co.m_Wait = WaitKind.AsyncOperation;
                    return;
                }
                CustomYieldInstruction custom = yielded as CustomYieldInstruction;
                if (custom != null)
                {
                    if (!KeepWaiting(co, custom))
                    {
                        if (co.m_Finished)
                        {
                            return;
                        }
                        continue;
                    }
                    co.m_Wait = WaitKind.Custom;
                    return;
                }
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = WaitKind.Frame;
                return;
            }
        }

        private static bool KeepWaiting(Coroutine co, CustomYieldInstruction custom)
        {
            try
            {
                return custom.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(co);
                return false;
            }
        }

        private static bool IsReady(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case WaitKind.Frame:
                    return Time.frameCount > co.m_YieldFrame;
                case WaitKind.Seconds:
                    return Time.frameCount > co.m_YieldFrame && Time.s_Time + TimeEpsilon >= co.m_WaitTime;
                case WaitKind.Coroutine:
                    return ((Coroutine)co.m_WaitTarget).m_Finished;
                case WaitKind.AsyncOperation:
                    return ((AsyncOperation)co.m_WaitTarget).isDone;
                case WaitKind.Custom:
                    return Time.frameCount > co.m_YieldFrame && !KeepWaiting(co, (CustomYieldInstruction)co.m_WaitTarget);
                default:
                    return false;
            }
        }

        internal static void RunUpdatePhase()
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (!co.m_Finished && co.m_Wait != WaitKind.EndOfFrame && IsReady(co) && !co.m_Finished)
                {
                    Advance(co);
                }
            }
            foreach (InvokeEntry entry in s_Invokes.ToArray())
            {
                if (entry.frame >= Time.frameCount || Time.s_Time + TimeEpsilon < entry.time)
                {
                    continue;
                }
                s_Invokes.Remove(entry);
                if (entry.owner.m_Destroyed)
                {
                    continue;
                }
                MethodInfo method = Messages.FindMethod(entry.owner.GetType(), entry.methodName);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.methodName + " couldn't be called.");
                    continue;
                }
                Messages.Call(entry.owner, method);
            }
        }

        internal static void RunEndOfFrame()
        {
            s_InEndOfFrame = true;
            try
            {
                foreach (Coroutine co in s_Running.ToArray())
                {
                    if (!co.m_Finished && co.m_Wait == WaitKind.EndOfFrame && co.m_YieldFrame <= Time.frameCount)
                    {
                        Advance(co);
                    }
                }
            }
            finally
            {
                s_InEndOfFrame = false;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, time = Time.s_Time + time, frame = Time.frameCount });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            s_Invokes.RemoveAll(entry => entry.owner == (object)owner);
        }

        internal static void Clear()
        {
            foreach (Coroutine co in s_Running)
            {
                co.m_Finished = true;
            }
            s_Running.Clear();
            s_Invokes.Clear();
            s_InEndOfFrame = false;
        }
    }
}
