/*
 * Applies and records the spacing and padding of this object's horizontal or vertical layout
 * group, for one layout type of the current skin. Either direction fetches the group on first use
 * and caches it. A missing skin entry logs a warning and stops.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI.Skin
{
    public class LoadSkinLayout : SkinLoader
    {
        [SerializeField]
        private BlackjackUISkin.LayoutType type;
        private HorizontalOrVerticalLayoutGroup layoutGroup;

        private void Start()
        {
            LoadFromSkin(SkinController.Instance);
        }

        public override void SaveToSkin(SkinController skinControl)
        {
            var skinLayout = skinControl.UiSkin.GetSkinLayout(this.type);
            if (skinLayout == null)
            {
                Debug.LogWarningFormat("No skin data for layout {0}", this.type);
                return;
            }

            this.FetchLayoutGroup();

            skinLayout.Spacing = this.layoutGroup.spacing;
            skinLayout.Padding = this.layoutGroup.padding;
            // Enabled is saved, but LoadFromSkin does not apply it, so loading never turns the
            // group on or off.
            skinLayout.Enabled = this.layoutGroup.enabled;
        }

        private void FetchLayoutGroup()
        {
            // The object must carry a HorizontalOrVerticalLayoutGroup, because both callers read
            // its fields right after this lookup.
            if(this.layoutGroup == null)
            {
                this.layoutGroup = this.GetComponent<HorizontalOrVerticalLayoutGroup>();
            }
        }

        public override void LoadFromSkin(SkinController skinControl)
        {
            var skinLayout = skinControl.UiSkin.GetSkinLayout(this.type);
            if (skinLayout == null)
            {
                Debug.LogWarningFormat("No skin data for layout {0}", this.type);
                return;
            }

            this.FetchLayoutGroup();

            this.layoutGroup.spacing = skinLayout.Spacing;
            this.layoutGroup.padding = skinLayout.Padding;
        }
    }
}
