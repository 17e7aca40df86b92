/*
 * Holds per-game-mode art and audio for menus and the table, and a database asset that lists these
 * entries and finds one by mode name. Each entry is matched to a mode only through its gameMode
 * string. A lookup scans the list in order and returns the first entry whose name matches, or null
 * if none does.
 */
using Manifesto.Audio;
using Manifesto.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Manifesto.GameModes.Data
{
    [Serializable]
    public class GameModeAssetData
    {
        [SerializeField]
        private string gameMode;
        [SerializeField]
        private Sprite bgImage;
        [SerializeField, Header("In-game")]
        private GameAudioClip gameTheme;
        [SerializeField]
        private Sprite[] modeChips;
        [SerializeField]
        private Sprite tableBG;
        [SerializeField]
        private Color chipsBetSpotColor;
        [SerializeField]
        private Sprite cardShoe;
        [SerializeField]
        private Sprite cardBack;

        public string GameMode { get { return gameMode; } set { gameMode = value; } }
        public Sprite BgImage { get { return bgImage; } set { bgImage = value; } }
        public Sprite[] ModeChips { get { return modeChips; } set { modeChips = value; } }
        public Sprite TableBG { get { return tableBG; } set { tableBG = value; } }
        public Sprite CardShoe { get { return cardShoe; } set { cardShoe = value; } }
        public Sprite CardBack { get { return cardBack; } set { cardBack = value; } }
        public Color ChipsBetSpotColor { get { return chipsBetSpotColor; } set { chipsBetSpotColor = value; } }
        public GameAudioClip GameTheme { get { return gameTheme; } set { gameTheme = value; } }
        /// <summary>
        /// Public fields, unlike the backing-field properties above, so they are serialized and
        /// edited directly.
        /// </summary>
        public Sprite TableDescriptionRibbon;
        public String TableDescriptionSeparatorSpriteName;
    }
	
	public class GameModeAssetDatabase: GameDatabase
	{
		/// <summary>
		/// Fixed location string exposed for code that loads this database.
		/// </summary>
		public static String Path { get { return "Config/gameModeAssets"; } }
		
		[SerializeField]
		private List<GameModeAssetData> gameModesData;		
		public List<GameModeAssetData> GameModesData { get { return gameModesData; } set { gameModesData = value; } }
		/// <summary>
		/// Matching is an exact, case-sensitive string comparison, and duplicate names resolve to
		/// the earliest entry.
		/// </summary>
		public GameModeAssetData GetData(String gameModeName)
		{
			foreach(GameModeAssetData item in gameModesData)
			{
				if(item.GameMode == gameModeName) return item;
			}
			
			return null;
		}
	}
}
