namespace paConsole.UI.WebService.GUI.LogInWizardEx
{

	/// <summary>
	/// This enum represents the different action the EOD can take when the server is down (transient exception) or proxy settings are needed (security exception)
	/// </summary>
	public enum eAvailabilityResolveAction
	{
		Retry,
		ProxySettings,
		OfflineAuthenticationFile,
		OfflineLogin,
		RegisterLater,
		Exit,
	}

}
