// The Player's build of the bonus wheel scene (Roulette), loaded over the store.
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static void BuildRoulette()
        {
            var kit = new SceneKit();
            var events = kit.Root<RouletteScreenEvents>();
            // The wheel view's sections array gets twelve entries.
            SceneKit.ArrayLengths["RouletteScreenView.rouletteSections"] = 12;
            SceneKit.Set(kit.Root<RouletteScreenView>(), "rouletteTitleLocalizeKey", "roulette.title");

            // Inspector values of the wheel: two turns a second, two more turns to stop.
            var wheel = kit.Root<RouletteAnimation>("Wheel");
            SceneKit.Set(wheel, "rotationVelocity", 720f);
            SceneKit.Set(wheel, "loopsToStop", 2);
            // OutQuad from DOTween slows the wheel toward the end of its stopping turns.
            SceneKit.Set(wheel, "ease", Ease.OutQuad);
            SceneKit.Set(wheel, "fadeDuration", 0.3f);
            SceneKit.Set(wheel, "backgroundFadeAlpha", 0.8f);
            SceneKit.Set(wheel, "glowMaxScale", 1.2f);
            SceneKit.Set(wheel, "glowScaleDuration", 0.5f);
            SceneKit.Set(wheel, "rayRotationDuration", 4f);

            var spin = kit.Root<SpinButttonAnimation>();
            // The spin control is an Image named "Spin" with a Button added to it; the view keeps
            // the Image, and the label text sits under it.
            var spinButton = SceneKit.Child<Image>(spin, "Spin");
            spinButton.gameObject.AddComponent<Button>().onClick.AddListener(events.OnRouletteButtonClick);
            SceneKit.Set(spin, "rouletteButton", spinButton);
            SceneKit.Set(spin, "spinButtonText", SceneKit.Child<TextMeshProUGUI>(spinButton, "SpinLabel"));
            // The button text switches between these two localization keys.
            SceneKit.Set(spin, "spinLocalizedText", "roulette.spin");
            SceneKit.Set(spin, "stopLocalizedText", "roulette.stop");
            SceneKit.Set(spin, "animationDuration", 0.5f);

            var popup = kit.Root<ChipsEarnedPopupAnimation>("ChipsEarned");
            SceneKit.Set(popup, "titleLocalizeKey", "roulette.chipsearned.title");
            SceneKit.Set(popup, "messageLocalizeKey", "roulette.chipsearned.message");
            var collect = SceneKit.Child<Button>(popup, "Collect");
            collect.onClick.AddListener(events.OnCollectButtonClick);
            // The listener is in place, but the Button component starts disabled, so clicks do
            // nothing until it is enabled again.
            collect.enabled = false;
            SceneKit.Set(popup, "collectButton", collect);
            // The same one-second balance animation as the daily quests scene.
            SceneKit.Set(kit.Root<BalanceAnimation>("Balance"), "animationDuration", 1f);
            kit.WireAll();
        }
    }
}
