/*
 * Turns a horizontal ScrollRect into a paged view in which each active child of the content is one
 * page, with pages at evenly spaced normalized positions. Drags, NextPage, PreviousPage and
 * MoveToPage all set targetPage. Update then eases horizontalNormalizedPosition toward it, and on
 * arrival it commits currentPage and raises onPageChanged. onPageWillChange fires when a move
 * toward a new page is chosen. Together, allowSnapping, autoMove and fixingPos decide whether
 * Update moves the content and whether a value-change callback is acted on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Manifesto.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Manifesto.UI
{
    [Serializable]
    public class ScrollPageEvent : UnityEvent<int> { };

    [RequireComponent(typeof(ScrollRect))]
    public class PaginatedScrollRect : MonoBehaviour
    {
        [SerializeField] private Image previousPageIndicator;
        [SerializeField] private Image nextPageIndicator;

        [SerializeField] private bool hideButtonsOnEdges;
        [SerializeField] private bool hideButtonsWhenScrolling;

        /// <summary>
        /// Valor de threshold definido entre 0 e 1 para auto-centralizar quando estiver em drag na scroll
        /// </summary>
        [SerializeField] private float snappingThreshold = 0.015f;

        [SerializeField] private float snappingSpeed = 1.0f;

        [SerializeField]
        [Header("Page Counter Indicator")]
        private PageCounter pageCounter;

        [SerializeField] private ScrollPageEvent m_OnPageWillChange;

        [SerializeField] private ScrollPageEvent m_OnPageChanged;

        public int Page { get { return currentPage; } }

        public ScrollPageEvent onPageChanged
        {
            get { return m_OnPageChanged; }
            set { m_OnPageChanged = value; }
        }

        public ScrollPageEvent onPageWillChange
        {
            get { return m_OnPageWillChange; }
            set { m_OnPageWillChange = value; }
        }

        private ScrollRect myScrollRect;
        private int pageCount;
        /// <summary>
        /// allowSnapping means a drag has chosen a target and the view should settle once released.
        /// autoMove means a programmatic move is under way, so drag callbacks are ignored.
        /// fixingPos means the next value-change callback came from the final snap and must be
        /// skipped.
        /// </summary>
        private bool allowSnapping = false;
        private bool autoMove = false;
        private bool fixingPos = false;
        private int currentPage;

        private int targetPage;
        private float absoluteThreshold;

        void Awake()
        {
            myScrollRect = GetComponent<ScrollRect>();
            myScrollRect.onValueChanged.AddListener(ScrollValueChanged);

            if (myScrollRect.content == null)
            {
                Debug.LogWarning("Scroll rect's content field is not assigned. Deactivating paginated scroll rect.");
                enabled = false;
                return;
            }

            ReactivateSnap();

            UpdateButtons();
        }

        void Start()
        {
            RefreshPageCount();
        }

        void Update()
        {
            // Pages are recounted whenever the number of active children changes, so pages added
            // or hidden at runtime keep the spacing and indicators in step.
            if (pageCount != myScrollRect.content.transform.ActiveChildCount())
                RefreshPageCount();

            UpdateButtons();
            // Nothing moves when no target is pending. While snapping, the view waits for the
            // finger or mouse to lift, so it does not fight the user's drag.
            if ((!allowSnapping && !autoMove) || (allowSnapping && IsTouching()))
                return;

            float pos = myScrollRect.horizontalNormalizedPosition;
            float targetPos = GetTargetPos(targetPage);

            // Within 0.01 of the target, the page is committed and the position is set exactly.
            // That assignment moves the content and raises onValueChanged, so fixingPos makes
            // ScrollValueChanged ignore that one call rather than treat it as a new drag.
            if (Mathf.Abs(targetPos - pos) < 0.01f)
            {
                SetCurrentPage(targetPage);

                if(autoMove)
                    autoMove = false;
                if (allowSnapping)
                    DeactivateSnap();

                myScrollRect.horizontalNormalizedPosition = targetPos;
                fixingPos = true;
            }
            else
            {
                // unscaledDeltaTime keeps the move going even when Time.timeScale is 0. With
                // snappingSpeed 1 and 5 pages, one page step of 0.25 takes a quarter of a second.
                myScrollRect.horizontalNormalizedPosition = Mathf.MoveTowards(pos, targetPos, snappingSpeed * Time.unscaledDeltaTime);
            }
        }

        private bool IsTouching()
        {
            return Input.touchCount > 0 || Input.GetMouseButton(0);
        }

        private void SetCurrentPage(int value)
        {
            if(currentPage != value)
            {
                currentPage = value;
                onPageChanged.Invoke(value);
            }
        }

        public void RefreshPageCount()
        {
            pageCount = myScrollRect.content.transform.ActiveChildCount();
            // Example: 5 pages are 0.25 apart, so the default 0.015 gives 0.25 * 0.015 = 0.00375.
            // A drag must move that far from the current page's position before a neighbour is
            // chosen.
            absoluteThreshold = 1f / Mathf.Max(pageCount - 1, 1) * snappingThreshold;
            if(pageCounter)
            {
                pageCounter.UpdatePageCount(pageCount);
            }
        }

        private void UpdateButtons()
        {
            bool active_left = true;
            bool active_right = true;

            if (hideButtonsOnEdges)
            {
                // The edge checks use targetPage, so a button hides as soon as a move toward the
                // first or last page begins.
                active_left = targetPage != 0;
                active_right = targetPage != pageCount - 1;
            }
            if(hideButtonsWhenScrolling)
            {
                active_left = active_left && (currentPage == targetPage);
                active_right = active_right && (currentPage == targetPage);
            }

            if (previousPageIndicator)
                previousPageIndicator.gameObject.SetActive(active_left);
            if (nextPageIndicator)
                nextPageIndicator.gameObject.SetActive(active_right);
        }

        private float GetTargetPos(int page)
        {
            return (float)page / Mathf.Max(pageCount - 1, 1);
        }

        public void NextPage()
        {
            // Stepping from targetPage rather than currentPage lets each repeated press during a
            // move go one page further.
            onPageWillChange.Invoke(targetPage + 1);
            MoveToPage(targetPage + 1);
        }

        public void PreviousPage()
        {
            onPageWillChange.Invoke(targetPage - 1);
            MoveToPage(targetPage - 1);
        }

        public void MoveToPage(int page, bool auto = true)
        {
            autoMove = auto;
            targetPage = Mathf.Clamp(page, 0, pageCount - 1);

            if (pageCounter)
            {
                pageCounter.CurrentPage = targetPage;
            }
        }

        public void MoveToPageImmediate(int page)
        {
            StartCoroutine(ResetToPage(page));
        }

        /// <summary>
        /// Waits until Awake has cached the ScrollRect, then keeps it disabled across frame ends so
        /// its own movement cannot override the position set here. The page is applied without
        /// autoMove, so no animated move follows.
        /// </summary>
        private IEnumerator ResetToPage(int page)
        {
            while (myScrollRect == null)
            {
                yield return null;
            }

            myScrollRect.enabled = false;
            yield return new WaitForEndOfFrame();
            MoveToPage(page, false);
            SetCurrentPage(page);

            float targetPos = GetTargetPos(targetPage);
            myScrollRect.horizontalNormalizedPosition = targetPos;
            yield return new WaitForEndOfFrame();
            myScrollRect.enabled = true;

        }

        public void ScrollValueChanged(Vector2 position)
        {
            if(fixingPos)
            {
                fixingPos = false;
                return;
            }
            if(autoMove)
            {
                return;
            }
            ReactivateSnap();
            float pos = position.x;
            float currentTargetPos = GetTargetPos(currentPage);
            // The position has moved left of the current page by more than the threshold, so the
            // previous page becomes the target. onPageWillChange fires only if that page exists,
            // and the clamp below keeps the target within 0..pageCount-1.
            if(currentTargetPos - pos > absoluteThreshold)
            {
                targetPage = currentPage - 1;
                if (targetPage >= 0)
                {
                    onPageWillChange.Invoke(targetPage);
                }
            } else if (currentTargetPos - pos < -absoluteThreshold)
            {
                targetPage = currentPage + 1;
                if (targetPage < pageCount)
                {
                    onPageWillChange.Invoke(targetPage);
                }
            }
            // MoveToPage runs with its default auto of true, so autoMove is set and later value
            // changes return early until Update reaches the target.
            MoveToPage(Mathf.Clamp(targetPage, 0, pageCount - 1));
        }

        public void DeactivateSnap()
        {
            allowSnapping = false;
        }

        public void ReactivateSnap()
        {
            allowSnapping = true;
        }
    }
}
