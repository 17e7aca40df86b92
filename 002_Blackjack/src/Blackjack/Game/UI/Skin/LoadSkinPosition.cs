/*
 * Applies and records a RectTransform's placement for one element type of the current skin. With
 * useSecondaryPosition it works only on the entry's SecondaryPosition. Otherwise it uses the
 * primary anchored position together with the anchor minimum and maximum. Start loads from the
 * SkinController singleton, and a missing entry logs a warning and stops.
 */
using UnityEngine;

namespace Blackjack.Game.UI.Skin
{
    public class LoadSkinPosition : SkinLoader
    {
        [SerializeField]
        private BlackjackUISkin.ElementType type;
        [SerializeField]
        private bool useSecondaryPosition;

        private void Start()
        {
            LoadFromSkin(SkinController.Instance);
        }

        public override void SaveToSkin(SkinController skinControl)
        {
            var skinItem = skinControl.UiSkin.GetSkinItem(this.type);
            if (skinItem == null)
            {
                Debug.LogWarningFormat("No skin data for element {0}", this.type);
                return;
            }

            var trans = this.GetComponent<RectTransform>();

            if(this.useSecondaryPosition)
            {
                // The secondary slot holds a position only; no anchors are saved with it.
                skinItem.SecondaryPosition = trans.anchoredPosition;
            }
            else
            {
                skinItem.AnchoredPosition = trans.anchoredPosition;
                skinItem.AnchorMin = trans.anchorMin;
                skinItem.AnchorMax = trans.anchorMax;
            }
        }

        public override void LoadFromSkin(SkinController skinControl)
        {
            var skinItem = skinControl.UiSkin.GetSkinItem(this.type);
            if (skinItem == null)
            {
                Debug.LogWarningFormat("No skin data for element {0}", this.type);
                return;
            }

            var trans = this.GetComponent<RectTransform>();

            if(this.useSecondaryPosition)
            {
                trans.anchoredPosition = skinItem.SecondaryPosition;
            }
            else
            {
                trans.anchoredPosition = skinItem.AnchoredPosition;

                // When both stored anchors are zero, they are treated as unset and the
                // RectTransform keeps its own anchors. Min (0,0) with max (0,0) is skipped, while
                // min (0,0) with max (1,1) is applied.
                var defaultVector2 = Vector2.zero;
                if(skinItem.AnchorMin != defaultVector2 || skinItem.AnchorMax != defaultVector2)
                {
                    trans.anchorMin = skinItem.AnchorMin;
                    trans.anchorMax = skinItem.AnchorMax;
                }
            }
        }
    }
}
