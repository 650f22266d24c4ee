namespace CalnoRix.Configuration
{
	/// <summary>
	/// Names the configuration engine gives to models of its own.
	/// </summary>
	public static class ConfigurationConstants
	{
		// The client templates model: no built component has it, and the adapter drops its changes.
		public const string ClientTemplatesRoot = "client-templates";
	}
}
