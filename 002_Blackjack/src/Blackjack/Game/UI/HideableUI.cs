/*
 * Hides or shows a UI element, fading its CanvasGroup to zero alpha or, when there is none,
 * disabling its Graphic, and records the state in Hidden. When hideChildren is set, the same call
 * is passed to every HideableUI beneath it, including inactive ones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
    public class HideableUI : MonoBehaviour
    {
        public bool Hidden { get; private set; }
        [SerializeField] bool hideChildren;
        protected CanvasGroup canvas;
        protected Graphic graphic;
        protected List<HideableUI> children;

        void Start()
        {
            canvas = GetComponent<CanvasGroup>();
            graphic = GetComponent<Graphic>();
            if (hideChildren)
            {
                // The list is built in Start, so Hide and Show with hideChildren set rely on Start
                // having run. Except removes this object, because GetComponentsInChildren also
                // returns the component on itself.
                children = new List<HideableUI>(GetComponentsInChildren<HideableUI>(true).Except(new[] {this }));
            }
        }

        public virtual void Hide()
        {
            if(canvas)
            {
                canvas.alpha = 0;
            }
            else if(graphic)
            {
                graphic.enabled = false;
            }

            if (hideChildren)
            {
                children.ForEach(x => x.Hide());
            }
                
            Hidden = true;
        }

        public virtual void Show()
        {
            if (canvas)
            {
                canvas.alpha = 1;
            }
            else if (graphic)
            {
                graphic.enabled = true;
            }
            
            if (hideChildren)
            {
                children.ForEach(x => x.Show());
            }

            Hidden = false;
        }

        /// <summary>
        /// Chooses based on Hidden, which only Hide and Show change.
        /// </summary>
        public virtual void Toggle()
        {
            if (Hidden)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
    }
}
