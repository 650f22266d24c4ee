namespace CalnoRix.Configuration.Services
{
	/// <summary>
	/// Transport used to reach configuration; Unknown is the default.
	/// </summary>
	public enum ConfigurationServiceType
	{
		Unknown,
		Offline,
		WCF, //communication via WCF
		WS, //communication via web services (reversed port tunnelling)
		Direct  //communication directly to the LDS
	}
}
