/*
 * The popup stack of one screen. ShowPopup instantiates the prefab of the asked popup type under
 * this object, so it is drawn over what was shown before, pushes it and shows it. The prefab comes
 * from popupPrefabs (exact type) or else from Resources at Popups/<TypeName>. Popups leave the
 * stack when they close, or when they are destroyed with their scene.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Manifesto.UI.Popup
{
    public class PopupControlBehaviour : MonoBehaviour
    {
        private const string PopupsResourcesPath = "Popups/";

        [SerializeField] private List<GenericPopup> popupPrefabs;

        private readonly List<GenericPopup> popups = new List<GenericPopup>();

        public bool IsShowingPopup
        {
            get { return TopmostPopup != null; }
        }

        public GenericPopup TopmostPopup
        {
            get
            {
                popups.RemoveAll(popup => popup == null);
                return popups.Count > 0 ? popups[popups.Count - 1] : null;
            }
        }

        public T ShowPopup<T>() where T : GenericPopup
        {
            T prefab = GetPopupPrefab<T>();
            if (prefab == null)
            {
                Debug.LogError("PopupControlBehaviour: no popup prefab for " + typeof(T).Name);
                return null;
            }

            T popup = Instantiate(prefab, transform);
            popup.PopupControl = this;
            popups.Add(popup);
            popup.Show();

            return popup;
        }

        public T GetPopup<T>() where T : GenericPopup
        {
            for (int i = popups.Count - 1; i >= 0; i--)
            {
                GenericPopup popup = popups[i];
                if (popup != null && popup is T)
                {
                    return (T)popup;
                }
            }

            return null;
        }

        internal void RemovePopup(GenericPopup popup)
        {
            popups.Remove(popup);
        }

        private T GetPopupPrefab<T>() where T : GenericPopup
        {
            if (popupPrefabs != null)
            {
                foreach (GenericPopup prefab in popupPrefabs)
                {
                    if (prefab != null && prefab.GetType() == typeof(T))
                    {
                        return (T)prefab;
                    }
                }
            }

            return Resources.Load<T>(PopupsResourcesPath + typeof(T).Name);
        }
    }
}
