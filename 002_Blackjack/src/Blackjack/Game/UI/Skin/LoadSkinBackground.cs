/*
 * Replaces the contents of bgParent with an instance of the current skin's background.
 * DeleteChildren runs first, and SetParent with worldPositionStays false keeps the prefab's local
 * layout. SaveToSkin writes nothing.
 */
using UnityEngine;

namespace Blackjack.Game.UI.Skin
{
    public class LoadSkinBackground : SkinLoader
    {
        [SerializeField]
        private Transform bgParent;

        private void Start()
        {
            LoadFromSkin(SkinController.Instance);
        }

        public override void LoadFromSkin(SkinController skinControl)
        {
            this.bgParent.DeleteChildren();
            var background = skinControl.UiSkin.GetBackground();
            var go = Instantiate(background);
            go.transform.SetParent(bgParent, false);
        }

        public override void SaveToSkin(SkinController skinControl)
        {
        }
    }
}
