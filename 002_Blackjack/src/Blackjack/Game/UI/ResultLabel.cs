/*
 * Short-lived result banner. SetData writes the localized, uppercased result into three stacked
 * text layers, hides the win effects for any non-winning outcome and pops in the background text.
 * Update destroys the object after 1.8 seconds of scaled game time.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
    public class ResultLabel : MonoBehaviour {
        private const float REMOVE_TIMER = 1.8f;

        [SerializeField]
        private TextMeshProUGUI mainText;
        [SerializeField]
        private TextMeshProUGUI shadowText;
        [SerializeField]
        private Text bgText;
        [SerializeField]
        private List<GameObject> winEffects;

        private float timer;

        public void SetData(string text, EndingReason reason)
        {
            string localized = text.Localize().ToUpper();

            mainText.text = localized;
            shadowText.text = localized;
            bgText.text = localized;
            
            // Busted, Lose, Draw and Surrender count as non-winning. Any other reason leaves the
            // win effects as they are configured.
            if (reason == EndingReason.Busted || reason == EndingReason.Lose || reason == EndingReason.Draw || reason == EndingReason.Surrender)
            {
                foreach (GameObject effect in winEffects)
                {
                    effect.SetActive(false);
                }
            }

            // The background text starts at zero scale and bounces up to full size over 0.5
            // seconds.
            bgText.transform.localScale = Vector3.zero;
            bgText.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
        }

        private void Update()
        {
            // Uses scaled time, so the label stays on screen while Time.timeScale is 0. The timer
            // starts at the first Update, not at SetData.
            timer += Time.deltaTime;
            if (timer >= REMOVE_TIMER)
            {
                Destroy(gameObject);
            }
        }
    }
}
