/*
 * Settings popup that copies the audio and animation preferences into its controls at Start and
 * writes user changes back through GameConfig, sending a tracking event for each change. The
 * toggles show the mute state of only the first channel in each channel array, so both arrays must
 * be non-empty.
 */
using Blackjack.Configuration;
using Manifesto.Audio;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
    public class ConfigPopup : GenericPopup
    {
        [SerializeField]
        [ChannelSelector]
        private int[] sfxChannels;

        [SerializeField] private Toggle sfxToggle;

        [SerializeField]
        [ChannelSelector]
        private int[] musicChannels;

        [SerializeField] private Toggle musicToggle;

        [SerializeField] private Slider animationSpeedSlider;

        private bool animationChanging = false;

        void Start()
        {
            sfxToggle.SetIsOnWithoutNotify(!AudioManager.Instance.IsChannelMute(sfxChannels[0]));
            musicToggle.SetIsOnWithoutNotify(!AudioManager.Instance.IsChannelMute(musicChannels[0]));
            animationSpeedSlider.SetValueWithoutNotify(GameConfig.Instance.AnimationSpeed);
        }

        void Update()
        {
            // A slider drag changes the value many times, so the event is sent just once, on the
            // first frame after the mouse button and all touches are released.
            if(animationChanging && !Input.GetMouseButton(0) && Input.touchCount == 0)
            {
                TrackingManager.SendUserEvent("click_animations", "menu", null);
                animationChanging = false;
            }
        }

        public void OnSFXEnabled(bool value)
        {
            TrackingManager.SendUserEvent("click_sounds", "menu", null);
            GameConfig.Instance.SetSoundEnable(sfxToggle.isOn);
        }

        public void OnMusicEnabled(bool value)
        {
            TrackingManager.SendUserEvent("click_music", "menu", null);
            GameConfig.Instance.SetMusicEnable(musicToggle.isOn);
        }

        public void OnAnimationSpeedChanged(float value)
        {
            GameConfig.Instance.SetAnimationSpeed(animationSpeedSlider.value);
            animationChanging = true;
        }
    }
}
