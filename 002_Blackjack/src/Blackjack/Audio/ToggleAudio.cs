/*
 * Plays the shared tap-button sound each time the sibling Toggle changes value, whether it turns
 * on or off, by subscribing once in Start.
 */
using UnityEngine;
using Manifesto.Audio;
using UnityEngine.UI;

namespace Blackjack.Audio
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleAudio : MonoBehaviour
    {
        void Start()
        {
            Toggle toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(x =>
            {
                AudioManager.Instance.Play(AudioManager.Instance.Data.TapButton);
            });
        }
    }
}
