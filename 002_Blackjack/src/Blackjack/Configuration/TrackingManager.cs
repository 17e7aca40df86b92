using Renvarix.AppEngine;
using System.Collections.Generic;
using System;
using System.Threading;
using UnityEngine;



#if UNITY_ANDROID
using ConnectorBroker;
#endif

namespace Blackjack.Configuration {
    public static class TrackingManager {

        private static System.Threading.Semaphore semaphore;
        private static Action<object> OnAnalyticsEvent;

        //screen events
        public const string SCREEN_UNKNOWN = "unknown";
        public const string SCREEN_LOBBY = "lobby";
        public const string SCREEN_MENU = "menu";
        public const string SCREEN_PROFILE = "profile";
        public const string SCREEN_GAME = "game";
        public const string SCREEN_RANKING = "ranking";
        public const string SCREEN_STORE = "store";
        public const string SCREEN_TUTORIAL = "tutorial";
        public const string SCREEN_ROULETTE = "roulette";
        public const string SCREEN_NO_ADS_AVAILABLE_POPUP = "no_ads_available_popup";
        public const string SCREEN_DAILY_QUESTS = "daily_quests";

        public const string POPUP_NO_COINS = "popup_no_coins";
        public const string POPUP_SALE = "popup_sale";
        public const string POPUP_FIRST_TIME_REWARD = "popup_first_time_reward";
        public const string POPUP_DAILY_REWARD = "popup_daily_reward";
        public const string POPUP_SPECIAL_OFFER = "popup_special_offer";
        public const string POPUP_STARTER_OFFER = "popup_starter_offer";
        public const string POPUP_NO_CHIPS_SALE = "popup_no_chips_sale";
        public const string POPUP_DAILY_MISSION_COMPLETED = "popup_daily_mission_completed";
        public const string POPUP_ALL_DAILY_MISSIONS_COMPLETED = "popup_all_daily_missions_completed";

        //chips sink
        public const string SINK_TYPE_GAME = "game";
        public const string SINK_BET = "bet";
        public const string SINK_INSURANCE = "insurance";
        public const string SINK_DOUBLE = "double";
        public const string SINK_SPLIT = "split";

        //chip sources
        public const string SOURCE_TYPE_GAME = "game";
        public const string SOURCE_TYPE_REWARD = "reward";
        public const string SOURCE_TYPE_PURCHASE = "purchase";

        public const string SOURCE_FIRST_LOGIN_BONUS = "first_login_bonus";
        public const string SOURCE_DAILY_BONUS = "daily_bonus";
        public const string SOURCE_WIN = "win";
        public const string SOURCE_DRAW = "draw";
        public const string SOURCE_BLACKJACK = "blackjack";
        public const string SOURCE_INSURANCE = "insurance";
        public const string SOURCE_ROULETTE = "roullete";
        public const string SOURCE_REWARDED_VIDEO_STORE = "rewarded_video_store";
        public const string SOURCE_REWARDED_VIDEO_ROULETTE = "rewarded_video_roulette";
        public const string SOURCE_REWARDED_VIDEO_DOUBLE_BLACKJACK = "rewarded_video_double_blackjack";

        // notification events
        public const string NOTIFICATION_DAILY_BONUS = "daily_bonus";
        public const string NOTIFICATION_ROULETTE_REWARD = "roulette_reward";

        // event types
        public const string EVENT_TYPE_RESOURCE = "resource";
        public const string EVENT_TYPE_REVENUE = "revenue";
        public const string EVENT_TYPE_PUSH_TOKEN = "device_token_received";

        static TrackingManager() {
            semaphore = new System.Threading.Semaphore(1,1);
        }

        //Round Events
        public static void SendRoundStartEvent(string eventName, string screen, RoundEvent roundEvent, int playerChips, int playerBet, bool isSplit)
        {
            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

            analyticsParameters["screen"] = screen;
            analyticsParameters["game_room"] = roundEvent.modeName;
            analyticsParameters["player_bet"] = playerBet.ToString();
            analyticsParameters["round_number"] = roundEvent.roundNumber.ToString();
            analyticsParameters["player_cards"] = roundEvent.playerHand.ToString();
            analyticsParameters["player_cards_points"] = roundEvent.playerHand.RawScore.ToString();
            analyticsParameters["crupie_cards"] = roundEvent.dealerHand.ToString();
            analyticsParameters["crupie_cards_points"] = roundEvent.dealerHand.RawScore.ToString();
            if(isSplit)
            {
                analyticsParameters["player_cards_split"] = roundEvent.splitHand.ToString();
                analyticsParameters["player_cards_points_split"] = roundEvent.splitHand.RawScore.ToString();
            }
            analyticsParameters["player_chips"] = playerChips.ToString();
            

            SendAnalyticsEvent(eventName, analyticsParameters);
        }

        public static void SendRoundEndEvent(string eventName, string screen, RoundEvent roundEndEvent, int playerChips, RoundStats roundStats)
        {
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"]               = screen;
			analyticsParameters["game_room"]            = roundEndEvent.modeName;
			analyticsParameters["player_bet"]           = roundStats.roundBet.ToString();
			analyticsParameters["round_number"]         = roundEndEvent.roundNumber.ToString();
			analyticsParameters["player_cards"]         = roundEndEvent.playerHand.ToString();
			analyticsParameters["player_cards_points"]  = roundEndEvent.playerHand.RawScore.ToString();
			analyticsParameters["crupie_cards"]         = roundEndEvent.dealerHand.ToString();
			analyticsParameters["crupie_cards_points"]  = roundEndEvent.dealerHand.RawScore.ToString();
            if (roundStats.splitCount > 0)
            {
                analyticsParameters["player_cards_split"] = roundEndEvent.splitHand.ToString();
                analyticsParameters["player_cards_points_split"] = roundEndEvent.splitHand.RawScore.ToString();
            }
            analyticsParameters["match_duration"]       = roundStats.roundTime.ToString();
			analyticsParameters["player_chips"]         = playerChips.ToString();
			analyticsParameters["delta_chips"]          = roundStats.roundDeltaChips.ToString();
			analyticsParameters["result"]               = roundEndEvent.result.ToString().ToLower();
			analyticsParameters["stand_count"]          = roundStats.standCount.ToString();
			analyticsParameters["double_count"]         = roundStats.doubleCount.ToString();
			analyticsParameters["hit_count"]            = roundStats.hitCount.ToString();
			analyticsParameters["split_count"]          = roundStats.splitCount.ToString();
			analyticsParameters["surrender_count"]      = roundStats.surrenderCount.ToString();

			RoomStats roomStats = StatisticsManager.Instance.GetCurrentRoomStats();
            string roundPlayedKey = string.Format(TrackingOneSignalTags.KEY_ROOM_ROUNDS_PLAYED_FORMAT, roundEndEvent.modeName);
            OneSignal.SendTag(roundPlayedKey, roomStats.gameCount.ToString());

			GameStatistics globalStats = StatisticsManager.Instance.GenerateGameStatistics();
            OneSignal.SendTag(TrackingOneSignalTags.KEY_ROUNDS_PLAYED, globalStats.gameCount.ToString());
            OneSignal.SendTag(TrackingOneSignalTags.KEY_PLAYER_BETS, globalStats.totalBet.ToString());
            OneSignal.SendTag(TrackingOneSignalTags.KEY_PLAYER_AVERAGE_BET, globalStats.averageBet.ToString());
            OneSignal.SendTag(TrackingOneSignalTags.KEY_PLAYER_CHIPS_WINS, globalStats.totalEarned.ToString());
			OneSignal.SendTag(TrackingOneSignalTags.KEY_WINS, globalStats.winCount.ToString());
			OneSignal.SendTag(TrackingOneSignalTags.KEY_DEFEATS, globalStats.loseCount.ToString());

			SendAnalyticsEvent(eventName, analyticsParameters);
        }

		public static void SendMatchEvent(string eventName, string screen, string gameRoom, int playerChips, float time = -1f, int roundTotal = -1, string deltaChips = null)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string> ();

			analyticsParameters["screen"]       = screen;
			analyticsParameters["game_room"]    = gameRoom;
			analyticsParameters["player_chips"] = playerChips.ToString();

			if (time >= 0f) 
			{
				analyticsParameters["match_duration"] = time.ToString();
			}
			if (roundTotal >= 0) 
			{
				analyticsParameters["round_total"] = roundTotal.ToString();
			}
			if (!string.IsNullOrEmpty(deltaChips)) 
			{
				analyticsParameters["delta_chips"] = deltaChips;
			}

			SendAnalyticsEvent(eventName, analyticsParameters);
		}

		//Purchase Events
		public static void SendPurchaseClickEvent(string eventName, string screen, string packageBundle, string quantity, string type)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			analyticsParameters["package_bundle"] = packageBundle;
            analyticsParameters["item_quantity"] = quantity;
            analyticsParameters["item_type"] = type;

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

        public static void SendPurchaseOfferClickEvent(string screen, string packageBundle, string quantity, string type, string currency, string playerChips, string price)
        {
            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

            analyticsParameters["screen"] = screen;
            analyticsParameters["package_bundle"] = packageBundle;
            analyticsParameters["item_quantity"] = quantity;
            analyticsParameters["item_type"] = type;
            analyticsParameters["currency"] = currency;
            analyticsParameters["player_chips"] = playerChips;
            analyticsParameters["price"] = price;

            SendAnalyticsEvent("click_purchase_offer", analyticsParameters);
        }


		public static void SendPurchaseSuccessedEvent(string screen, string packageBundle, string packageName, string quantity, string type, string currency, string value, string orderId, bool specialOffer){
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
            analyticsParameters["event_type"] = EVENT_TYPE_REVENUE;
			analyticsParameters["order_id"] = orderId;
			analyticsParameters["currency"] = currency;
			analyticsParameters["item_id"] = packageBundle;
			analyticsParameters["item_name"] = packageName;
			analyticsParameters["item_quantity"] = quantity;
			analyticsParameters["item_type"] = type;
			analyticsParameters["item_price"] = value.Replace(',', '.');
			analyticsParameters["special_offer"] = specialOffer.ToString();

			SendAnalyticsEvent ("purchase_sucess", analyticsParameters);
		}

        public static void SendPurchaseDuplicatedEvent(string screen, string packageBundle, string packageName, string quantity, string type, string currency, string value, string orderId, bool specialOffer, string errorMessage)
        {
            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

            analyticsParameters["screen"] = screen;
            analyticsParameters["order_id"] = orderId;
            analyticsParameters["currency"] = currency;
            analyticsParameters["item_id"] = packageBundle;
            analyticsParameters["item_name"] = packageName;
            analyticsParameters["item_quantity"] = quantity;
            analyticsParameters["item_type"] = type;
            analyticsParameters["item_price"] = value.Replace(',', '.');
            analyticsParameters["special_offer"] = specialOffer.ToString();
            analyticsParameters["error_message"] = errorMessage;

            SendAnalyticsEvent("purchase_duplicated", analyticsParameters);
        }


        public static void SendPurchaseErrorEvent(string eventName, string screen, string packageBundle, string packageName, string quantity, string type, bool specialOffer, string errorMessage = null){
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			analyticsParameters["item_id"] = packageBundle;
			analyticsParameters["item_name"] = packageName;
			analyticsParameters["item_quantity"] = quantity;
			analyticsParameters["item_type"] = type;
			analyticsParameters["special_offer"] = specialOffer.ToString();
            if (errorMessage != null)
            {
                analyticsParameters["error_message"] = errorMessage;
            }

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

		//Push Events
		public static void SendPushPermissionEvent(string eventName, int popupCount)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

            analyticsParameters["screen"] = SCREEN_LOBBY;
			analyticsParameters["push_permission_count"] = popupCount.ToString();

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

        public static void SendPushTokenRetrievedEvent(string token)
        {
            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();
            analyticsParameters["event_type"] = EVENT_TYPE_PUSH_TOKEN;
            analyticsParameters["device_token_string"] = token;

            SendAnalyticsEvent("device_push_token", analyticsParameters);
        }

        public static void SendNotificaionPermissionGrantedEvent (string token)
        {

            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();
            analyticsParameters["screen"] = SCREEN_LOBBY;
            analyticsParameters["token"] = token;


            SendAnalyticsEvent("push_permission_granted", analyticsParameters);
        }

		//Rate App Events
		public static void SendRateBoxEvent(string eventName, int popupCount)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = SCREEN_LOBBY;
			analyticsParameters["rate_box_count"] = popupCount.ToString();

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

		//Sale Events
		public static void SendSalePopupEvent(string eventName, int popupCount)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = SCREEN_LOBBY;
			analyticsParameters["special_offer_count"] = popupCount.ToString();

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

		//Bonus Events
		public static void SendFirstTimeRewardEvent(string eventName, string itemType, int itemQuantity)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = TrackingManager.POPUP_FIRST_TIME_REWARD;
			analyticsParameters["item_type"] = itemType.ToString();
			analyticsParameters["item_quantity"] = itemQuantity.ToString();

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

		public static void SendDailyBonusEvent(string eventName, int itemQuantity, string itemType, int consecutiveDays, int bonusDay)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = TrackingManager.POPUP_DAILY_REWARD;
			analyticsParameters["item_quantity"] = itemQuantity.ToString();
			analyticsParameters["item_type"] = itemType.ToString();
			analyticsParameters["consecutive_days"] = consecutiveDays.ToString();
            analyticsParameters["bonus_category"] = string.Format("day_{0}", bonusDay);

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

        //Roulette Events
        public static void SendCollectedRouletteRewardEvent(int itemQuantity, string itemType, int consecutiveTimes)
        {
            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

            analyticsParameters["screen"] = TrackingManager.SCREEN_ROULETTE;
            analyticsParameters["item_quantity"] = itemQuantity.ToString();
            analyticsParameters["item_type"] = itemType;
            analyticsParameters["consecutive_times"] = consecutiveTimes.ToString();

            SendAnalyticsEvent("roulette_bonus_collect", analyticsParameters);
        }

        //Send Local Notification
        public static void SendLocalNotificationEvent(string eventName, string type)
        {
            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

            analyticsParameters["notification_type"] = type;

            SendAnalyticsEvent(eventName, analyticsParameters);
        }

        //Send Push Notification
        public static void SendPushNotificationEvent(string eventName, string id, string title, string body, Dictionary<string, string> additionalData)
        {
            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

            analyticsParameters.Add("id", id);
            analyticsParameters.Add("title", title);
            analyticsParameters.Add("body", body);

            foreach (KeyValuePair<string, string> item in additionalData)
            {
                analyticsParameters[item.Key] = item.Value;
            }

            SendAnalyticsEvent(eventName, analyticsParameters);
        }

        //Send Deep linking Event
        public static void SendDeepLinkingEvent(string eventName, string source, string id, string title, string screen)
        {
            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

            analyticsParameters.Add("source", source);
            analyticsParameters.Add("id", id);
            analyticsParameters.Add("title", title);
            analyticsParameters.Add("screen", screen);

            SendAnalyticsEvent(eventName, analyticsParameters);
        }

		//Chips sink / source Events
		public static void SendChipsSourceEvent(string screen,string sourceType, string itemId, string itemType, int itemQuantity)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			analyticsParameters["event_type"] = EVENT_TYPE_RESOURCE;
			analyticsParameters["item_type"] = itemType;
			analyticsParameters["item_quantity"] = itemQuantity.ToString();
			analyticsParameters["item_id"] = itemId;
			analyticsParameters["source_type"] = sourceType;

			SendAnalyticsEvent ("resource_source", analyticsParameters);
		}

		public static void SendChipsSinkEvent(string screen, string sinkType, string itemId, string itemType, int itemQuantity)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			analyticsParameters["event_type"] = EVENT_TYPE_RESOURCE;
			analyticsParameters["item_type"] = itemType;
			analyticsParameters["item_quantity"] = itemQuantity.ToString();
			analyticsParameters["item_id"] = itemId;
			analyticsParameters["sink_type"] = sinkType;

			SendAnalyticsEvent ("resource_sink", analyticsParameters);
		}

		// Login Events
		public static void SendLoginEvent(string eventName, string screen, string loginType, string userID = null)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			analyticsParameters["login_type"] = loginType;
			analyticsParameters["user_id"] = userID;

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

		//Tutorial Events
		public static void SendTutorialEvent(string eventName, string screen, int playerChips = -1, int step = -1)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			if (playerChips >= 0) 
			{
				analyticsParameters["player_chips"] = playerChips.ToString();
			}
            if(eventName == "tip_show")
            {
                analyticsParameters["tip_step"] = step.ToString();
            }
            else
            {
                analyticsParameters["tutorial_step"] = step.ToString();
            }

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

		//User Events
		public static void SendUserEvent(string eventName, string screen = null, string gameRoom = null)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();
			if (!string.IsNullOrEmpty(screen)) 
			{
				analyticsParameters["screen"] = screen;
			}
			if (!string.IsNullOrEmpty(gameRoom)) 
			{
				analyticsParameters["game_room"] = gameRoom;
			}

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

		//Daily Missions Events
		public static void SendMissionCollectClickEvent(string screen, int missionId, int playerChips, string gameRoom = null)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			analyticsParameters["mission_id"] = missionId.ToString();
			analyticsParameters["player_chips"] = playerChips.ToString();
			if (!string.IsNullOrEmpty(gameRoom)) 
			{
				analyticsParameters["game_room"] = gameRoom;
			}

			SendAnalyticsEvent ("click_daily_mission_collect", analyticsParameters);
		}

		public static void SendMissionSkipClickEvent(string screen, int missionId)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			analyticsParameters["mission_id"] = missionId.ToString();

			SendAnalyticsEvent ("click_daily_mission_skip", analyticsParameters);
		}

		public static void SendDailyQuestTutorialEvent(string eventName, string screen, int playerChips = -1, int tutorialStep = -1)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			if (playerChips >= 0) 
			{
				analyticsParameters["player_chips"] = playerChips.ToString();
			}
			if (tutorialStep >= 0) 
			{
				analyticsParameters["tutorial_step"] = tutorialStep.ToString();
			}

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

		public static void SendMissionCompletedEvent(string eventName, string screen, int itemQuantity, int missionId, int consecutiveTimes)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			analyticsParameters["item_quantity"] = itemQuantity.ToString();
			analyticsParameters["mission_id"] = missionId.ToString();
			analyticsParameters["consecutive_times"] = consecutiveTimes.ToString();
            analyticsParameters["item_type"] = "chips";

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

		//Rewarded Ad Events
		public static void SendRewardedAdEvent(string eventName, int playerChips, string screen = null)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();
			if (!string.IsNullOrEmpty(screen)) 
			{
				analyticsParameters["screen"] = screen;
			}
			analyticsParameters["player_chips"] = playerChips.ToString();

			SendAnalyticsEvent (eventName, analyticsParameters);
		}

		//Smart Ads Event
		public static void SendSmartAdsEvent(string eventName)
		{
			string log = string.Empty;
			log = "[TrackingManager] SendSmartAdsEvent: " + eventName;
			log += ", data: { analyticsbroker={}}";
			Debug.Log (log);
			AppEngine.Instance.ExecuteTrigger(eventName);
		}

		//Offers Events
		public static void SendStarterOfferShowEvent(string screen, string gameRoom, string starterOfferCount, string packageBundle,string itemQuantity,string itemType, string currency, string playerChips, string price)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			analyticsParameters["game_room"] = gameRoom;
			analyticsParameters["starter_offer_count"] = starterOfferCount;
			analyticsParameters["package_bundle"] = packageBundle;
			analyticsParameters["item_quantity"] = itemQuantity;
			analyticsParameters["item_type"] = itemType;
			analyticsParameters["currency"] = currency;
			analyticsParameters["player_chips"] = playerChips;
			analyticsParameters["price"] = price;

			SendAnalyticsEvent ("starter_offer_show", analyticsParameters);
		}

		public static void SendSpecialOfferShowEvent(string screen, string gameRoom, string specialOfferCount, string packageBundle,string itemQuantity,string itemType, string currency, string playerChips, string price)
		{
			Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

			analyticsParameters["screen"] = screen;
			analyticsParameters["game_room"] = gameRoom;
			analyticsParameters["special_offer_count"] = specialOfferCount;
			analyticsParameters["package_bundle"] = packageBundle;
			analyticsParameters["item_quantity"] = itemQuantity;
			analyticsParameters["item_type"] = itemType;
			analyticsParameters["currency"] = currency;
			analyticsParameters["player_chips"] = playerChips;
			analyticsParameters["price"] = price;

			SendAnalyticsEvent ("special_offer_show", analyticsParameters);
		}

        public static void SendNoChipsOfferShowEvent(string screen, string gameRoom, string noChipsOfferCount, string packageBundle,string itemQuantity,string itemType, string currency, string playerChips, string price)
        {
            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();

            analyticsParameters["screen"] = screen;
            analyticsParameters["game_room"] = gameRoom;
            analyticsParameters["no_chips_count"] = noChipsOfferCount;
            analyticsParameters["package_bundle"] = packageBundle;
            analyticsParameters["item_quantity"] = itemQuantity;
            analyticsParameters["item_type"] = itemType;
            analyticsParameters["currency"] = currency;
            analyticsParameters["player_chips"] = playerChips;
            analyticsParameters["price"] = price;

            SendAnalyticsEvent ("no_chips_sale_show", analyticsParameters);
        }

		//Send Screen Tracking Events
		public static void SendScreenTrackingEvent(string eventName){
			string log = string.Empty;
			log = "[TrackingManager] SendScreenTrackingEvent: " + eventName;
			log += ", data: { analyticsbroker={}}";
			Debug.Log (log);
			AppEngine.Instance.ExecuteTrigger(eventName);
		}
        
        /// <summary>
        /// The trigger that should be used to send all analytics events.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Event parameters.</param>
        public static void SendAnalyticsEvent(string eventName, Dictionary<string, string> parameters) {

			AnalyticsEventData data = new AnalyticsEventData ();
			data.eventName = eventName;
			data.parameters = parameters;

			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) {
				Action<object> action = (object obj) => {
					semaphore.WaitOne ();
					// Perform task.
					ExecuteAnalyticsTrigger ( obj );
					semaphore.Release ();
				}; 

				Thread t = new Thread(new ParameterizedThreadStart ( (object obj) => {
					action (obj);
				}));

				t.Start ( data );
			} else {
				ExecuteAnalyticsTrigger (data);
			}
        }

		private static void ExecuteAnalyticsTrigger( object data ){
			AnalyticsEventData eventData = data as AnalyticsEventData;
			string parametersString = string.Empty;
			foreach (KeyValuePair<string, string> param in eventData.parameters)
			{
				param.Key.Trim();
				parametersString += param.Key + "=" + param.Value + ", ";
			}
			if (parametersString.Length > 0) 
			{
				parametersString = parametersString.Remove(parametersString.Length - 2);
			}
			string log = string.Empty;
			log = "[TrackingManager] ExecuteAnalyticsTrigger: " + eventData.eventName;
			log += ", data: { analyticsbroker={" + parametersString + "}}";
			Debug.Log (log);
			var dictionary = GetAppEngineParams();
			dictionary.Add ("analyticsbroker", eventData.parameters);
			AppEngine.Instance.ExecuteTrigger(eventData.eventName, dictionary);
		}


		private static Dictionary<string, Dictionary<string, string>> GetAppEngineParams() {
			return new Dictionary<string, Dictionary<string, string>>();
		}

       
    }

    public class TrackingOneSignalTags
    {
        public const string KEY_ROUNDS_PLAYED = "rounds_played";
        public const string KEY_ROOM_ROUNDS_PLAYED_FORMAT = "rounds_{0}_played";
        public const string KEY_ROOM_STATUS_FORMAT = "room_{0}_status";

        public const string KEY_PLAYER_CHIPS = "player_chips";
        public const string KEY_LIFETIME_VALUE = "lifetime_value";
        public const string KEY_PLAYER_BETS = "player_bets";
        public const string KEY_PLAYER_AVERAGE_BET = "player_average_bet";
        public const string KEY_PLAYER_CHIPS_WINS = "player_chips_wins";
        public const string KEY_WINS = "wins";
        public const string KEY_DEFEATS = "defeats";
        public const string KEY_PURCHASES = "purchases";

		public const string KEY_FACEBOOK_STATUS = "facebook_status";
		public const string KEY_ADVERTISING_ID = "advertising_id";

        public const string KEY_CART_OPEN = "cart_open";
        public const string KEY_CART_ITEM = "cart_item";

        public const string VALUE_ROOM_STATUS_LOCKED = "locked";
        public const string VALUE_ROOM_STATUS_UNLOCKED = "unlocked";

		public const string VALUE_FACEBOOK_STATUS_LOGGED_IN = "logged in";
		public const string VALUE_FACEBOOK_STATUS_LOGGED_OUT = "logged out";
    }
}
