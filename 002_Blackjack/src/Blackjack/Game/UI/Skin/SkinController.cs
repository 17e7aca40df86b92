/*
 * Defines a skin asset that holds fonts, sprites, anchors and layouts for the blackjack UI, plus a
 * scene controller that decides which skin is active. Per-element, per-anchor and per-layout data
 * are stored in arrays indexed by the int value of the matching enum. Outside play mode, the
 * getters grow those arrays on demand. Fonts are stored once in a shared list, and items refer to
 * them by index. SkinLoader components read values from, and write values to, the skin returned by
 * SkinController.UiSkin.
 */
using System.Collections.Generic;
using UnityEngine;
using Blackjack.Configuration;

namespace Blackjack.Game.UI.Skin
{
    [CreateAssetMenu(fileName = "uiSkin", menuName = "Blackjack/UI Skin", order = 10)]
    public class BlackjackUISkin : ScriptableObject
    {
        public enum AnchorType
        {
            CardsOrigin,
            PlayerHand,
            DealerHand,
            SplitHand1,
            SplitHand2,
            ChipsGatherPoint,
            SplitLabelMovePoint,
            SelectedChipsPoint,
        }

        public enum ElementType
        {
            SplitButton,
            HitButton,
            StandButton,
            DoubleButton,
            SurrenderButton,

            PlayButton,
            MenuButton,
            PurchaseButton,

            BetPanel,
            BalancePanel,
            BetLabel,
            BalanceLabel,
            ScoreLabel,
            BetButtons,

            DealerScoreLabel,
            SplitScoreLabel,
            MessageLabel,
            DealerMessageLabel,
        }

        public enum LayoutType
        {
            BetButtons,
        }

        [SerializeField]
        private GameObject background;

        [SerializeField, Space(10)]
        private List<Font> fonts;

        [SerializeField, Space(10)]
        private int chipsFont;

        [SerializeField]
        private UISkinItem[] chips;

        /// <summary>
        /// Slot i holds the data for the ElementType whose int value is i, as GetSkinItem and
        /// GetFont read it.
        /// </summary>
        [SerializeField, UnityAtts.EnumBasedArray(typeof(ElementType))]
        private UISkinItem[] elements;

        [SerializeField, UnityAtts.EnumBasedArray(typeof(AnchorType))]
        private UISkinAnchor[] anchors;

        [SerializeField, UnityAtts.EnumBasedArray(typeof(LayoutType))]
        private UISkinLayout[] layouts;

        /// <summary>
        /// If the array is too short, edit mode pads it with default items up to and including the
        /// requested slot, and play mode returns null instead. For example, with 10 elements,
        /// asking for ScoreLabel (12) in the editor adds items at 10, 11 and 12, giving a length of
        /// 13.
        /// </summary>
        public UISkinItem GetSkinItem(ElementType type)
        {
            int enumInt = (int)type;

            if(enumInt >= elements.Length)
            {
                if(!Application.isPlaying)
                {
                    List<UISkinItem> temp = new List<UISkinItem>(elements);

                    for(int i = elements.Length; i <= enumInt; ++i)
                    {
                        temp.Add(new UISkinItem());
                    }

                    elements = temp.ToArray();
                }
                else
                {
                    // At runtime the asset is never resized, so callers must handle null.
                    return null;
                }
            }

            return elements[enumInt];
        }

        /// <summary>
        /// Grows or returns null following the same rules as GetSkinItem, using the AnchorType
        /// value as the index.
        /// </summary>
        public UISkinAnchor GetSkinAnchor(AnchorType type)
        {
            int enumInt = (int)type;

            if(enumInt >= anchors.Length)
            {
                if(!Application.isPlaying)
                {
                    List<UISkinAnchor> temp = new List<UISkinAnchor>(anchors);

                    for(int i = anchors.Length; i <= enumInt; ++i)
                    {
                        temp.Add(new UISkinAnchor());
                    }

                    anchors = temp.ToArray();
                }
                else
                {
                    return null;
                }
            }

            return anchors[enumInt];
        }

        /// <summary>
        /// Unlike GetSkinItem, this never grows the array. An element that is out of range, or
        /// whose font index is -1 or beyond the fonts list, yields null.
        /// </summary>
        public Font GetFont(ElementType type)
        {
            int enumInt = (int)type;

            if(enumInt >= elements.Length)
            {
                return null;
            }

            // Font here is an index into fonts, not a Font object.
            int fontIndex = elements[enumInt].Font;

            if(fontIndex < 0 || fontIndex >= fonts.Count)
            {
                return null;
            }

            return fonts[fontIndex];
        }

        /// <summary>
        /// chipsFont is an index into fonts in the same way, and -1 means no font.
        /// </summary>
        public Font GetSkinChipsFont()
        {
            if(chipsFont < 0 || chipsFont >= fonts.Count)
            {
                return null;
            }

            return fonts[chipsFont];
        }

        /// <summary>
        /// Indices past the end return null rather than throwing.
        /// </summary>
        public UISkinItem GetSkinChip(int index)
        {
            if(index >= chips.Length)
            {
                return null;
            }

            return chips[index];
        }

        /// <summary>
        /// Grows or returns null following the same rules as GetSkinItem, using the LayoutType
        /// value as the index.
        /// </summary>
        public UISkinLayout GetSkinLayout(LayoutType type)
        {
            int enumInt = (int)type;

            if(enumInt >= layouts.Length)
            {
                if(!Application.isPlaying)
                {
                    List<UISkinLayout> temp = new List<UISkinLayout>(layouts);

                    for(int i = layouts.Length; i <= enumInt; ++i)
                    {
                        temp.Add(new UISkinLayout());
                    }

                    layouts = temp.ToArray();
                }
                else
                {
                    return null;
                }
            }

            return layouts[enumInt];
        }

        public GameObject GetBackground()
        {
            return background;
        }

        /// <summary>
        /// A null font (by Unity's object test) clears the element to index -1. Any other font
        /// reuses its existing slot in fonts, or is appended so its index equals the old count. For
        /// example, with three fonts, a new font gets index 3.
        /// </summary>
        public void SetFont(ElementType type, Font font)
        {
            UISkinItem skin = GetSkinItem(type);

            if(!font)
            {
                skin.Font = -1;
                return;
            }

            int fontIndex = fonts.IndexOf(font);

            if(fontIndex < 0)
            {
                fontIndex = fonts.Count;
                fonts.Add(font);
            }

            skin.Font = fontIndex;
        }

        /// <summary>
        /// Uses the same index and append rules as SetFont, but for the single chips font.
        /// </summary>
        public void SetSkinChipsFont(Font font)
        {
            if(!font)
            {
                chipsFont = -1;
                return;
            }

            int fontIndex = fonts.IndexOf(font);

            if(fontIndex < 0)
            {
                fontIndex = fonts.Count;
                fonts.Add(font);
            }

            chipsFont = fontIndex;
        }
    }

    [System.Serializable]
    public class UISkinAnchor
    {
        [SerializeField]
        private Vector3 position;
        [SerializeField]
        private Vector3 rotation;

        public Vector3 Position { get { return position; } set { position = value; } }
        public Vector3 Rotation { get { return rotation; } set { rotation = value; } }
    }

    [System.Serializable]
    public class UISkinItem
    {
        [SerializeField]
        private Sprite sprite;
        [SerializeField]
        private Vector2 anchorMin;
        [SerializeField]
        private Vector2 anchorMax;
        [SerializeField]
        private Vector2 anchoredPosition;
        [SerializeField]
        private int font;
        [SerializeField]
        private int textSize;
        [SerializeField]
        private Vector2 secondaryPosition;
        /// <summary>
        /// Newly created items start with black text.
        /// </summary>
        [SerializeField]
        private Color textColor = Color.black;

        public Sprite Sprite { get { return sprite; } set { sprite = value; } }
        public int Font { get { return font; } set { font = value; } }
        public Vector2 AnchoredPosition { get { return anchoredPosition; } set { anchoredPosition = value; } }
        public int TextSize { get { return textSize; } set { textSize = value; } }
        public Color TextColor { get { return textColor; } set { textColor = value; } }
        public Vector2 SecondaryPosition { get { return secondaryPosition; } set { secondaryPosition = value; } }
        public Vector2 AnchorMin { get { return anchorMin; } set { anchorMin = value; } }
        public Vector2 AnchorMax { get { return anchorMax; } set { anchorMax = value; } }
    }

    [System.Serializable]
    public class UISkinLayout
    {
        [SerializeField]
        private float spacing;
        [SerializeField]
        private RectOffset padding;
        [SerializeField]
        private bool enabled = true;

        public float Spacing { get { return spacing; } set { spacing = value; } }
        public RectOffset Padding { get { return padding; } set { padding = value; } }
        public bool Enabled { get { return enabled; } set { enabled = value; } }
    }

    public class SkinController : MonoBehaviour
    {
        [SerializeField]
        private BlackjackUISkin uiSkin;
        [SerializeField]
        private BlackjackUISkin alternateSkin;

        /// <summary>
        /// Static so the chosen skin outlives this component. After a scene reload, a new
        /// controller's Awake keeps the current choice instead of resetting it.
        /// </summary>
        private static BlackjackUISkin currentSkin;

        private static SkinController _instance;
        public static SkinController Instance { get { return _instance; } }

        /// <summary>
        /// In play mode the shared current skin is used; in the editor, the serialized primary skin
        /// is used, so editing always targets that asset.
        /// </summary>
        public BlackjackUISkin UiSkin { get { return Application.isPlaying ? currentSkin : uiSkin; } }

        public void Awake()
        {
            _instance = this;

            // Only the first Awake fills the current skin; later ones leave a swapped skin in
            // place.
            if(!currentSkin)
            {
                currentSkin = uiSkin;
            }
        }

        /// <summary>
        /// Toggles between the alternate and primary skins, then reloads the game scene so
        /// components read the new skin.
        /// </summary>
        public void SwapSkin()
        {
            if(currentSkin == alternateSkin)
            {
                currentSkin = uiSkin;
            }
            else
            {
                currentSkin = alternateSkin;
            }

            NavigationManager.ReloadGameScene();
        }
    }

    /// <summary>
    /// Pair of operations that copy a component's look from, or into, the given controller's active
    /// skin.
    /// </summary>
    public abstract class SkinLoader : MonoBehaviour
    {
        public abstract void LoadFromSkin(SkinController skinControl);

        public abstract void SaveToSkin(SkinController skinControl);
    }
}
