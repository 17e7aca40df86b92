/*
 * Sound configuration asset. Each field pairs an AudioClip with the channel it plays on, and the
 * fields are grouped under inspector headers for music, table, interface and roulette. DataManager
 * locates the asset through the static Path.
 */
using Manifesto.Audio;
using Manifesto.Data;
using UnityEngine;

namespace Blackjack.Configuration.Sound
{
    /// <summary>
    /// The game's sounds, read through AudioManager.Instance.Data.
    /// </summary>
    public class AudioData : GameDatabase
    {
        /// <summary>
        /// Must remain a public static field or property named Path, because DataManager looks it
        /// up by that name through reflection. The value is a path relative to Resources.
        /// </summary>
        public static string Path = "Config/audio";

        [Header("Music")]
        public GameAudioClip GameTheme;

        [Header("Table")]
        public GameAudioClip VictoryTheme;
        public GameAudioClip BlackJackTheme;
        public GameAudioClip DefeatTheme;
        public GameAudioClip Standing;
        public GameAudioClip Splitting;
        public GameAudioClip MoneyIncrease;
        public GameAudioClip PlacingChips;
        public GameAudioClip DealingCard;
        public GameAudioClip DeckShuffle;
        public GameAudioClip ShuffleCardMovement;
        public GameAudioClip BlackjackResult;

        [Header("Interface")]
        public GameAudioClip TapButton;
        public GameAudioClip SwipeScroll;
        public GameAudioClip DailyBonus;
        public GameAudioClip DailyMissionComplete;

        [Header("Roulette")]
        public GameAudioClip RouletteButtonClick;
        public GameAudioClip RouletteSpinning;
        public GameAudioClip RouletteChipsExplosion;
        public GameAudioClip RouletteStopping;
        public GameAudioClip RouletteCongratulations;
    }
}
