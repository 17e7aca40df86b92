using Blackjack.Configuration;
using Blackjack.Game.UI;
using Manifesto.Audio;
using Manifesto.Data;
using Manifesto.GameModes;
using Manifesto.GameModes.Data;
using Manifesto.UI.Popup;
using UnityEngine;
using Xunit;

namespace Blackjack.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void ShownPopupIsTopmostAndClosingPopsTheStack()
        {
            TestHost.Boot();
            var control = TestHost.Find<PopupControlBehaviour>();
            GenericPopup below = control.TopmostPopup;
            bool confirmed = false;
            bool cancelled = false;

            var first = control.ShowPopup<ConfirmationPopup>();
            first.SetData("a", "b", () => confirmed = true);
            Assert.Same(first, control.TopmostPopup);
            first.OnConfirmButton();
            TestHost.Run(0.1f);
            Assert.True(confirmed);
            Assert.True(first == null);
            Assert.Same(below, control.TopmostPopup);

            var second = control.ShowPopup<ConfirmationPopup>();
            second.SetCancelCallback(() => cancelled = true);
            second.Close();
            TestHost.Run(0.1f);
            Assert.True(cancelled);
            Assert.Same(below, control.TopmostPopup);
        }

        [Fact]
        public void KeysLocalizeToEnglishAndMissingKeysShowThemselves()
        {
            TestHost.Fresh();
            Assert.Equal("Leave table", "popup.exit.title".Localize());
            Assert.Equal("no.such.key", "no.such.key".Localize());
        }

        [Fact]
        public void SoundSettingMutesTheSfxChannelAndIsKept()
        {
            TestHost.Boot();
            GameConfig.Instance.SetSoundEnable(false);

            Assert.True(AudioManager.Instance.IsChannelMute((int)Channel.SFX));
            Assert.False(AudioManager.Instance.IsChannelMute((int)Channel.Mix));
            Assert.Equal(0, PlayerPrefs.GetInt("SOUND_ENABLE", 1));
        }

        [Fact]
        public void SelectedCasinoParametersComeFromTheGameModesData()
        {
            TestHost.Boot();
            GameMode macau = GameConfig.Instance.ModesConfig.GameModes[2];
            GameConfig.Instance.SetGameMode(macau);

            Assert.Equal(250, GameConfig.Instance.MinBet);
            Assert.Equal(10000, GameConfig.Instance.MaxBet);
            Assert.Equal(new[] { 250, 500, 1000, 2500, 5000 }, GameConfig.Instance.ChipsInTable);
        }

        [Fact]
        public void EveryCasinoHasItsAssets()
        {
            TestHost.Boot();
            var database = DataManager.Instance.Get<GameModeAssetDatabase>();
            Assert.Same(database, DataManager.Instance.Get<GameModeAssetDatabase>());
            foreach (GameMode mode in GameConfig.Instance.ModesConfig.GameModes)
            {
                GameModeAssetData data = database.GetData(mode.Name);
                Assert.NotNull(data);
                Assert.Equal(5, data.ModeChips.Length);
            }
        }
    }
}
