/*
 * Plays the shared tap-button sound through the audio manager whenever the Button on this same
 * GameObject is clicked.
 */
namespace Blackjack.Audio
{
    using UnityEngine;
    using UnityEngine.UI;
    using Manifesto.Audio;

    [RequireComponent(typeof(Button))]
    public class ButtonAudio : MonoBehaviour
    {
        private void Start()
        {
            Button buttton = GetComponent<Button>();

            buttton.onClick.AddListener(() =>
            {
                AudioManager.Instance.Play(AudioManager.Instance.Data.TapButton);
            });
        }

    }
}
