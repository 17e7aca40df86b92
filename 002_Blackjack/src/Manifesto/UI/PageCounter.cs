/*
 * Shows one indicator toggle per page under a ToggleGroup and keeps only the current page's
 * indicator on. A paging component calls UpdatePageCount to build the indicators and then sets
 * CurrentPage, whose setter relights the indicators only when the value actually changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manifesto.UI
{
    [RequireComponent(typeof(ToggleGroup))]
    public class PageCounter : MonoBehaviour
    {
        [SerializeField] private GameObject pageCounterItemPrefab;

        private ToggleGroup toggleGroup;
        private Toggle[] pageIndicators;
        private int currentPage;

        public int CurrentPage
        {
            get { return currentPage; }
            set
            {
                if (currentPage != value)
                {
                    currentPage = value;
                    UpdateToggles();
                }
            }
        }

        private void Awake()
        {
            toggleGroup = GetComponent<ToggleGroup>();
            pageCounterItemPrefab.SetActive(false);
        }

        public void UpdatePageCount(int pages)
        {
            // pages must be at least 1, because the first indicator is switched on at the end. The
            // indicators are made non-interactable, so a tap cannot change which one is lit.
            if (pageIndicators != null)
            {
                foreach (Toggle indicator in pageIndicators)
                {
                    toggleGroup.UnregisterToggle(indicator);
                    Destroy(indicator.gameObject);
                }
            }
            pageIndicators = new Toggle[pages];
            for (int i = 0; i < pages; i++)
            {
                GameObject indicatorObject = Instantiate(pageCounterItemPrefab, Vector3.zero, Quaternion.identity);
                // Passing false keeps the clone's local layout values instead of preserving its
                // world position under the new parent.
                indicatorObject.transform.SetParent(transform, false);
                indicatorObject.SetActive(true);

                pageIndicators[i] = indicatorObject.GetComponent<Toggle>();
                pageIndicators[i].group = toggleGroup;
                pageIndicators[i].interactable = false;
                toggleGroup.RegisterToggle(pageIndicators[i]);
            }

            toggleGroup.SetAllTogglesOff();
            pageIndicators[0].isOn = true;
        }

        private void UpdateToggles()
        {
            toggleGroup.SetAllTogglesOff();
            // currentPage must be a valid index into the array built by UpdatePageCount.
            pageIndicators[currentPage].isOn = true;
        }
    }
}
