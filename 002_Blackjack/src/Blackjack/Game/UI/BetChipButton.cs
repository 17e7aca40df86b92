/*
 * Sets up a bet chip button: on Start it picks the chip sprite for the selected game mode, and
 * when it sits under a BetPanel a click adds it to the bet. SetupChip copies its value, sprite,
 * size and text color onto a ChipGraphic, then places that chip at this button and records the
 * position as the chip's Origin, which later return tweens fly back to.
 */
using UnityEngine;
using UnityEngine.UI;
using Blackjack.Configuration;
using Manifesto.Data;
using Manifesto.GameModes.Data;

namespace Blackjack.Game.UI
{
    [RequireComponent(typeof(Button))]
    public class BetChipButton : MonoBehaviour
    {
        public int ChipValue
        {
            get { return chipValue; }
            // Setting the value also reformats the label; a value typed into the serialized field
            // does not pass through this setter.
            set { chipValue = value; chipValueText.text = new NumberFormatter().Format(value); }
        }

        [SerializeField]
        Image                   chipImage;
        [SerializeField]
        Text                    chipValueText;
        [SerializeField]
        int                     chipValue;
        [SerializeField]
        ChipColor               color;

        Button                  button;
        RectTransform           rect;
        BetPanel                betPanel;

        public void Start()
        {
            button = GetComponent<Button>();
            rect = GetComponent<RectTransform>();
            RegisterChipEvent();
			
            GameModeAssetDatabase assets = DataManager.Instance.Get<GameModeAssetDatabase>();
            GameModeAssetData data = assets.GetData(GameConfig.Instance.SelectedMode.Name);

            // The ChipColor value, cast to an int, indexes the mode's chip sprite list.
            chipImage.sprite = data.ModeChips[(int)color];
        }

        public void SetupChip(ChipGraphic chip)
        {
	        chip.Setup(ChipValue, chipImage.sprite, rect.sizeDelta, chipValueText.color);
	        chip.Origin = transform.position;
	        chip.transform.position = transform.position;
        }

        private void RegisterChipEvent()
        {
            betPanel = GetComponentInParent<BetPanel>();

            if(betPanel)
            {
                button.onClick.AddListener(AddBet);
			}
        }

        private void AddBet()
        {
            betPanel.AddChipToBet(this);
        }
    }
}
