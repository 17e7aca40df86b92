/*
 * Shows the player's statistics as horizontally scrolled pages: page 0 is the global panel and
 * each game mode gets a clone of it on pages 1 to n. LoadStats reads each mode's stats, clones and
 * fills a panel, then sums all modes into the global totals. SetData must run before Start
 * resumes, since Start walks gameModePanels, and scroll callbacks then move every panel's icon and
 * carry the vertical scroll between pages.
 */
namespace Blackjack.Menu.UI
{
	using Blackjack.Configuration;
	using Manifesto.GameModes;
	using Manifesto.UI.Popup;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class ProfilePopup : GenericPopup
	{
		[SerializeField]
		private GameObject loggedInPane;

		[SerializeField]
		private ProfileStatsPanel globalStatsPanel;

		[SerializeField]
		private Image loadingImage;

		private List<RoomStats> dataPerTable;
		private RoomStats globalStats;
		private List<ProfileStatsPanel> gameModePanels;

		private int currentPage;

		private void Awake()
		{
			this.loadingImage.enabled = true;
		}

		/// <summary>
		/// The two frame waits let layout and each panel's own Start compute icon targets before
		/// the first ScrollUpdated(0) places the icons for page 0.
		/// </summary>
		private IEnumerator Start()
		{
			// mandatory waits to init the scroll widget... ugly but works.
			TrackingManager.SendScreenTrackingEvent("stats_screen_opened");
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			foreach (var panel in this.gameModePanels)
			{
				panel.ScrollUpdated(0.0f);
			}

			this.loadingImage.enabled = false;
		}

		public void SetData()
		{
			this.LoadStats();
		}

		private void LoadStats()
		{
			this.dataPerTable = new List<RoomStats>();
			this.globalStats = new RoomStats();

			var gameModes = GameConfig.Instance.ModesConfig.GameModes;
			this.gameModePanels = new List<ProfileStatsPanel>();

			var roomStatsPerGameMode = new List<RoomStats>();
			for (var i = 0; i < gameModes.Count; i++)
			{
				var tableStats = StatisticsManager.Instance.GetRoomStats(gameModes[i].Name);
				roomStatsPerGameMode.Add(tableStats);
				this.dataPerTable.Add(tableStats);

				// Each clone copies the global panel as it is at this moment, before the global
				// panel gets its own name and page, and is then given its own values.
				var panel = Instantiate(this.globalStatsPanel);
				panel.transform.SetParent(this.globalStatsPanel.transform.parent, false);
				panel.SetIcon(gameModes[i].Image);
				panel.SetName(gameModes[i].DisplayName.Localize());
				// Pages are counted as modes plus the global page; with 3 modes the total is 4,
				// the global panel is page 0 and mode i is page i+1.
				panel.AssignPage(i + 1, gameModes.Count + 1);

				this.gameModePanels.Add(panel);

				this.UpdateStatsTable(i);
			}

			// Global panel last for readability
			this.PopulateGlobalPanelData(roomStatsPerGameMode);

			this.globalStatsPanel.SetName("popup.profile.globalstats".Localize());
			this.globalStatsPanel.AssignPage(0, gameModes.Count + 1);

			this.UpdateStatsTable();
		}

		private void PopulateGlobalPanelData(List<RoomStats> roomStats)
		{
			for (var i = 0; i < roomStats.Count; i++)
			{
				// The global totals are the sum of every mode's stats, added through
				// RoomStats.AddStats.
				this.globalStats.AddStats(roomStats[i]);
			}
		}

		/// <summary>
		/// -1 selects the global panel; any other value indexes gameModePanels and dataPerTable,
		/// which are filled in step.
		/// </summary>
		private void UpdateStatsTable(int mode = -1)
		{
			if (mode == -1)
			{
				this.globalStatsPanel.ShowTableData(this.globalStats);
			}
			else
			{
				this.gameModePanels[mode].ShowTableData(this.dataPerTable[mode]);
			}
		}

		private ProfileStatsPanel GetPanelByPage(int page)
		{
			if (page == 0)
			{
				return this.globalStatsPanel;
			}

			if (page > 0 && page <= this.gameModePanels.Count)
			{
				return this.gameModePanels[page - 1];
			}

			// Pages outside 0 to the number of modes give null, which OnScrollToMode treats as no
			// move.
			return null;
		}

		// callbacks //
		public void OnScrollValueChanged(Vector2 scrollPos)
		{
			// Every panel gets the same horizontal position and places its own icon relative to
			// its own page.
			this.globalStatsPanel.ScrollUpdated(scrollPos.x);
			foreach (var panel in this.gameModePanels)
			{
				panel.ScrollUpdated(scrollPos.x);
			}
		}

		public void OnScrollToMode(int page)
		{
			var targetPanel = GetPanelByPage(page);

			if (targetPanel)
			{
				var sourcePage = this.GetPanelByPage(this.currentPage);

				// Carries the vertical scroll of the page being left to the new one, so both show
				// the same rows.
				targetPanel.SetScroll(sourcePage.GetScroll());
				this.currentPage = page;
			}
		}
	}
}
