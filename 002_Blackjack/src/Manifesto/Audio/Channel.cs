namespace Manifesto.Audio
{
    /// <summary>
    /// Audio channels, passed around as int. Mix carries the music, one track at a time; SFX the
    /// sound effects.
    /// </summary>
    public enum Channel
    {
        Mix = 0,
        SFX = 1
    }
}
