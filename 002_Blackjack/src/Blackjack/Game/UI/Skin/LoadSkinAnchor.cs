/*
 * Applies and records a UI element's position and rotation for one anchor type of the current
 * skin. Start loads from the SkinController singleton. SaveToSkin writes the element's current
 * placement back into the same anchor entry. Both directions look up the entry by type, and log a
 * warning and stop when there is none. Both use the RectTransform's anchoredPosition when one
 * exists, and the world position otherwise.
 */
using UnityEngine;

namespace Blackjack.Game.UI.Skin
{
    public class LoadSkinAnchor : SkinLoader
    {
        [SerializeField]
        private BlackjackUISkin.AnchorType type;

        [SerializeField]
        private bool includeRotation = false;

        private void Start()
        {
            LoadFromSkin(SkinController.Instance);
        }

        public override void SaveToSkin(SkinController skinControl)
        {
            var skinAnchor = skinControl.UiSkin.GetSkinAnchor(this.type);
            if(skinAnchor == null)
            {
                Debug.LogWarningFormat("No skin data for anchor {0}", this.type);
                return;
            }

            var rectTransform = this.GetComponent <RectTransform>();
            if(rectTransform != null)
            {
                skinAnchor.Position = rectTransform.anchoredPosition;
            }
            else
            {
                skinAnchor.Position = this.transform.position;
            }

            // Rotation is saved only when includeRotation is set, while LoadFromSkin always
            // applies the stored rotation.
            if (this.includeRotation)
            {
                skinAnchor.Rotation = this.transform.eulerAngles;
            }
        }

        public override void LoadFromSkin(SkinController skinControl)
        {
            var skinAnchor = skinControl.UiSkin.GetSkinAnchor(this.type);
            if(skinAnchor == null)
            {
                Debug.LogWarningFormat("No skin data for anchor {0}", this.type);
                return;
            }

            var rectTransform = this.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                rectTransform.anchoredPosition = skinAnchor.Position;
            }
            else
            {
                this.transform.position = skinAnchor.Position;
            }

            this.transform.eulerAngles = skinAnchor.Rotation;
        }
    }
}
