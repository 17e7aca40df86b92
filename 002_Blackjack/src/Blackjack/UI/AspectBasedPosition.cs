/*
 * Places a RectTransform between two configured anchored positions according to the main camera's
 * aspect ratio. Each configuration item pairs an aspect category with a position. UpdatePosition
 * turns both categories into numeric ratios and blends the two positions by where the current
 * aspect falls between those ratios. It runs at Start and again from Update whenever
 * HasAspectChanged reports a difference from lastAspect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.UI
{
    public class AspectBasedPosition : MonoBehaviour
    {
        [SerializeField] private PositionConfigurationItem basePosition;
        [SerializeField] private PositionConfigurationItem alternatePosition;

        private float lastAspect;

        private void Start()
        {
            UpdatePosition();
        }

        private void Update()
        {
            if (HasAspectChanged())
            {
                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            float baseRatio = GetRatioFromAspect(basePosition.aspect);
            float alternateRatio = GetRatioFromAspect(alternatePosition.aspect);
            // InverseLerp clamps to 0..1, so an aspect beyond either configured ratio pins the
            // element to that end. Example: base 16x9 (1.77), alternate 4x3 (1.33) and a camera
            // aspect of 1.55 give t = (1.55 - 1.77) / (1.33 - 1.77) = 0.5, halfway between the two
            // positions.
            float t = Mathf.InverseLerp(baseRatio, alternateRatio, Camera.main.aspect);

            GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(basePosition.anchoredPos, alternatePosition.anchoredPos, t);
        }

        private bool HasAspectChanged()
        {
            return lastAspect != Camera.main.aspect;
        }

        private float GetRatioFromAspect(AspectType aspect)
        {
            switch (aspect)
            {
                case AspectType.WideLandscape16x9: return 1.77f;
                case AspectType.Landscape4x3: return 1.33f;
                case AspectType.WidePortrait9x16: return 0.5625f;
                case AspectType.Portrait3x4: return 0.75f;
                default: return 1f;
            }
        }

        /// <summary>
        /// Buckets the camera aspect by threshold and records it in lastAspect. For example, 1.5 is
        /// above 1 but below 1.7, so it maps to Landscape4x3.
        /// </summary>
        private AspectType GetAspect()
        {
            float aspect = Camera.main.aspect;
            lastAspect = aspect;

            if (aspect >= 1.7)
            {
                return AspectType.WideLandscape16x9;
            }
            else if (aspect > 1f)
            {
                return AspectType.Landscape4x3;
            }
            else if (aspect >= 0.65)
            {
                return AspectType.Portrait3x4;
            }
            else
            {
                return AspectType.WidePortrait9x16;
            }
        }

        [Serializable]
        private class PositionConfigurationItem
        {
            public AspectType aspect;
            public Vector2 anchoredPos;
        }

        private enum AspectType
        {
            WideLandscape16x9,
            Landscape4x3,
            WidePortrait9x16,
            Portrait3x4
        }
    }
}
