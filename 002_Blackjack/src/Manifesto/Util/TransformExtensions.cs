using UnityEngine;

namespace Manifesto.Util
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Counts the direct children whose own active flag is set.
        /// </summary>
        public static int ActiveChildCount(this Transform transform)
        {
            int count = 0;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
