/*
 * Skins one chip image, chosen by chipIndex, and its optional child label. Loading sets the chip
 * sprite. When a child Text exists and the skin has a chips font, loading also applies that font
 * and the chip's text size and colour. Saving copies the same values back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI.Skin
{
    [RequireComponent(typeof(Image))]
    public class LoadSkinChip : SkinLoader
    {
        [SerializeField]
        private int chipIndex;

        private void Start()
        {
            LoadFromSkin(SkinController.Instance);
        }

        public override void LoadFromSkin(SkinController skinControl)
        {
            var skinChip = skinControl.UiSkin.GetSkinChip(chipIndex);
            if(skinChip == null)
            {
                Debug.LogWarningFormat("No skin data for chip {0}", this.chipIndex);
                return;
            }

            this.GetComponent<Image>().sprite = skinChip.Sprite;

            var text = this.GetComponentInChildren<Text>();

            if(text != null)
            {
                var font = skinControl.UiSkin.GetSkinChipsFont();
                // Without a skin font, the label keeps its current font, size and colour; size and
                // colour are never applied on their own.
                if(font != null)
                {
                    text.font = font;
                    // resizeTextMaxSize is the upper bound for the Text's best-fit sizing.
                    text.resizeTextMaxSize = skinChip.TextSize;
                    text.color = skinChip.TextColor;
                }
            }
        }

        public override void SaveToSkin(SkinController skinControl)
        {
            var skinChip = skinControl.UiSkin.GetSkinChip(this.chipIndex);
            if(skinChip == null)
            {
                Debug.LogWarningFormat("No skin data for chip {0}", this.chipIndex);
                return;
            }

            skinChip.Sprite = this.GetComponent<Image>().sprite;

            var text = this.GetComponentInChildren<Text>();

            if(text != null)
            {
                // The font goes to a skin-wide setter rather than the chip entry, while size and
                // colour are stored per chip.
                skinControl.UiSkin.SetSkinChipsFont(text.font);

                skinChip.TextSize = text.resizeTextMaxSize;
                skinChip.TextColor = text.color;
            }
        }
    }
}
