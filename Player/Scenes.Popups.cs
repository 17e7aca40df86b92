// The Player's builds of the popup prefabs whose inside the code relies on: the side menu (holding the settings), the profile slide-out, the confirmation and offer buttons.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Blackjack.Game.UI;
using Blackjack.Menu.UI;
using Manifesto.Audio;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static void PopupPrefabs(SceneKit kit, List<GenericPopup> prefabs)
        {
            // The confirmations: their buttons, the OK one with the label SetButtons re-keys.
            foreach (ConfirmationPopup confirmation in prefabs.OfType<ConfirmationPopup>())
            {
                var ok = Child<Button>(confirmation, "okButton", confirmation, "OnConfirmButton");
                SceneKit.Child<Text>(ok, "okLabel").gameObject.AddComponent<LocalizeLabel>().Key = "popup.yes";
                SceneKit.Set(confirmation, "okButton", ok.gameObject);
                SceneKit.Set(confirmation, "cancelButton", Child<Button>(confirmation, "cancelButton", confirmation, "Close").gameObject);
            }

            // The daily bonus: a grid of days before the highlighted last one, each amount inside the container a collected day hides.
            var periodic = prefabs.OfType<PeriodicRewardPopup>().Single();
            var grid = SceneKit.Child<DynamicGridLayoutGroup>(periodic, "RewardsGrid");
            for (int day = 1; day < 7; day++)
            {
                var item = SceneKit.Child<PeriodicRewardItemView>(grid, "Day" + day);
                var amount = SceneKit.Child<RectTransform>(item, "rewardValueContainer");
                SceneKit.Set(item, "rewardValueContainer", amount.gameObject);
                SceneKit.Set(item, "rewardValue", SceneKit.Child<TMPro.TextMeshProUGUI>(amount, "rewardValue"));
            }
            SceneKit.Set(periodic, "regularRewardsGrid", grid);

            // The side menu: a slide animation, its buttons, and the settings it holds, shown by one of them.
            var menu = prefabs.OfType<OverallMenu>().Single();
            menu.gameObject.AddComponent<Animator>();
            var buttons = new Dictionary<string, GameObject>();
            foreach (string button in new[] { "OnRulesButton", "OnContactButton", "Rate", "OnMoreGamesButton", "OnStoreButton", "OnDailyMissionButton", "OnRestorePurchasesButton", "OnExitButton" })
            {
                string name = button.Replace("On", "").Replace("Button", "");
                buttons[name] = Child<Button>(menu, name, menu, button).gameObject;
            }
            SceneKit.Set(menu, "restorePurchaseButton", buttons["RestorePurchases"]);
            SceneKit.Set(menu, "gameplayOnlyItems", new List<GameObject> { buttons["Exit"] });
            var config = SceneKit.Child<ConfigPopup>(menu, "Settings");
            config.gameObject.SetActive(false);
            Child<Button>(menu, "SettingsButton", config.gameObject, "SetActive");
            SceneKit.Set(config, "sfxChannels", new[] { (int)Channel.SFX });
            SceneKit.Set(config, "musicChannels", new[] { (int)Channel.Mix });
            SceneKit.Set(config, "sfxToggle", Child<Toggle>(config, "SoundToggle", config, "OnSFXEnabled"));
            SceneKit.Set(config, "musicToggle", Child<Toggle>(config, "MusicToggle", config, "OnMusicEnabled"));
            SceneKit.Set(config, "animationSpeedSlider", Child<Slider>(config, "AnimationSpeedSlider", config, "OnAnimationSpeedChanged"));
            ((Toggle)SceneKit.Get(config, "sfxToggle")).isOn = true;
            ((Toggle)SceneKit.Get(config, "musicToggle")).isOn = true;
            ((Slider)SceneKit.Get(config, "animationSpeedSlider")).value = 1f;

            prefabs.OfType<OverallProfile>().Single().gameObject.AddComponent<Animator>();

            // The offers: buy and close.
            foreach (OfferPopupViewHandler offer in prefabs.OfType<OfferPopupViewHandler>())
            {
                Child<Button>(offer, "BuyOfferPopup", offer, "OnPurchaseButtonClick");
                Child<Button>(offer, "CloseOfferPopup", offer, "OnCloseButtonClick");
            }
        }

        // An object under a prefab with a control whose event calls the method, as set in the inspector.
        private static T Child<T>(Component parent, string name, Object target, string method) where T : Component
        {
            return Calls(SceneKit.Child<T>(parent, name), target, method);
        }

        // The control's event calls the method, as set in the inspector.
        private static T Calls<T>(T control, Object target, string method) where T : Component
        {
            var call = control.gameObject.AddComponent<PersistentCall>();
            SceneKit.Set(call, "target", target);
            SceneKit.Set(call, "method", method);
            return control;
        }
    }

    // A UnityEvent call set in the inspector: kept by every clone of the prefab, as runtime listeners are not.
    public class PersistentCall : MonoBehaviour
    {
        [SerializeField] private Object target;
        [SerializeField] private string method;

        private void Awake()
        {
            MethodInfo info = target.GetType().GetMethods().First(m => m.Name == method);
            Button button = GetComponent<Button>();
            Toggle toggle = GetComponent<Toggle>();
            Slider slider = GetComponent<Slider>();
            if (button != null)
            {
                button.onClick.AddListener(() => info.Invoke(target, info.GetParameters().Length == 0 ? null : new object[] { true }));
            }
            if (toggle != null)
            {
                toggle.onValueChanged.AddListener(value => info.Invoke(target, new object[] { value }));
            }
            if (slider != null)
            {
                slider.onValueChanged.AddListener(value => info.Invoke(target, new object[] { value }));
            }
        }
    }
}
