/*
 * A UI marker that registers itself with TutorialController under its highlight type and switches
 * an Animator's "Highlight" bool on request. If the animator is not initialized yet, a show
 * request is kept in shouldHighlight and applied by Update once it is. A hide before then just
 * cancels the pending show.
 */
using Blackjack.Game.Data.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.Tutorial
{
    public class TutorialHighlight : MonoBehaviour
    {
        [SerializeField]
        Animator highlight;

        [SerializeField]
        TutorialStep.HighlightType type;

        bool shouldHighlight;

        void Start()
        {
            RegisterSelf();
        }

        public void RegisterSelf()
        {
            // Called again by TutorialController when it loads steps, so a controller that rebuilt
            // its map still gets this object.
            TutorialController.Instance.RegisterHighlightListener(type, this);
        }

        void Update()
        {
            if (shouldHighlight)
            {
                if (highlight.isInitialized)
                {
                    highlight.SetBool("Highlight", true);
                    shouldHighlight = false;
                }
            }
        }

        public void ShowHighlight()
        {
            if(!highlight.isInitialized)
            {
                shouldHighlight = true;
            }
            else
            {
                highlight.SetBool("Highlight", true);
            }
        }

        public void HideHighlight()
        {
            // Returns if the animator reference is missing or destroyed.
            if(!highlight)
            {
                return;
            }

            if (!highlight.isInitialized)
            {
                shouldHighlight = false;
            }
            else
            {
                highlight.SetBool("Highlight", false);
            }
        }
    }
}
