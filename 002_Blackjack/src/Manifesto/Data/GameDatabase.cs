using UnityEngine;

namespace Manifesto.Data
{
    /// <summary>
    /// A data asset that DataManager loads from Resources. Each subclass names its Resources path
    /// in a public static Path (a field or a property).
    /// </summary>
    public abstract class GameDatabase : ScriptableObject
    {
    }
}
