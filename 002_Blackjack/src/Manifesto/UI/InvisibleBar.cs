/*
 * Keeps a ScrollRect's scrollbars hidden and shows them only while the view is moving. Every
 * onValueChanged call resets the countdown and shows the bars, and Update hides them again once
 * the countdown runs out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manifesto.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class InvisibleBar : MonoBehaviour
    {
        [SerializeField] private float timeToHide = 0.5f;

        private Scrollbar horizontalBar;
        private Scrollbar verticalBar;
        private float timer;

        void Start()
        {
            var scrollRect = GetComponent<ScrollRect>();
            horizontalBar = scrollRect.horizontalScrollbar;
            verticalBar = scrollRect.verticalScrollbar;

            scrollRect.onValueChanged.AddListener(ScrollValueChanged);

            HideBars();
        }

        private void Update()
        {
            // A negative timer means idle. Because timer starts at 0, the first frame takes it
            // below zero and hides the bars again, and after that Update does nothing until the
            // next scroll. With timeToHide at 0.5, the bars vanish half a second after the last
            // movement.
            if (timer >= 0)
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    HideBars();
                }
            }
        }

        private void ScrollValueChanged(Vector2 value)
        {
            timer = timeToHide;
            ShowBars();
        }

        private void ShowBars()
        {
            UpdateVisibility(true);
        }

        private void HideBars()
        {
            UpdateVisibility(false);
        }

        private void UpdateVisibility(bool visible)
        {
            // Only each bar's target graphic is switched; the Scrollbar components stay enabled,
            // and a bar that is not assigned is skipped.
            if (horizontalBar)
                horizontalBar.targetGraphic.enabled = visible;

            if (verticalBar)
                verticalBar.targetGraphic.enabled = visible;
        }
    }
}
