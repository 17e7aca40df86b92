/*
 * Analytics event names as string constants, split into app events, screen appearances and user
 * taps. Callers pass these values instead of literals, so each event keeps one spelling
 * everywhere. Because they are const, each value is compiled into every caller, so a changed value
 * takes effect only in code that is rebuilt. The strings are what get sent, and in several places
 * they differ from the constant names.
 */
namespace Blackjack.Configuration
{
	/// <summary>
	/// Events raised by game flow and systems rather than by taps: match and round lifecycle,
	/// shuffling, tutorials, sign-in, purchases, chip flow, offers and notifications.
	/// </summary>
	public static class TrackingAppEvents
	{
		//MATCH
		public const string MATCH_START = "match_start";
		public const string MATCH_END = "match_end";
		/// <summary>
		/// match_quit is a separate value from match_end, so the two are never counted under one
		/// name.
		/// </summary>
		public const string MATCH_QUIT = "match_quit";

		//ROUND
		public const string ROUND_START = "round_start";
		public const string ROUND_END = "round_end";

		//SHUFFLING
		public const string SHUFFLING_START = "shuffling_start";
		public const string SHUFFLING_END = "shuffling_end";

		//TUTORIAL
		public const string TUTORIAL_START = "tutorial_start";
		public const string TUTORIAL_END = "tutorial_end";
		public const string TUTORIAL_QUIT = "tutorial_quit";
		/// <summary>
		/// TIP_SHOW sits with the tutorial events but has no start or end pair.
		/// </summary>
		public const string TIP_SHOW = "tip_show";

		//ROULETTE
		public const string TUTORIAL_ROULETTE_START = "tutorial_roulette_start";
		/// <summary>
		/// These carry a roulette prefix, which keeps them apart from the main tutorial's
		/// tutorial_start and tutorial_end.
		/// </summary>
		public const string TUTORIAL_ROULETTE_END = "tutorial_roulette_end";

		//SIGN IN / LOGGING
		public const string LOGIN_SUCESS = "login_sucess";
		public const string LOGIN_CANCEL = "login_cancel";
		public const string LOGIN_ERROR = "login_error";
		public const string LOGOUT_SUCESS = "logout_sucess";

		//PURCHASES
		public const string PURCHASE_SUCESS = "purchase_sucess";
		/// <summary>
		/// The value ends in "duplicated" while the constant ends in DUPLICATE, so match on the
		/// value when reading recorded events.
		/// </summary>
		public const string PURCHASE_DUPLICATE = "purchase_duplicated";
		public const string PURCHASE_ERROR = "purchase_error";
		public const string PURCHASE_CANCEL = "purchase_cancel";

		//CHIPS
		public const string CHIPS_SINK = "resource_sink";
		/// <summary>
		/// Both chip events use generic resource names: CHIPS_SINK sends "resource_sink" and this
		/// one sends "resource_source".
		/// </summary>
		public const string CHIPS_SOURCE = "resource_source";


		//Daily Bonus
		public const string DAILY_BONUS_COLLECT = "daily_bonus_collect";

		//Daily Missions
		public const string DAILY_MISSION_COMPLETED_SHOW = "daily_mission_completed_show";
		/// <summary>
		/// The daily mission tutorial follows the same start, end and quit pattern as the main
		/// tutorial, with its own values.
		/// </summary>
		public const string TUTORIAL_DAILY_MISSIONS_START = "tutorial_daily_missions_start";
		public const string TUTORIAL_DAILY_MISSIONS_END = "tutorial_daily_missions_end";
		public const string TUTORIAL_DAILY_MISSIONS_QUIT = "tutorial_daily_missions_quit";

		//DEEP LINKING
		public const string DEEP_LINKING_INSTALL = "deep_linking_install";
		public const string DEEP_LINKING_OPEN = "deep_linking_open";

		//NOTIFICATIONS
		public const string LOCAL_NOTIFICATION_SCHEDULE = "local_notification_schedule";
		public const string LOCAL_NOTIFICATION_OPEN = "local_notification_open";
		public const string PUSH_NOTIFICATION_OPEN = "push_notification_open";
		/// <summary>
		/// The constant says RECEIVED, but the value sent is "device_push_token".
		/// </summary>
		public const string DEVICE_TOKEN_RECEIVED = "device_push_token";

		/// <summary>
		/// The rate box and push permission prompts sit in the notification group. Taps on their
		/// buttons have their own click_ values in TrackingUserEvents.
		/// </summary>
		public const string RATE_BOX_SHOW = "rate_box_show";
		public const string PUSH_PERMISSION_SHOW = "push_permission_show";
		public const string PUSH_PERMISSION_GRANTED = "push_permission_granted";

		//OFFERS
		public const string SPECIAL_OFFER_SHOW = "special_offer_show";
		public const string STARTER_OFFER_SHOW = "starter_offer_show";
		public const string NO_CHIPS_SALE_SHOW = "no_chips_sale_show";
		/// <summary>
		/// This is filed under offers and differs from
		/// TrackingUserEvents.CLICK_ROULETTE_BONUS_COLLECT, whose value carries a click_ prefix.
		/// </summary>
		public const string ROULETTE_BONUS_COLLECT = "roulette_bonus_collect";
		public const string FIRST_TIME_REWARD = "first_time_reward";
		public const string NO_ADS_AVAILABLE_SHOW = "no_ads_available_show";

		//daily missions
		public const string ALL_MISSIONS_COMPLETED_SHOW = "all_missions_completed_show";
	}

	/// <summary>
	/// Screen events mix two suffixes, "_appear" and "_opened", fixed per constant. Keep each one's
	/// suffix when changing a value.
	/// </summary>
	public static class TrackingScreenEvents
	{
		public const string WELCOME_SCREEN_APPEAR = "welcome_screen_appear";
		public const string ROULETTE_BONUS_SCREEN_APPEAR = "roulette_bonus_screen_appear";
		public const string DAILY_BONUS_SCREEN_APPEAR = "daily_bonus_screen_appear";
		public const string HOME_SCREEN_OPENED = "home_screen_opened";
		public const string MENU_SCREEN_OPENED = "menu_screen_opened";
		public const string RULES_SCREEN_OPENED = "rules_screen_opened";
		public const string CONTACT_SCREEN_OPENED = "contact_screen_opened";
		public const string PROFILE_SCREEN_OPENED = "profile_screen_opened";
		public const string STATS_SCREEN_OPENED = "stats_screen_opened";
		public const string STORE_SCREEN_OPENED = "store_screen_opened";
		public const string BETTING_SCREEN_APPEAR = "betting_screen_appear";
		public const string DAILY_MISSION_SCREEN_OPENED = "daily_mission_screen_opened";
		public const string GAME_SCREEN_APPEAR = "game_screen_appear";
	}

	/// <summary>
	/// Every value here starts with "click_" and names the button or choice it stands for.
	/// </summary>
	public static class TrackingUserEvents
	{
		public const string CLICK_MENU = "click_menu";
		public const string CLICK_PROFILE = "click_profile";
		public const string CLICK_PLAY = "click_play";
		public const string CLICK_STORE = "click_store";
		public const string CLICK_STORE_ICON = "click_store_icon";
		public const string CLICK_RATE_US = "click_rate_us";
		public const string CLICK_CONTACT = "click_contact";
		public const string CLICK_RULES = "click_rules";
		public const string CLICK_LOGIN = "click_login";
		public const string CLICK_LOGOUT = "click_logout";
		public const string CLICK_SOUNDS = "click_sounds";
		public const string CLICK_MUSIC = "click_music";
		public const string CLICK_ANIMATIONS = "click_animations";
		public const string CLICK_STATS = "click_stats";
		public const string CLICK_RANKING = "click_ranking";
		public const string CLICK_INVITE_FRIENDS = "click_invite_friends";
		public const string CLICK_MORE_GAMES = "click_more_games";
		public const string CLICK_PURCHASE = "click_purchase";
		public const string CLICK_PURCHASE_OFFER = "click_purchase_offer";
		public const string CLICK_PUSH_PERMISSION_ACCEPT = "click_push_permission_accept";
		public const string CLICK_PUSH_PERMISSION_DECLINE = "click_push_permission_decline";
		public const string CLICK_RATE_BOX_ACCEPT = "click_rate_box_accept";
		public const string CLICK_RATE_BOX_DECLINE = "click_rate_box_decline";
		public const string CLICK_DAILY_BONUS_COLLECT = "click_daily_bonus_collect";
		public const string CLICK_QUIT_CONFIRM = "click_quit_confirm";
		public const string CLICK_QUIT_CANCEL = "click_quit_cancel";
		public const string CLICK_TUTORIAL_CONFIRM = "click_tutorial_confirm";
		public const string CLICK_TUTORIAL_CANCEL = "click_tutorial_cancel";
		public const string CLICK_ROULETTE_BONUS_BADGE = "click_roulette_bonus_badge";
		/// <summary>
		/// The constant ends in STORE, but it sends "click_roulette_bonus_free". That matches the
		/// FREE wording of CLICK_ROULETTE_BONUS_FREE_RV_SKIP below.
		/// </summary>
		public const string CLICK_ROULETTE_BONUS_STORE = "click_roulette_bonus_free";
		public const string CLICK_ROULETTE_BONUS_SPIN = "click_roulette_bonus_spin";
		public const string CLICK_ROULETTE_BONUS_STOP = "click_roulette_bonus_stop";
		public const string CLICK_ROULETTE_BONUS_COLLECT = "click_roulette_bonus_collect";
		public const string CLICK_WATCH_AD_STORE = "click_watch_ad_store";
		public const string CLICK_NO_ADS_OK = "click_no_ads_ok";
		/// <summary>
		/// Three skip values keep the badge, free and plain roulette entry points apart.
		/// </summary>
		public const string CLICK_ROULETTE_BONUS_BADGE_RV_SKIP = "click_roulette_bonus_badge_rv_skip";
		public const string CLICK_ROULETTE_BONUS_FREE_RV_SKIP = "click_roulette_bonus_free_rv_skip";
		public const string CLICK_ROULETTE_BONUS_RV_SKIP = "click_roulette_bonus_rv_skip";
		public const string CLICK_RV_DOUBLE_BLACKJACK = "click_rv_double_blackjack";
		public const string CLICK_STARTER_OFFER_BADGE = "click_starter_offer_badge";
		public const string CLICK_SPECIAL_OFFER_BADGE = "click_special_offer_badge";


		//quests and missions

		public const string CLICK_DAILY_MISSIONS = "click_daily_missions";
		/// <summary>
		/// CLICK_DAILY_MISSIONS and this _ICON variant are distinct values, as are CLICK_STORE and
		/// CLICK_STORE_ICON.
		/// </summary>
		public const string CLICK_DAILY_MISSIONS_ICON = "click_daily_missions_icon";
		public const string CLICK_DAILY_MISSION_COLLECT = "click_daily_mission_collect";
		public const string CLICK_DAILY_MISSION_SKIP = "click_daily_mission_skip";


		public const string CLICK_LOBBY = "click_lobby";




	}
}
