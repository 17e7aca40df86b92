// Stand-in for UnityEngine.AsyncOperation (Unity engine): an operation that ends on a later frame.
using System.Collections.Concurrent;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private static readonly ConcurrentQueue<AsyncOperation> s_Finished = new ConcurrentQueue<AsyncOperation>();

        public bool isDone { get; private set; }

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
            isDone = true;
        }
    }
}
