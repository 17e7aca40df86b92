/*
 * Shared PlayerPrefs key names for scene, audio, store, rating and notification-permission state,
 * plus the integer codes used to store flags: 0 for false, 1 for true and -1 as a separate invalid
 * marker.
 */
namespace Blackjack.Configuration
{
    public class PlayerPrefsConstants
    {
        public const string PreviousSceneKey = "previousScene";

        public const string EnabledSfxKey = "enabledSfx";

        public const string EnabledMusicKey = "enabledMusic";

        public const int InvalidValue = -1;

        public const int FalseValue = 0;

        public const int TrueValue = 1;

        #region --- Store Constants ---
        public const string SalesCountKey = "blackjack.salescount";
        #endregion

        #region --- Rate Constants ---
        public const string RateRequestKey = "blackjack.raterequesttime";
        public const string HasRatedKey = "blackjack.hasrated";
        public const string RatesCountKey = "blackjack.ratescount";
        #endregion
        
        #region --- Notifications Constants
        public const string LastPermissionRequestKey = "blackjack.notifications.lastpermission";
        public const string PermissionsCountKey = "blackjack.notifications.permissionscount";
        #endregion
    }
}
