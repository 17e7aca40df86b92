/*
 * Fills each wheel section from the reward at the same index and sets the localized title. Colors
 * come from HTML color strings. A string that does not parse is logged as an error, and the
 * section is still set up. The reward list needs at least as many entries as there are sections;
 * any extra rewards are ignored.
 */
using Blackjack.Rewards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RouletteScreenView : MonoBehaviour
{
    [SerializeField] private RouletteSectionView[] rouletteSections;
    [SerializeField] private TextMeshProUGUI rouletteTitle;
    [SerializeField] private string rouletteTitleLocalizeKey;

    public void SetupRoulette(RouletteReward[] rewardList)
    {   
        for(int i = 0; i < rouletteSections.Length; i++)
        {
            RouletteReward info = rewardList[i];
            Color backgroundColor, textColor;
            if (!ColorUtility.TryParseHtmlString(info.BackgroundColor, out backgroundColor))
            {
                Debug.LogError("[RouletteScreenView] SetupRoulette: Cannot parse hex(" + info.BackgroundColor + ") to color!");
            }
            if (!ColorUtility.TryParseHtmlString(info.TextColor, out textColor))
            {
                Debug.LogError("[RouletteScreenView] SetupRoulette: Cannot parse hex(" + info.TextColor + ") to color!");
            }
            
            // Setup text
            rouletteSections[i].SetupSection(info.Value.ToString(), textColor, backgroundColor);
        }
        rouletteTitle.text = rouletteTitleLocalizeKey.Localize();
    }
}
