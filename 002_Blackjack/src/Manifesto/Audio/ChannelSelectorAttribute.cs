using UnityEngine;

namespace Manifesto.Audio
{
    /// <summary>
    /// Marks an int (or int array) field that holds Channel values, so the inspector offers the
    /// channel names.
    /// </summary>
    public class ChannelSelectorAttribute : PropertyAttribute
    {
    }
}
