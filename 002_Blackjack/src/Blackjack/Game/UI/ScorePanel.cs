/*
 * Routes dealer, player and split-hand totals to their three ScoreGraphic displays. The properties
 * set hard totals. The SetXScore methods also take a soft flag, and SetScoreValue decides whether
 * the two-value soft display fits. The split display starts hidden; ShowSplitScore reveals it and
 * moves the player display to its split position.
 */
using UnityEngine;

namespace Blackjack.Game.UI
{
    public class ScorePanel : MonoBehaviour
    {
        [SerializeField]
        private ScoreGraphic dealerScoreGraphic;
        [SerializeField]
        private ScoreGraphic playerScoreGraphic;
        [SerializeField]
        private ScoreGraphic splitScoreGraphic;
        [SerializeField]
        private RectTransform playerScoreSplitPosition;

        public int DealerScore
        {
            set { SetDealerScore(value, false); }
        }

        public int PlayerScore
        {
            set { SetPlayerScore(value, false); }
        }

        public int SplitScore
        {
            set { SetSplitScore(value, false); }
        }

        public void Awake()
        {
            this.splitScoreGraphic.gameObject.SetActive(false);
        }

        public void ShowSplitScore()
        {
            this.splitScoreGraphic.gameObject.SetActive(true);
            // Copies localPosition from the marker, so the marker must share the player display's
            // parent space for the positions to line up.
            this.playerScoreGraphic.transform.localPosition = this.playerScoreSplitPosition.localPosition;
        }

        public void SetDealerScore(int value, bool soft)
        {
            SetScoreValue(value, soft, this.dealerScoreGraphic);
        }

        public void SetPlayerScore(int value, bool soft)
        {
            SetScoreValue(value, soft, this.playerScoreGraphic);
        }

        public void SetSplitScore(int value, bool soft)
        {
            SetScoreValue(value, soft, this.splitScoreGraphic);
        }

        private static void SetScoreValue(int value, bool soft, ScoreGraphic graphic)
        {
            // A soft total shows both values only while the higher one cannot bust. With the
            // default formats, 7 shows "7/17" and 11 shows "11/21". At 12 the higher value would
            // be 22, so it shows a plain 12.
            if(soft)
            {
                if(value <= 11)
                {
                    graphic.SoftScore = value;
                }
                else
                {
                    graphic.Score = value;
                }
            }
            else
            {
                graphic.Score = value;
            }
        }
    }
}
