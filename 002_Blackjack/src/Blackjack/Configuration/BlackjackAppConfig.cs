/*
 * Holds serialized app settings and the behaviour built on them: rate-popup cadence,
 * push-permission and offer-notification day intervals, and store, rules, contact and rate-box
 * URLs. Rate and MoreGames open platform-specific store pages, and Rate also records in
 * PlayerPrefs that the player rated. The rate-request threshold and show count also live in
 * PlayerPrefs; ShowRateRequestAt reads the threshold and RefreshNextRateRequest advances it
 * together with the count. The RulesURL, ContactURL and RateBoxURL getters build a new URL on each
 * read from the stored base plus device and app query parameters, while their setters store only
 * the base.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using SynoRel;
using System.IO;
using Blackjack.Configuration;
using Blackjack;

namespace Blackjack.Configuration
{
	[System.Serializable]
	public class BlackjackAppConfig
	{
	
		/****************\
        Main Parameters
        \****************/
		#region Main Parameters
				
		[SerializeField] int ratePopupFrequency;

        [SerializeField]
        [Tooltip("Frequency of re-asking for push permission, in days.")]
        int pushPermissionsFrequency;

        [SerializeField]
        [Tooltip("Starter Offer Notification, in days.")]
        int[] starterOfferNotification;

        [SerializeField]
        [Tooltip("Special Offer Notification, in days.")]
        int[] specialOfferNotification;

        #endregion
		
		
		
		/****************\
        URL
        \****************/
		#region URL
		[Header("URLs")]
		[SerializeField] string androidRateURL;
		/// <summary>
		/// Used on iOS only when the in-app StoreKit review prompt is unavailable.
		/// </summary>
		[SerializeField] string iOSRateURL;
			
		[SerializeField] string androidMoreGamesURL;
		[SerializeField] string iOSMoreGamesURL;
			
        /// <summary>
        /// This is only the base of the rules URL; RulesURL appends the app name, a '?' and the
        /// query parameters to it.
        /// </summary>
        [SerializeField] string rulesURL;
			
        /// <summary>
        /// PopulateContactURL appends '&amp;' before its parameters, so the parameters extend the
        /// query string this base already carries.
        /// </summary>
        [SerializeField] string contactURL;

        [SerializeField] string rateBoxURL;


        public string AndroidRateURL {
			get { 
				return androidRateURL; 
			}
			
			set { 
				androidRateURL = value; 
			} 
		}
		
		public string IOSRateURL {
			
			get { 
				return iOSRateURL; 
			}
			
			set { 
				iOSRateURL = value; 
			} 
		}
		
		/// <summary>
		/// The getter and setter are not symmetric: after a set, a read returns the fully built
		/// URL, not the assigned string.
		/// </summary>
		public string RulesURL {
			
			get { 
				return PopulateRulesURL(); 
			}
			
			set { 
				rulesURL = value; 
			} 
		}
			
		#endregion
		
		#region Properties

		/// <summary>
		/// The same value serves as the first rate-request threshold and as the step added on each
		/// RefreshNextRateRequest.
		/// </summary>
		public int RatePopupFrequency {
			get { return ratePopupFrequency; }
			set { ratePopupFrequency = value; }
		}

		public string ContactURL {
			
			get { 
				return PopulateContactURL(); 
			}
			
			set { 
				contactURL = value; 
			} 
		}

        public int PushPermissionsFrequency
        {
            get
            {
                return pushPermissionsFrequency;
            }
            set
            {
                pushPermissionsFrequency = value;
            }
        }

        public string RateBoxURL
        {
            get
            {
                return PopulateRateBoxURL();
            }
            set
            {
                rateBoxURL = value;
            }
        }

        public int[] StarterOfferNotification
        {
            get
            {
                return starterOfferNotification;
            }
            set
            {
                starterOfferNotification = value;
            }
        }

        public int[] SpecialOfferNotification
        {
            get
            {
                return specialOfferNotification;
            }
            set
            {
                specialOfferNotification = value;
            }
        }

        #endregion
		
		
		#region URL Functions

		/// <summary>
		/// The rated flag is written after the platform branches, so it is set even on platforms
		/// that open nothing.
		/// </summary>
		public void Rate()
		{
			if (Application.platform == RuntimePlatform.Android) 
			{
				Application.OpenURL(androidRateURL);
			}
			
			else if (Application.platform == RuntimePlatform.IPhonePlayer) 
			{
                // When the native review controller is available, the in-app review prompt
                // replaces opening the store URL.
                if(SA.IOSNative.StoreKit.SK_StoreReviewController.IsAvaliable)
                {
                    SA.IOSNative.StoreKit.SK_StoreReviewController.RrequestReview();
                }
                else
				    Application.OpenURL(iOSRateURL);
			}

            PlayerPrefs.SetInt("blackjack.hasrated", 1);
		}

		public bool HasRated()
		{
            return PlayerPrefs.GetInt("blackjack.hasrated", 0) == 1;
		}

		/// <summary>
		/// Before the first refresh the key is absent, so the configured frequency is returned as
		/// the initial threshold.
		/// </summary>
		public int ShowRateRequestAt()
		{
			return PlayerPrefs.GetInt ("blackjack.raterequesttime", ratePopupFrequency);
		}

		/// <summary>
		/// Moves the threshold forward by one frequency and counts the popup. With frequency 5, the
		/// first call reads 5 and stores 10 and raises the count from 0 to 1; the second call
		/// stores 15 and a count of 2.
		/// </summary>
		public void RefreshNextRateRequest()
		{
			int rateRequest = ShowRateRequestAt ();
			PlayerPrefs.SetInt ("blackjack.raterequesttime", rateRequest + ratePopupFrequency);
			
			rateRequest = GetRatePopupShowCount ();
			PlayerPrefs.SetInt ("blackjack.ratescount", rateRequest + 1);
		}

		public int GetRatePopupShowCount()
		{
			return PlayerPrefs.GetInt ("blackjack.ratescount", 0);
		}

		public void MoreGames()
		{
			if (Application.platform == RuntimePlatform.Android) 
			{
				Application.OpenURL(androidMoreGamesURL);
			}
			
			else if (Application.platform == RuntimePlatform.IPhonePlayer) 
			{
				Application.OpenURL(iOSMoreGamesURL);
			}
		}


        public string GetLocalRulesURL()
        {
            string currentLanguageCode = LanguageUtils.GetTwoLetterISOCode(Application.systemLanguage).ToLower();

            if (!LanguageUtils.IsSupportedLanguage(currentLanguageCode))
            {
                currentLanguageCode = LanguageUtils.defaultLanguage;
            }

            string assetURL = "rules/" + currentLanguageCode + ".html";
            assetURL = assetURL.Replace(' ', '_');
            assetURL = Path.Combine("file:///android_asset/", assetURL);

            return assetURL;
        }

		/// <summary>
		/// The app name goes into the path here, so the appName query parameter is skipped to avoid
		/// sending it twice.
		/// </summary>
		private string PopulateRulesURL()
        {
            StringBuilder url = new StringBuilder(rulesURL);
            url.Append(GetAppName());
            url.Append("?");
            url = AppendURLParams(url, false);
            return url.ToString();
		}

		/// <summary>
		/// Unlike the rules and rate-box URLs, this one keeps appName among the query parameters.
		/// </summary>
		private string PopulateContactURL()
        {
            StringBuilder url = new StringBuilder(contactURL);
            url.Append("&");
            url = AppendURLParams(url);
            return url.ToString();
		}

        private string PopulateRateBoxURL()
        {
            StringBuilder url = new StringBuilder(rateBoxURL);
            url.Append(GetAppName());
            url.Append("?");
            url = AppendURLParams(url, false);
            return url.ToString();
        }


        /// <summary>
        /// Member names are sent verbatim as query keys through ToString, and declaration order
        /// sets the order of the pairs, so renaming or reordering changes the built URLs.
        /// </summary>
        private enum URLParameter
        {
            appName,
            lang,
            appVersion,
            deviceType,
            deviceModel,
            deviceDimensions,
            osVersion,
            isApp,
            version,
        }

        /// <summary>
        /// Mutates and returns the builder it is given, appending "name=value&amp;" for each
        /// parameter and then trimming the final '&amp;'. Values are not escaped here, so each
        /// getter that can return spaces or symbols escapes its own value.
        /// </summary>
        private StringBuilder AppendURLParams(StringBuilder url, bool appendAppName = true)
        {
            // Enum.GetValues returns the members sorted by underlying value, which matches their
            // declaration order here.
            URLParameter[] parameters = System.Enum.GetValues(typeof(URLParameter)) as URLParameter[];

            foreach (URLParameter param in parameters)
            {
                if (param == URLParameter.appName && !appendAppName)
                {
                    continue;
                }
                string paramName = param.ToString();

                url.AppendFormat("{0}={1}", paramName, GetParameterValue(param));
                url.Append("&");
            }

            return url.Remove(url.Length - 1, 1);
        }

        private string GetParameterValue(URLParameter param)
        {
            switch (param)
            {
                case URLParameter.appName:
                    return GetAppName();
                case URLParameter.lang:
                    return GetLanguage();
                case URLParameter.appVersion:
                    return Application.version;
                case URLParameter.deviceType:
                    return GetDeviceType();
                case URLParameter.deviceModel:
                    return GetDeviceModel();
                case URLParameter.deviceDimensions:
                    return GetDeviceDimensions();
                case URLParameter.osVersion:
                    return GetOsVersion();
                case URLParameter.isApp:
                    return GetIsApp();
                // Sends the same Application.version value as appVersion, under a second key.
                case URLParameter.version:
                    return Application.version;
                default:
                    return null;
            }
        }

        private string GetAppName()
        {
            return "BLACKJACK_ROYAL_ANDROID";
        }

        private string GetLanguage()
        {
            return LocalizeManager.Instance.GetLanguageCode();
        }

        /// <summary>
        /// iOS devices are split into iPad and iPhone by the model string; on every other platform
        /// the RuntimePlatform name is used, for example "Android".
        /// </summary>
        private string GetDeviceType()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (SystemInfo.deviceModel.Contains("iPad"))
                {
                    return "iPad";
                }

                return "iPhone";
            }
            else
            {
                return Application.platform.ToString();
            }
        }

        /// <summary>
        /// A 1080x1920 screen at 420 dpi gives "1080x1920%420dpi" before escaping. The escaping
        /// then encodes the '%' so that it survives as part of the value.
        /// </summary>
        private string GetDeviceDimensions()
        {
            return WWW.EscapeURL(string.Format("{0}x{1}%{2}dpi",
                                                Screen.currentResolution.width,
                                                Screen.currentResolution.height,
                                                Screen.dpi));
        }

        private string GetDeviceModel()
        {
            return WWW.EscapeURL(SystemInfo.deviceModel);
        }

        private string GetOsVersion()
        {
            return WWW.EscapeURL(SystemInfo.operatingSystem);
        }

        private string GetIsApp()
        {
            // bool.ToString yields the capitalised "True".
            return true.ToString();
        }

		#endregion
	}
}
