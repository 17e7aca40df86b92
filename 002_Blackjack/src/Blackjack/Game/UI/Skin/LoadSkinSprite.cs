/*
 * Applies and records the sprite on this object's Image for one element type of the current skin.
 * A null sprite in the skin disables the Image, and saving a disabled Image stores null, so the
 * hidden state survives a save and load. Start loads from the SkinController singleton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI.Skin
{
    [RequireComponent(typeof(Image))]
    public class LoadSkinSprite : SkinLoader
    {
        [SerializeField]
        private BlackjackUISkin.ElementType type;

        [SerializeField]
        private bool dontUseNativeSize;

        private void Start()
        {
            LoadFromSkin(SkinController.Instance);
        }

        public override void LoadFromSkin(SkinController skinControl)
        {
            var skinItem = skinControl.UiSkin.GetSkinItem(this.type);
            if(skinItem == null)
            {
                Debug.LogWarningFormat("No skin data for element {0}", this.type);
                return;
            }

            if(skinItem.Sprite == null)
            {
                this.GetComponent<Image>().enabled = false;
            }
            else
            {
                this.GetComponent<Image>().enabled = true;
                this.GetComponent<Image>().sprite = skinItem.Sprite;

                if(this.dontUseNativeSize == false)
                {
                    // Unless dontUseNativeSize is set, the Image resizes to the sprite's pixel
                    // size, which overrides the size from the layout.
                    this.GetComponent<Image>().SetNativeSize();
                }
            }
        }

        public override void SaveToSkin(SkinController skinControl)
        {
            var skinItem = skinControl.UiSkin.GetSkinItem(this.type);
            if (skinItem == null)
            {
                Debug.LogWarningFormat("No skin data for element {0}", this.type);
                return;
            }

            // A sprite left on a disabled Image is not saved.
            if(this.GetComponent<Image>().enabled == false)
            {
                skinItem.Sprite = null;
            }
            else
            {
                skinItem.Sprite = this.GetComponent<Image>().sprite;
            }
        }
    }
}
