/*
 * Defines two PropertyAttribute types that carry inspector data: a HideButton flag, and an enum
 * Type given at construction.
 */
using System;
using UnityEngine;

namespace UnityAtts
{
    public class InstantiateButtonAttribute : PropertyAttribute
    {
        public InstantiateButtonAttribute()
        {
        }

        public bool HideButton { get; set; }

        /// <summary>
        /// Matches any GameObject instance, whatever attribute it is compared with.
        /// </summary>
        public override bool Match(object obj)
        {
            return obj is GameObject;
        }
    }

    public class EnumBasedArrayAttribute : PropertyAttribute
    {
        public EnumBasedArrayAttribute(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; set; }

        public override bool Match(object obj)
        {
            // Defers to Attribute.Match, which by default compares by equality.
            return base.Match(obj);
        }
    }
}
