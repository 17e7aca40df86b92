using System.Collections.Generic;

/// <summary>
/// Analytics event data.
/// </summary>
public class AnalyticsEventData
{
	/// <summary>
	/// The name of the event.
	/// </summary>
	public string eventName;
	/// <summary>
	/// Dictionary with all parameters, pairs of key => value.
	/// </summary>
	public Dictionary<string, string> parameters;
}
