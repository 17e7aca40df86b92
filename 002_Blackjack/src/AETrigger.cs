/// <summary>
/// Triggers for Application Engine.
/// </summary>
public class AETrigger
{
	/// <summary>
	/// The trigger for remote attributes fetch callback.
	/// </summary>
	public const string CHECK_REMOTE_ATTRIBUTES = "AppEngineCheckRemoteAttributesAvailable";
}
