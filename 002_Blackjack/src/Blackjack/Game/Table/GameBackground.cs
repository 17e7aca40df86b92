/*
 * Dresses the table for the selected game mode when the scene starts. It takes the background,
 * description ribbon and bet spot color from the mode's asset data. It then fills the blackjack
 * and insurance rule labels from the rules config and re-applies the curved text warp to each.
 */
using Blackjack.Configuration;
using Manifesto;
using Manifesto.Data;
using Manifesto.GameModes.Data;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Blackjack.Game.Table {
    public class GameBackground : MonoBehaviour {
        [SerializeField]
        Image bgPattern;

        [SerializeField]
        TextMeshProUGUI insuranceRuleText;

        [SerializeField]
        TextMeshProUGUI blackjackPayoutLabel;

        [SerializeField]
        Image chipsBetSpot;

        [SerializeField]
        Image tableDescriptionRibbon;

        void Start() {
            GameModeAssetDatabase assetDatabase = DataManager.Instance.Get<GameModeAssetDatabase>();
            GameModeAssetData data = assetDatabase.GetData(GameConfig.Instance.SelectedMode.Name);
            bgPattern.sprite = data.TableBG;
            tableDescriptionRibbon.sprite = data.TableDescriptionRibbon;
            chipsBetSpot.color = data.ChipsBetSpotColor;

            // The payout is stored as a 2D vector holding a ratio, and each part is truncated to
            // an int. A value of (3, 2) gives the strings "3" and "2" for the localized format.
            int[] blackjackPayout = new int[] { (int)GameConfig.Instance.RulesConfig.BlackjackPayout.x, (int)GameConfig.Instance.RulesConfig.BlackjackPayout.y };

            blackjackPayoutLabel.text = string.Format("bg.blackjackretun".Localize(), blackjackPayout[0].ToString(), blackjackPayout[1].ToString());
            // Called after the text changes so the warp is computed for the new string.
            blackjackPayoutLabel.GetComponent<WarpText>().ApplyTextWarp();

            int[] insurancePayout = new int[] { (int)GameConfig.Instance.RulesConfig.InsurancePayout.x, (int)GameConfig.Instance.RulesConfig.InsurancePayout.y };

            // The third format argument is the mode's separator sprite name.
            insuranceRuleText.text = string.Format("bg.insurance".Localize(), insurancePayout[0].ToString(), insurancePayout[1].ToString(),
                data.TableDescriptionSeparatorSpriteName);
            insuranceRuleText.GetComponent<WarpText>().ApplyTextWarp();
        }
    }
}
