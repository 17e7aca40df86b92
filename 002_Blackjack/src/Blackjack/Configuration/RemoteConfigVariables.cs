/*
 * Key strings for reading remote settings, grouped by store, notifications, links and table rules.
 * The gameplay keys are format strings that string.Format fills in before the lookup.
 */
namespace Blackjack.Configuration
{
	/// <summary>
	/// Key values are case sensitive and mixed, and some differ from their constant names:
	/// STORE_ITEMS reads "PRODUCTS_DEFINITION". Look up by value, not by constant name.
	/// </summary>
	public static class RemoteConfigVariables
	{
		//JSON

		public const string JSON_REWARDS = "json_rewards";

		//Store

		public const string STORE_ITEMS = "PRODUCTS_DEFINITION";
		public const string STORE_PACKAGES_CONFIG = "STORE_PACKAGES_CONFIG";
		public const string STORE_OFFERS_CONFIG = "STORE_OFFERS_CONFIG";
		public const string DAILY_QUEST_CONFIG = "DAILY_QUEST_CONFIG";

		//Notifications

		public const string POPUP_RATE_WINS = "popup_rate_wins";
		public const string POPUP_PUSH_FREQUENCY = "popup_push_frequency";
		public const string NOTIFICATION_STARTER_OFFER = "NOTIFICATION_STARTER_OFFER";
		public const string NOTIFICATION_SPECIAL_OFFER = "NOTIFICATION_SPECIAL_OFFER";

		//Urls

		public const string URL_RATE_ANDROID = "url_rate_android";
		public const string URL_RATE_IOS = "url_rate_ios";
		public const string URL_RULES = "url_rules";
		public const string URL_CONTACT = "url_contact";
		public const string URL_RATEFEEDBACK = "url_ratefeedback";

		//Gameplay

		public const string MODE_VARIABLE = "{0}_{1}";
		public const string MODE_MINBET = "{0}_minbet";
		public const string MODE_MAXBET = "{0}_maxbet";
		public const string MODE_DECKCOUNT = "{0}_deckcount";
		public const string MODE_CHIPSINTABLE = "{0}_chipsintable";
		public const string RULE_INSURANCE_PAYOUT = "rule_insurance_payout";
		public const string RULE_BLACKJACK_PAYOUT = "rule_blackjack_payout";
	}
}
