/*
 * Decides when a timed store offer appears and which one, keeping all of its state in PlayerPrefs
 * so it survives restarts. Instance builds the manager once from the offers config and subscribes
 * to store purchase successes. Each Trigger method activates an offer only when none is active and
 * the cooldown has expired. The starter offer comes first, then special offers. A purchase of the
 * active item records a purchase time, which ends the offer and switches to the purchase cooldown.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Blackjack.Store;
using UnityEngine;
using Blackjack.Configuration;

public class StoreOfferManager
{
    public delegate void OnActivateOfferListener();
    public delegate void OnDeactivateOfferListener();

    /// <summary>
    /// Reads the counter kept by TriggerNewSession, which resets it to 1 once a cooldown expires;
    /// before any session it returns 0.
    /// </summary>
    public int TotalSessionsSinceLastCooldown
    {
        get
        {
            return PlayerPrefs.GetInt(SESSIONS_SINCE_COOLDOWN_COUNTER);
        }
    }

    /// <summary>
    /// Offer durations are stored as text in hours, cooldowns as whole days, and dates as DateTime
    /// text that is parsed back later.
    /// </summary>
    private const string SESSIONS_SINCE_COOLDOWN_COUNTER = "store_offer_manager_session_counter";
    private const string STORE_OFFER_TYPE                = "store_offer_type";
    private const string STORE_OFFER_ID                  = "store_offer_id";
    private const string STORE_OFFER_DURATION            = "store_offer_duration";
    private const string STORE_OFFER_TIMEOUT_COOLDOWN    = "store_offer_timeout_cooldown";
    private const string STORE_OFFER_PURCHASE_COOLDOWN   = "store_offer_purchase_cooldown";
    private const string STORE_OFFER_START               = "store_offer_start_date";
    private const string STORE_OFFER_PURCHASE            = "store_offer_purchase";
    /// <summary>
    /// Flag meaning a session has already been spent after the cooldown expired; ActivateOffer
    /// clears it so the next cycle waits one session again.
    /// </summary>
    private const string STORE_OFFER_COOLDOWN            = "store_offer_timeout";

    /// <summary>
    /// Bounds for the random cooldown in days, picked at each activation; the upper bound is
    /// exclusive.
    /// </summary>
    public int TimeoutCooldownMin;
    public int TimeoutCooldownMax;

    public int PurchaseCooldownMin;
    public int PurchaseCooldownMax;

    public StoreOfferStarter starterOffer;
    public List<StoreOfferSpecial> specialOffers;

    public OnActivateOfferListener OnActivateOffer;
    public OnDeactivateOfferListener OnDeactivateOffer;

    private static StoreOfferManager instance;
    public static StoreOfferManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Built lazily on first access. The config must contain StarterOffer,
                // SpecialOffers with Duration and Items, and the four cooldown bounds, because a
                // missing key makes the indexing below throw.
                string offersConfigJSON = GameConfig.Instance.GetStoreOffersConfigJSON();
                JObject parser = JObject.Parse(offersConfigJSON);

                JToken starterOfferJSON = parser["StarterOffer"];
                StoreOfferStarter starterOffer = new StoreOfferStarter()
                {
                    Duration = starterOfferJSON["Duration"].ToObject<double>(),
                    ItemID = starterOfferJSON["ItemID"].ToObject<string>()
                };
                
                JToken specialOffersJSON = parser["SpecialOffers"];
                JToken specialOfferItemsJSON = specialOffersJSON["Items"];
                // Every special offer shares this one Duration, and each item's SpenderType
                // becomes its UserLTV threshold.
                double soDuration = specialOffersJSON["Duration"].ToObject<double>();
                List<StoreOfferSpecial> specialOffers = new List<StoreOfferSpecial>();
                
                // List order is kept, and the selection methods depend on it: the first item is
                // the LTV fallback, and the chip search walks from the front.
                foreach(JToken item in specialOfferItemsJSON)
                {
                    StoreOfferSpecial item_so = new StoreOfferSpecial()
                    {
                        Duration = soDuration,
                        ItemID = item["ItemID"].ToObject<string>(),
                        UserLTV = item["SpenderType"].ToObject<double>()
                    };
                    specialOffers.Add(item_so);
                }

                instance = new StoreOfferManager();
                instance.TimeoutCooldownMin = parser["TimeCooldownMin"].ToObject<int>();
                instance.TimeoutCooldownMax = parser["TimeCooldownMax"].ToObject<int>();
                instance.PurchaseCooldownMin = parser["PurchaseCooldownMin"].ToObject<int>();
                instance.PurchaseCooldownMax = parser["PurchaseCooldownMax"].ToObject<int>();

                instance.starterOffer = starterOffer;
                instance.specialOffers = specialOffers;

                // Listen for all purchases
                Store.Instance.onPurchaseSuccessCallback += instance.OnPurchaseSuccess;
            }

            return instance;
        }
    }

    public void TriggerNewSession()
    {
        int countSessions = PlayerPrefs.GetInt(SESSIONS_SINCE_COOLDOWN_COUNTER, 0);
        countSessions++;
        PlayerPrefs.SetInt(SESSIONS_SINCE_COOLDOWN_COUNTER, countSessions);

        // The first session after a cooldown expires only resets the counter to 1 and sets the
        // flag, so no offer appears yet.
        if(!HasActiveOffer() && HasCooldownExpired() && !PlayerPrefs.HasKey(STORE_OFFER_COOLDOWN))
        {
            countSessions = 1;
            PlayerPrefs.SetString(STORE_OFFER_COOLDOWN, true.ToString());
            PlayerPrefs.SetInt(SESSIONS_SINCE_COOLDOWN_COUNTER, countSessions);
        }
        
        // For example, on a first-ever launch the check above sets the count to 1, so nothing
        // shows. On the next launch the count is 2, and the starter offer activates.
        if(countSessions > 1 && !HasActiveOffer() && HasCooldownExpired())
        {
            StoreOffer availableOffer = GetAvailableOffer();
            ActivateOffer(availableOffer);
        }
    }

    public void TriggerNotEnoughChips(int requiredChips)
    {
        if(!HasActiveOffer() && HasCooldownExpired())
        {
            // Before any offer has been shown this still yields the starter offer; the chip amount
            // only matters for special offers.
            StoreOffer offer = GetAvailableOffer(requiredChips);
            ActivateOffer(offer);
        }
    }

    public void TriggerNoChips()
    {
        if(!HasActiveOffer() && HasCooldownExpired())
        {
            StoreOffer offer = GetAvailableOffer();
            ActivateOffer(offer);
        }
    }

    public bool HasActiveOffer()
    {
        bool hasActiveOffer = false;

        if(PlayerPrefs.HasKey(STORE_OFFER_START))
        {
            // A recorded purchase ends the offer immediately, even while time remains.
            if(!PlayerPrefs.HasKey(STORE_OFFER_PURCHASE))
            {
                double duration = double.Parse(PlayerPrefs.GetString(STORE_OFFER_DURATION, "0.00"));
                DateTime startDate = DateTime.Parse(PlayerPrefs.GetString(STORE_OFFER_START, "01/01/2000 00:00:00"));
                DateTime finishDate = startDate.AddHours(duration);

                // For example, a start at 10:00 with a 24-hour duration stays active until 10:00
                // the next day, inclusive.
                hasActiveOffer = UnbiasedTime.Instance.Now() <= finishDate;
            }
        }
        
        return hasActiveOffer;
    }

    public StoreOffer GetActiveOffer(out DateTime finishDate)
    {
        // Returns the most recently activated offer whether or not it has expired or been bought.
        // It returns null with a default finishDate when no offer has ever started.
        StoreOffer offer = null;
        finishDate = new DateTime();

        if(PlayerPrefs.HasKey(STORE_OFFER_START))
        {
            // Starter pack
            if(PlayerPrefs.GetString(STORE_OFFER_TYPE) == typeof(StoreOfferStarter).Name)
            {
                offer = starterOffer;
            }
            // Special 
            else
            {
                string offerID = PlayerPrefs.GetString(STORE_OFFER_ID);

                // There is no break, so if several special offers share the id, the last one wins.
                for (int i = 0; i < specialOffers.Count; i++)
                {
                    if(offerID == specialOffers[i].ItemID)
                    {
                        offer = specialOffers[i];
                    }
                }
            }

            double duration = double.Parse(PlayerPrefs.GetString(STORE_OFFER_DURATION, "0.00"));
            DateTime startDate = DateTime.Parse(PlayerPrefs.GetString(STORE_OFFER_START));
            finishDate = startDate.AddHours(duration);
        }           

        return offer;
    }

    private StoreOffer GetAvailableOffer(int requiredChips = 0)
    {
        StoreOffer offer = null;

        // Starter pack is available
        if (!PlayerPrefs.HasKey(STORE_OFFER_START))
        {
            // There is no SP for this specific session so return availables offers starter pack
            offer = starterOffer;
        }
        // User already see the starter pack so return an available special package depending on requiredChips
        else
        {
            // Get the optimum available offer depending on the required chips
            if(requiredChips > 0)
            {
                offer = GetOptimumSpecialOfferByRequiredChips(requiredChips);
            }
            else
            {
                offer = GetOptimumSpecialOfferByUserLTV();
            }
        }

        return offer;
    }

    private StoreOffer GetOptimumSpecialOfferByUserLTV()
    {
        StoreOfferSpecial offer = null;
        
        if(specialOffers.Count > 0)
        {
            // For example, with thresholds 0, 10 and 50 and a lifetime value of 30, the loop picks
            // the offer at 10. If no later threshold qualifies, the first offer stays.
            double UserLTV = StatisticsManager.Instance.GetStoreStats().lifeTimeValue;

            // Take the first pack (the ones with the lower prices) and find the offer that matchs the user ltv value
            offer = specialOffers[0];
            for(int i = 1; i < specialOffers.Count; i++)
            {
                if(specialOffers[i].UserLTV > offer.UserLTV && specialOffers[i].UserLTV <= UserLTV)
                {
                    offer = specialOffers[i];
                }
            }
        }

        return offer;
    }

    private StoreOffer GetOptimumSpecialOfferByRequiredChips(int requiredChips)
    {
        StoreOfferSpecial offer = null;
        
        // Walks in list order and stops at the first offer whose chips cover the need. For
        // example, with 1000, 5000 and 20000 chips and 3000 required, it picks the 5000 offer. If
        // none is enough, the last offer remains, and an empty list gives null.
        for(int i = 0; i < specialOffers.Count; i++)
        {
            offer = specialOffers[i];
            
            int chips = specialOffers[i].StoreItem.Payload.Chips;
            if(chips >= requiredChips)
            {
                break;
            }            
        }

        return offer;
    }

    private bool HasCooldownExpired()
    {
        // An active offer blocks any new activation regardless of cooldown.
        if (HasActiveOffer())
            return false;

        // First offers are auto activated after every session. Only the second time the cooldown will be set and maybe never trigger
        if (PlayerPrefs.HasKey(STORE_OFFER_TYPE))
        {
            bool hasTimeCooldownExpired = false;
            bool hasPurchaseCooldownExpired = false;
            
            double duration                 = double.Parse(PlayerPrefs.GetString(STORE_OFFER_DURATION));
            DateTime startDate              = DateTime.Parse(PlayerPrefs.GetString(STORE_OFFER_START));
            // The timeout cooldown counts from the end of the offer window. For example, a start
            // at noon on day 1 with 24 hours and a 3-day cooldown expires at noon on day 5.
            DateTime lastPurchaseActiveDate = startDate.AddHours(duration);

            // Validate purchase cooldown
            if(PlayerPrefs.HasKey(STORE_OFFER_PURCHASE)) 
            {
                // After a purchase, the purchase cooldown counts from the purchase time instead.
                lastPurchaseActiveDate          = DateTime.Parse(PlayerPrefs.GetString(STORE_OFFER_PURCHASE));
                int cooldownValue               = PlayerPrefs.GetInt(STORE_OFFER_PURCHASE_COOLDOWN);

                DateTime cooldownFinish = lastPurchaseActiveDate.AddDays(cooldownValue);
                hasPurchaseCooldownExpired = UnbiasedTime.Instance.Now() >= cooldownFinish;
            }
            // Validate timeout cooldown
            else
            {
                int cooldownValue = PlayerPrefs.GetInt(STORE_OFFER_TIMEOUT_COOLDOWN);

                DateTime cooldownFinish = lastPurchaseActiveDate.AddDays(cooldownValue);
                hasTimeCooldownExpired = UnbiasedTime.Instance.Now() >= cooldownFinish;
            }

            return hasTimeCooldownExpired || hasPurchaseCooldownExpired;
        }

        return true;
    }

    private DateTime ActivateOffer(StoreOffer offer)
    {
        DateTime startDate      = UnbiasedTime.Instance.Now();
        DateTime finishDate     = startDate.AddHours(offer.Duration);
        // Integer Random.Range excludes its max, so bounds of 2 and 5 give 2, 3 or 4 days.
        int timeCooldown        = UnityEngine.Random.Range(TimeoutCooldownMin, TimeoutCooldownMax);
        int purchaseCooldown    = UnityEngine.Random.Range(PurchaseCooldownMin, PurchaseCooldownMax);

        PlayerPrefs.SetString(STORE_OFFER_TYPE,                 offer.GetType().Name);
        PlayerPrefs.SetString(STORE_OFFER_ID,                   offer.ItemID);
        PlayerPrefs.SetString(STORE_OFFER_DURATION,             offer.Duration.ToString());
        PlayerPrefs.SetInt(STORE_OFFER_TIMEOUT_COOLDOWN,        timeCooldown);
        PlayerPrefs.SetInt(STORE_OFFER_PURCHASE_COOLDOWN,       purchaseCooldown);
        PlayerPrefs.SetString(STORE_OFFER_START,                startDate.ToString());
        // Removing the purchase time lets the new offer count as active, and removing the flag
        // makes the next expiry wait one session again.
        PlayerPrefs.DeleteKey(STORE_OFFER_PURCHASE);
        PlayerPrefs.DeleteKey(STORE_OFFER_COOLDOWN);

        OfferLocalNotificationHandler.ScheduleNotifications();

        // Listeners are invoked only if any have subscribed.
        if (OnActivateOffer != null)
            OnActivateOffer();

        return finishDate;
    }
    
    private void DeativateActiveOffer()
    {
        if (HasActiveOffer())
        {
            DateTime purchaseDate   = UnbiasedTime.Instance.Now();
            // The stored purchase time makes HasActiveOffer false and switches HasCooldownExpired
            // to the purchase cooldown.
            PlayerPrefs.SetString(STORE_OFFER_PURCHASE, purchaseDate.ToString());

            // Cancel local notifications
            OfferLocalNotificationHandler.CancelNotifications();

            if (OnDeactivateOffer != null)
                OnDeactivateOffer();
        }
        else
        {
            // Throws when no offer is currently active.
            throw new Exception("[StoreOfferManager] DeativateActiveOffer - There is no active offer.");
        }        
    }

    private void OnPurchaseSuccess(string productID)
    {
        DateTime finishDate;
        StoreOffer activeOffer = GetActiveOffer(out finishDate);
        
        if(activeOffer != null)
        {
            // The active offer has been purchased
            if (activeOffer.ItemID == productID)
            {
                DeativateActiveOffer();              
            }
        }
    }
}
