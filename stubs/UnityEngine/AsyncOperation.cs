// Stand-in for UnityEngine.AsyncOperation (Unity engine): an operation that ends on a later frame.
using System;
using System.Collections.Concurrent;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private static readonly ConcurrentQueue<AsyncOperation> s_Finished = new ConcurrentQueue<AsyncOperation>();

        private Action<AsyncOperation> m_Completed;

        public bool isDone { get; private set; }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove
            {
                m_Completed -= value;
            }
        }

        // Stand-in side, any thread: the operation ends at the start of the next frame, on the loop's thread.
        internal void Complete()
        {
            s_Finished.Enqueue(this);
        }

        internal static void ApplyFinished()
        {
            AsyncOperation operation;
            while (s_Finished.TryDequeue(out operation))
            {
                operation.SetDone();
            }
        }

        // Loop thread: ends the operation now.
        internal void SetDone()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            if (handlers != null)
            {
                try
                {
                    handlers(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
