// Stand-in for the Unity player loop (Unity engine): the host runs frames of the simulated clock with Step/Run.
using System;
using UnityEngine.Internal;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30f;

        // Raised once a frame after Update and coroutines (tweens and animators advance here).
        public static event Action Ticked;

        // Raised by Reset before anything is destroyed, so other stand-ins can drop their state.
        public static event Action Resetting;

        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            AsyncOperation.ApplyFinished();
            SceneManager.ApplyPending();
            Lifecycle.RunStarts();
            Lifecycle.RunUpdate(Messages.Update);
            Scheduler.RunUpdatePhase();
            Raise(Ticked);
            Lifecycle.RunUpdate(Messages.LateUpdate);
            Scheduler.RunEndOfFrame();
            Lifecycle.ProcessPendingDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
            for (int i = 0; i < frames; i++)
            {
                Step(FrameTime);
            }
        }

        public static void Reset()
        {
            Raise(Resetting);
            Scheduler.Clear();
            SceneManager.ResetAll();
            Lifecycle.Clear();
            ObjectRegistry.Clear();
            Resources.ClearCache();
            PlayerPrefs.ForgetLoaded();
            Input.ResetInput();
            Time.ResetClock();
        }

        private static void Raise(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
