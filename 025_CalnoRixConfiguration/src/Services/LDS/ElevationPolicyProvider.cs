namespace CalnoRix.Configuration.Services.LDS
{
	/// <summary>
	/// The elevation rules of a configuration service provider, which it hands to each instance
	/// that applies a check-in.
	/// </summary>
	public class ElevationPolicyProvider
	{
	}
}
