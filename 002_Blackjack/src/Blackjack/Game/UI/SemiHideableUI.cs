/*
 * HideableUI variant that runs the normal hide and then leaves the element faintly visible, by
 * setting the inherited canvas field's alpha to hideAlpha (0.1 by default).
 */
using UnityEngine;

namespace Blackjack.Game.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class SemiHideableUI : HideableUI
    {
        [SerializeField]
        private float hideAlpha = 0.1f;

        public override void Hide()
        {
            base.Hide();

            if (this.canvas != null)
            {
                this.canvas.alpha = this.hideAlpha;
            }
        }
    }
}
