/*
 * Applies one skin element's font, text colour and maximum auto-size to the Text component on the
 * same object, and can write those values back into the skin. At Start it reads from
 * SkinController.Instance, so the controller's Awake must already have run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI.Skin
{
    [RequireComponent(typeof(Text))]
    public class LoadSkinText : SkinLoader
    {
        [SerializeField]
        private BlackjackUISkin.ElementType type;

        private void Start()
        {
            LoadFromSkin(SkinController.Instance);
        }

        public override void LoadFromSkin(SkinController skinControl)
        {
            Font font = skinControl.UiSkin.GetFont(type);

            // If no font is found, nothing else is applied, including colour and size, even when
            // skin data exists.
            if(font == null)
            {
                Debug.LogWarningFormat("No font for element {0}", type);
                return;
            }

            Text text = GetComponent<Text>();
            text.font = font;
            UISkinItem skin = skinControl.UiSkin.GetSkinItem(type);

            if(skin == null)
            {
                Debug.LogWarningFormat("No skin data for element {0}", type);
                return;
            }

            text.color = skin.TextColor;
            text.resizeTextMaxSize = skin.TextSize;
        }

        public override void SaveToSkin(SkinController skinControl)
        {
            Text text = GetComponent<Text>();
            // SetFont can add the component's font to the skin's font list if the list does not
            // already hold it.
            skinControl.UiSkin.SetFont(type, text.font);
            UISkinItem skin = skinControl.UiSkin.GetSkinItem(type);

            if(skin == null)
            {
                Debug.LogWarningFormat("No skin data for element {0}", type);
                return;
            }

            skin.TextColor = text.color;
            skin.TextSize = text.resizeTextMaxSize;
        }
    }
}
