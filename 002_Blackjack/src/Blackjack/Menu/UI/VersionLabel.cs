/*
 * Sets the attached Text once at Start to the localized "menu.version" text, a space, and
 * Application.version.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
    [RequireComponent(typeof(Text))]
    public class VersionLabel : MonoBehaviour
    {
        void Start()
        {
            var txt = GetComponent<Text>();
            txt.text = "menu.version".Localize() + " " + Application.version;
        }
    }
}
