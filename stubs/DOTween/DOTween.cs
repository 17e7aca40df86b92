// Stand-in for DG.Tweening.DOTween (DOTween): creates tweens and runs them on the engine clock (EngineLoop.Ticked); an engine reset drops them all.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static bool defaultTimeScaleIndependent;
        public static UpdateType defaultUpdateType = UpdateType.Normal;

        static DOTween()
        {
            EngineLoop.Ticked += Update;
            EngineLoop.Resetting += () => tweens.Clear();
        }

        /// <summary>
        /// Does nothing here, while DOTween.Init sets up DOTween's settings and returns an object
        /// for chaining more of them.
        /// </summary>
        public static void Init()
        {
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, getter, setter, endValue, duration, Lerp.Float);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Only tweens whose target is this very object are killed, and nothing is returned.
        /// DOTween.Kill also matches tweens by id and returns how many it killed.
        /// </summary>
        public static void Kill(object targetOrId)
        {
            foreach (Tween tween in tweens)
            {
                if (targetOrId != null && !tween.isSequenced && ReferenceEquals(tween.target, targetOrId))
                {
                    tween.DoKill();
                }
            }
        }

        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween tween in tweens)
            {
                if (!tween.killed && !tween.completed && !tween.isSequenced && ReferenceEquals(tween.target, targetOrId))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Add(Tween tween)
        {
            tween.isIndependentUpdate = defaultTimeScaleIndependent;
            tweens.Add(tween);
        }

        private static void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed || tween.isSequenced)
                {
                    continue;
                }
                UnityEngine.Object unityTarget = tween.target as UnityEngine.Object;
                if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                {
                    // The target was destroyed: the tween dies silently.
                    tween.DoKill();
                    continue;
                }
                float deltaTime = tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                tween.elapsed += deltaTime * tween.timeScale;
                try
                {
                    tween.Goto(tween.elapsed);
                }
                catch (Exception e)
                {
                    // As in DOTween's safe mode, a tween that fails is killed and the others go on.
                    Debug.LogException(e);
                    tween.DoKill();
                }
                if (tween.completed)
                {
                    tween.DoKill();
                }
            }
            tweens.RemoveAll(t => t.killed || t.isSequenced);
        }
    }
}
