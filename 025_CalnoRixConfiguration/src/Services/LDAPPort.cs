namespace CalnoRix.Configuration.Services
{
	/// <summary>
	/// Ports of the directory service that holds the configuration store.
	/// </summary>
	public enum LDAPPort
	{
		/// <summary>
		/// The standard LDAP port, taken when a server name gives none.
		/// </summary>
		Default = 389
	}
}
