/*
 * Brings chosen UI elements to the front by adding an override-sorting Canvas, and optionally a
 * GraphicRaycaster, to each one. Every added component is remembered so RemoveFeaturedElements can
 * destroy them all later. Repeated calls keep adding to that list until it is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FeatureElementsUtils
{
    private const int FEATURED_ELEMENT_SORTING_ORDER = 999;

    private List<Behaviour> featuredElementComponents = new List<Behaviour>();

    public FeatureElementsUtils() { }

    public void FeatureElements(bool raycastEnabled, RectTransform[] elements)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            RectTransform element = elements[i];

            Canvas canvas = element.gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            // 999 places the element above canvases that have lower sorting orders.
            canvas.sortingOrder = FEATURED_ELEMENT_SORTING_ORDER;

            if (raycastEnabled)
            {
                // Without its own raycaster, the new canvas does not receive pointer clicks. The
                // raycaster is listed before its canvas because GraphicRaycaster requires a
                // Canvas.
                GraphicRaycaster raycast = element.gameObject.AddComponent<GraphicRaycaster>();
                featuredElementComponents.Add(raycast);
            }

            featuredElementComponents.Add(canvas);
        }
    }

    public void RemoveFeaturedElements()
    {
        for (int i = 0; i < featuredElementComponents.Count; i++)
        {
            UnityEngine.Object.Destroy(featuredElementComponents[i]);
        }
        featuredElementComponents.Clear();
    }
}
