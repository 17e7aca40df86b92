namespace Blackjack.Configuration
{
	/// <summary>
	/// Smart ads events.
	/// </summary>
	public class SmartAdsEvents
	{
		/// <summary>
		/// The lazy initialize event value.
		/// </summary>
		public const string LAZY_INITIALIZE = "AdvertisingEvent_LazyInitialize";
		/// <summary>
		/// The round end event value.
		/// </summary>
		public const string ROUND_END = "sm_round_end";
		/// <summary>
		/// The click match quit confirm event value.
		/// </summary>
		public const string CLICK_MATCH_QUIT_CONFIRM = "sm_click_quit_confirm";
		/// <summary>
		/// The click rate box decline event value.
		/// </summary>
		public const string CLICK_RATE_BOX_DECLINE = "sm_click_rate_box_decline";
		/// <summary>
		/// The click watch ad store event value.
		/// </summary>
		public const string CLICK_WATCH_AD_STORE = "sm_click_watch_ad_store";
		/// <summary>
		/// The click roulette bonus rv skip event value.
		/// </summary>
		public const string CLICK_ROULETTE_BONUS_RV_SKIP = "sm_click_roulette_bonus_rv_skip";
		/// <summary>
		/// The click rv double blackjack event value.
		/// </summary>
		public const string CLICK_RV_DOUBLE_BLACKJACK = "sm_click_rv_double_blackjack";
		/// <summary>
		/// The click daily mission skip event value.
		/// </summary>
		public const string CLICK_DAILY_MISSION_SKIP = "sm_click_daily_mission_skip";

		/// <summary>
		/// The on interstitial result event value.
		/// </summary>
		public const string ON_INTERSTITIAL_RESULT = "BannerEvent_AdsResult";
		/// <summary>
		/// The on interstitial dismiss event value.
		/// </summary>
		public const string ON_INTERSTITIAL_DISMISS = "BannerEvent_OnDismissScreen";

		/// <summary>
		/// The check rewarded video available event value.
		/// </summary>
		public const string CHECK_REWARDED_VIDEO_AVAILABLE = "CheckRewardedVideoAvailable";
		/// <summary>
		/// The on check rewarded video available event value.
		/// </summary>
		public const string ON_CHECK_REWARDED_VIDEO_AVAILABLE = "BannerEvent_RewardedVideoCheckAdAvailable";
		/// <summary>
		/// The on rewarded video ads result event value.
		/// </summary>
		public const string ON_REWARDED_VIDEO_ADS_RESULT = "BannerEvent_RewardedVideoAdsResult";
		/// <summary>
		/// The on rewarded video on close event value.
		/// </summary>
		public const string ON_REWARDED_VIDEO_ON_CLOSE = "BannerEvent_RewardedVideoOnCloseScreen";
	}
}
