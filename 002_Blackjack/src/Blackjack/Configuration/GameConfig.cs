/*
 * Holds the game-wide settings: table limits and deck count for the selected game mode, audio and
 * animation preferences kept in PlayerPrefs, and remote texts for store, offers, daily quests and
 * rewards. Awake applies defaults and saved preferences, registers for engine events and asks the
 * engine to check for remote attributes. When they arrive, notifyEvent passes them to
 * UpdateConfig, which copies values into the app, rules and mode configs and then raises
 * OnConfigUpdated. SetGameMode must run before the table limits reflect a mode, because it loads
 * the parameter list that FetchParameters indexes into. Each Get...JSON method returns the remote
 * text if it is set, and otherwise loads an embedded resource and keeps it.
 */
using Renvarix.AppEngine;
using Manifesto.Audio;
using Manifesto.GameFlow;
using Manifesto.GameModes;
using System;
using System.Linq;
using UnityEngine;

namespace Blackjack.Configuration
{
    public class GameConfig : MonoBehaviour, IEventObserver
    {
        /// <summary>
        /// Raised at the end of UpdateConfig, after every remote fetch has been issued, so
        /// subscribers can read the settings again.
        /// </summary>
        public delegate void OnConfigUpdatedHandler();
        public event OnConfigUpdatedHandler OnConfigUpdated;

        private const string resourcesPath = "Project/Resources/";
        /// <summary>
        /// Resource names given to Resources.Load when the matching remote text is empty; they
        /// carry no folder or extension.
        /// </summary>
        private const string rewardsFilePath = "rewards";
        private const string productsDefinitionFilePath = "products_definition";
        private const string storePackagesConfigFilePath = "store_packages_config";
        private const string storeOffersConfigFilePath = "store_offers_config";
        private const string dailyQuestsConfigFilePath = "daily_quests_config";
        /// <summary>
        /// PlayerPrefs keys for the audio and animation preferences; Awake reads them and the
        /// setters write them back.
        /// </summary>
        private const string ANIMATION_SPEED_KEY = "ANIMATION_SPEED";
        private const string SOUND_ENABLE_KEY = "SOUND_ENABLE";
        private const string MUSIC_ENABLE_KEY = "MUSIC_ENABLE";

        /// <summary>
        /// Backing field for Instance; it stays null until the first Instance call creates the
        /// manager object.
        /// </summary>
        private static GameConfig instance;
        [SerializeField]
        private GameModesConfig config;
        [SerializeField]
        private BlackjackAppConfig appConfig;
        [SerializeField]
        private RulesConfig rulesConfig;

        /// <summary>
        /// Parameter definitions shared by all modes, indexed by ParameterValue.ParamID; null until
        /// SetGameMode assigns it.
        /// </summary>
        private System.Collections.Generic.List<Parameter> gameParameters;

        private bool shouldResume;
        /// <summary>
        /// Remote texts filled by UpdateConfig; a null or empty value makes the matching getter
        /// fall back to the embedded resource.
        /// </summary>
        private string rewardsString;
        private string storeItemsJSON;
        private string storePackagesConfigJSON;
        private string storeOffersConfigJSON;
        private string dailyQuestsConfigJSON;

        /// <summary>
        /// The first access creates the object from the Prefabs/GameConfig prefab, and every later
        /// access returns that same instance.
        /// </summary>
        public static GameConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = ManagerObjectsController.AddManagerObject<GameConfig>("Prefabs/GameConfig");
                }
                return instance;
            }
        }

        public GameModesConfig ModesConfig
        {
            get
            {
                return config;
            }
        }

        public GameMode SelectedMode { get; set; }

        /// <summary>
        /// Table limits: Awake sets 1, 1, int.MaxValue and 4, and FetchParameters overwrites only
        /// those the selected mode chain defines; the rest keep their earlier values.
        /// </summary>
        public int MinChips { get; private set; }
        public int MinBet { get; private set; }
        public int MaxBet { get; private set; }
        public int DeckCount { get; private set; }

        public bool SoundEnabled { get; private set; }
        public bool MusicEnabled { get; private set; }
        public float AnimationSpeed { get; private set; }

        /// <summary>
        /// Chip values shown on the table; they are 5, 10, 25, 50 and 100 until a mode supplies
        /// chipsInTable.
        /// </summary>
        public int[] ChipsInTable { get; private set; }

        public BlackjackAppConfig AppConfig
        {
            get
            {
                return appConfig;
            }
            set
            {
                appConfig = value;
            }
        }

        public RulesConfig RulesConfig
        {
            get
            {
                return rulesConfig;
            }
            set
            {
                rulesConfig = value;
            }
        }

        private void Awake()
        {
            MinChips = 1;
            MinBet = 1;
            MaxBet = int.MaxValue;
            DeckCount = 4;

            // A missing key reads as 1, so music and sound start enabled on first launch; the
            // setters also apply the mute and write the value back.
            bool musicEnabled = PlayerPrefs.GetInt(MUSIC_ENABLE_KEY, 1) == 1;
            SetMusicEnable(musicEnabled);

            bool soundEnabled = PlayerPrefs.GetInt(SOUND_ENABLE_KEY, 1) == 1;
            SetSoundEnable(soundEnabled);

            // A missing key gives speed 1.
            AnimationSpeed = PlayerPrefs.GetFloat(ANIMATION_SPEED_KEY, 1);

            ChipsInTable = new int[] { 5, 10, 25, 50, 100 };

            // Both observers are registered before the trigger, so a RemoteAttributesAvailable
            // event raised after it reaches notifyEvent.
            EventDispatcher.Instance.AddObserver(AppEngineEvent.InitializationComplete, this);
            EventDispatcher.Instance.AddObserver(AppEngineEvent.RemoteAttributesAvailable, this);
            AppEngine.Instance.ExecuteTrigger("AppEngineCheckRemoteAttributesAvailable");
        }

        public void SetGameMode(GameMode selectedMode)
        {
            SelectedMode = selectedMode;
            // The list must be set before FetchParameters, which sizes its check list from it and
            // looks parameters up by ParamID.
            gameParameters = ModesConfig.GameModeParameters;
            FetchParameters();
        }

        public void UpdateBalance(int balance)
        {
            // Writes the balance into the modes config as the playerChips parameter; MinChips and
            // the other limits are not recalculated here.
            config.SetParameterValue("playerChips", balance);
        }

        public void SetMusicEnable(bool enabled)
        {
            MusicEnabled = enabled;
            // Music maps to the Mix channel and sound to SFX; the mute flag is the inverse of the
            // enabled flag.
            AudioManager.Instance.SetChannelMute((int) Channel.Mix, !MusicEnabled);
            PlayerPrefs.SetInt(MUSIC_ENABLE_KEY, MusicEnabled ? 1 : 0);
            // Save writes the preference to disk at once instead of waiting for the application to
            // quit.
            PlayerPrefs.Save();
        }

        public void SetSoundEnable(bool enabled)
        {
            SoundEnabled = enabled;
            AudioManager.Instance.SetChannelMute((int) Channel.SFX, !SoundEnabled);
            PlayerPrefs.SetInt(SOUND_ENABLE_KEY, SoundEnabled ? 1 : 0);
            PlayerPrefs.Save();
        }

        public void SetAnimationSpeed(float speed)
        {
            AnimationSpeed = speed;
            PlayerPrefs.SetFloat(ANIMATION_SPEED_KEY, speed);
            PlayerPrefs.Save();
        }

        private void FetchParameters()
        {
            // One flag per defined parameter, all false at first; a slot turns true once a mode in
            // the chain supplies that parameter.
            bool[] paramCheckList = new bool[gameParameters.Count];
            FetchParametersRecursive(paramCheckList, SelectedMode);
        }

        private void FetchParametersRecursive(bool[] paramCheckList, GameMode mode)
        {
            // Reached past the root mode, whose Parent is null, or at once when SelectedMode is
            // null.
            if (mode == null)
            {
                return;
            }

            foreach (ParameterValue paramValue in mode.Parameters)
            {
                // ParamID indexes the shared parameter list, so it must lie between 0 and Count -
                // 1.
                var parameter = gameParameters[paramValue.ParamID];

                // Only these five names update properties and mark their slots; other parameters
                // are passed over, and their slots stay false.
                switch (parameter.Name)
                {
                    case "minChips":
                        paramCheckList[paramValue.ParamID] = true;
                        MinChips = (int)parameter.FetchValue(paramValue);
                        break;
                    case "minBet":
                        paramCheckList[paramValue.ParamID] = true;
                        MinBet = (int)parameter.FetchValue(paramValue);
                        break;
                    case "maxBet":
                        paramCheckList[paramValue.ParamID] = true;
                        MaxBet = (int)parameter.FetchValue(paramValue);
                        break;
                    case "deckCount":
                        paramCheckList[paramValue.ParamID] = true;
                        DeckCount = (int)parameter.FetchValue(paramValue);
                        break;
                    case "chipsInTable":
                        paramCheckList[paramValue.ParamID] = true;
                        ChipsInTable = (int[])parameter.FetchValue(paramValue);
                        break;
                    default:
                        break;
                }
            }

            // Stop once every slot is marked; otherwise go on to the parent mode. Example: a mode
            // sets minBet and maxBet, and its parent sets minChips, deckCount and chipsInTable, so
            // a five-entry list is full after the parent.
            if (paramCheckList.All(x => x == true))
            {
                return;
            }

            FetchParametersRecursive(paramCheckList, mode.Parent);
        }

        public void notifyEvent(AEEvent evt)
        {
            // InitializationComplete is only logged; only RemoteAttributesAvailable changes any
            // settings.
            if (evt.Type == AppEngineEvent.InitializationComplete)
            {
                Debug.Log("AppEngine: App Engine Initialization complete");
            } else if (evt.Type == AppEngineEvent.RemoteAttributesAvailable)
            {
                Debug.Log("AppEngine: Remote attributes available");
                UpdateConfig(AppEngine.Instance.RemoteAttributes);
            }
        }

        private void UpdateConfig(RemoteAttributes remoteAttributes)
        {
            RemoteConfigReader remoteConfigReader = new RemoteConfigReader(remoteAttributes);

            // Store, offer, quest and rewards texts are kept raw here and handed out later by the
            // Get...JSON and GetRewardsConfig methods.
            remoteConfigReader.FetchString("json_rewards", (content) =>
            {
                rewardsString = content;
            });
            remoteConfigReader.FetchString("PRODUCTS_DEFINITION", (content) =>
            {
                storeItemsJSON = content;
            });
            remoteConfigReader.FetchString("STORE_PACKAGES_CONFIG", (content) =>
            {
                storePackagesConfigJSON = content;
            });
            remoteConfigReader.FetchString("STORE_OFFERS_CONFIG", (content) =>
            {
                storeOffersConfigJSON = content;
            });
            remoteConfigReader.FetchString("DAILY_QUEST_CONFIG", (content) =>
            {
                dailyQuestsConfigJSON = content;
            });

            // Each callback overwrites the current app config setting with the remote value.
            remoteConfigReader.FetchInt("popup_rate_wins", (value) =>
            {
                AppConfig.RatePopupFrequency = value;
            });
            remoteConfigReader.FetchInt("popup_push_frequency", (value) =>
            {
                AppConfig.PushPermissionsFrequency = value;
            });
            remoteConfigReader.FetchIntArray("NOTIFICATION_STARTER_OFFER", (value) =>
            {
                AppConfig.StarterOfferNotification = value;
            });
            remoteConfigReader.FetchIntArray("NOTIFICATION_SPECIAL_OFFER", (value) =>
            {
                AppConfig.SpecialOfferNotification = value;
            });
            remoteConfigReader.FetchString("url_rate_android", (url) =>
            {
                AppConfig.AndroidRateURL = url;
            });
            remoteConfigReader.FetchString("url_rate_ios", (url) =>
            {
                AppConfig.IOSRateURL = url;
            });
            remoteConfigReader.FetchString("url_rules", (url) =>
            {
                AppConfig.RulesURL = url;
            });
            remoteConfigReader.FetchString("url_ratefeedback", (url) =>
            {
                AppConfig.RateBoxURL = url;
            });
            remoteConfigReader.FetchString("url_contact", (url) =>
            {
                AppConfig.ContactURL = url;
            });

            foreach (GameMode gameMode in ModesConfig.GameModes)
            {
                foreach (Parameter parameter in ModesConfig.GameModeParameters)
                {
                    string parameterName = parameter.Name;
                    // The remote key is the mode name, an underscore and the lowercase parameter
                    // name; for example, a mode named vegas with minBet reads vegas_minbet.
                    string remoteName = string.Format("{0}_{1}", gameMode.Name, parameterName.ToLower());
                    // parameterName is a local created in each pass of the loop, so each callback
                    // writes the parameter it was made for.
                    remoteConfigReader.FetchString(remoteName, val => { gameMode.SetParamValue(val, ModesConfig.GameModeParameters, parameterName); });
                }
            }
            // Called once after the per-mode loop, so it works from whatever values those
            // callbacks have set by then.
            ModesConfig.UpdateLockStatus();

            // Payout ratios are read as two-component vectors.
            remoteConfigReader.FetchVector2("rule_blackjack_payout", (payout) => {
                RulesConfig.BlackjackPayout = payout;
            });

            remoteConfigReader.FetchVector2("rule_insurance_payout", (payout) => {
                RulesConfig.InsurancePayout = payout;
            });

            // The event is null when nothing has subscribed, so it is raised only if it has
            // handlers.
            if (OnConfigUpdated != null)
            {
                OnConfigUpdated();
            }
        }

        public string GetStoreItemsJSON()
        {
            // An empty remote value is treated the same as a missing one; the loaded text is
            // stored in the field, so later calls skip Resources.Load.
            if (string.IsNullOrEmpty(storeItemsJSON))
            {
                Debug.Log("AppEngine: Remote attributes unavailable. Loading embedded store items: " + storeItemsJSON);
                TextAsset storeItemsJSONTextAsset = Resources.Load<TextAsset>(productsDefinitionFilePath);
                if (!storeItemsJSONTextAsset)
                {
                    Debug.LogError("Store embedded file should be placed under Assets/Project/Resources directory.");
                }
                storeItemsJSON = storeItemsJSONTextAsset.text;
            }

            return storeItemsJSON;
        }

        public string GetStorePackagesConfigJSON()
        {
            if (string.IsNullOrEmpty(storePackagesConfigJSON))
            {
                Debug.Log("AppEngine: Remote attributes unavailable. Loading embedded store packages config: " + storePackagesConfigJSON);
                TextAsset storePackagesConfigJSONTextAsset = Resources.Load<TextAsset>(storePackagesConfigFilePath);
                if (!storePackagesConfigJSONTextAsset)
                {
                    Debug.LogError("Store Packages Config embedded file should be placed under Assets/Project/Resources directory.");
                }
                storePackagesConfigJSON = storePackagesConfigJSONTextAsset.text;
            }

            return storePackagesConfigJSON;
        }

        public string GetStoreOffersConfigJSON()
        {
            if (string.IsNullOrEmpty(storeOffersConfigJSON))
            {
                Debug.Log("AppEngine: Remote attributes unavailable. Loading embedded store offers config: " + storeOffersConfigJSON);
                TextAsset storeOffersConfigJSONTextAsset = Resources.Load<TextAsset>(storeOffersConfigFilePath);
                if (!storeOffersConfigJSONTextAsset)
                {
                    Debug.LogError("Store Offers Config embedded file should be placed under Assets/Project/Resources directory.");
                }
                storeOffersConfigJSON = storeOffersConfigJSONTextAsset.text;
            }

            return storeOffersConfigJSON;
        }

        public string GetDailyQuestsConfigJSON()
        {
            if (string.IsNullOrEmpty(dailyQuestsConfigJSON))
            {
                Debug.Log("AppEngine: Remote attributes unavailable. Loading embedded daily quests config: " + dailyQuestsConfigJSON);
                TextAsset dailyQuestsConfigJSONTextAsset = Resources.Load<TextAsset>(dailyQuestsConfigFilePath);
                if (!dailyQuestsConfigJSONTextAsset)
                {
                    Debug.LogError("Daily Quests Config embedded file should be placed under Assets/Project/Resources directory.");
                }
                dailyQuestsConfigJSON = dailyQuestsConfigJSONTextAsset.text;
            }

            return dailyQuestsConfigJSON;
        }

        public string GetRewardsConfig()
        {
            // Same fallback as the store getters, but this one logs after loading, so the log
            // shows the embedded text.
            if (string.IsNullOrEmpty(rewardsString))
            {
                TextAsset rewardsTextAsset = Resources.Load<TextAsset>(rewardsFilePath);
                if (!rewardsTextAsset)
                {
                    Debug.LogError("Rewards embedded file should be placed under Assets/Project/Resources directory.");
                }
                rewardsString = rewardsTextAsset.text;
                Debug.Log("AppEngine: Remote attributes unavailable. Loading embedded rewards config: " + rewardsString);
            }

            return rewardsString;
        }
    }

}
