/*
 * A ScriptableObject asset that finds a sprite by exact, case-sensitive name in its serialized
 * list, falling back to the first sprite when none matches.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Blackjack.Store
{
    public class StoreItemIconProvider : ScriptableObject
    {
        [SerializeField]
        private List<Sprite> icons = new List<Sprite>();

        private void Awake()
        {
        }

        public Sprite GetIcon(string iconName)
        {
            foreach (var icon in icons)
            {
                if (icon.name == iconName)
                {
                    return icon;
                }
            }

            // The list must hold at least one sprite, or this index throws.
            return icons[0];
        }
    }
}
