namespace UserManagement.DataContracts
{
	/// <summary>
	/// The reasons a due to which a session has been logged off.
	/// </summary>
	public enum LogOffReason
	{
		/// <summary>
		/// No reason, or no log off occured yet.
		/// </summary>
		None,		
		/// <summary>
		/// The environment we are trying to log into, is expired.
		/// </summary>
		EnvironmentIsExpired,
		
		/// <summary>
		/// Users account was disabled.
		/// </summary>
		UserIsDisabled,

		/// <summary>
		/// The user account is no longer valid to use.
		/// </summary>
		UserIsExpired,

		/// <summary>
		/// The user's session was idle,
		/// </summary>
		IdleUser,

		/// <summary>
		/// Token could not be authenticated.
		/// </summary>
		TokenAuthenticationError,	
		
		/// <summary>
		/// Not a failure; the session ends so the client can switch to central configuration.
		/// </summary>
		StartUsingCentralConfiguration,

		/// <summary>
		/// The cached login could not log us in.
		/// </summary>
		CachedLoginNoOrganization,

		/// <summary>
		/// Cached login cannot go on until the EULA is accepted.
		/// </summary>
		CachedLogonNeedEULA,

		CachedLoginActivlyRefused,

		ApplicationExpiredForOrganization,

		CachedLoginConfigurationFailure,

		MonitorWasUninstalled,

		CachedLoginAborted,

		PrivateCloudException,

		QuickNtAccountLoginAborted,
		
		AdvancedLoginFailed,

		ForceStopMonitor,

		WebTokenExpired,
		
		/// <summary>
		/// A warning before WebTokenExpired, not an actual logoff.
		/// </summary>
		WebTokenExpirationWarning,

		ChangeOrganization,

		/// <summary>
		/// Values are implicit and sequential; append new reasons here to keep stored or sent
		/// numbers stable.
		/// </summary>
		LicenseInvalidOrExpired
	}
}
