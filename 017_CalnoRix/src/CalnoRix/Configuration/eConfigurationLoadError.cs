namespace CalnoRix.Configuration
{
    /// <summary>
    /// What went wrong while the engine loaded its configuration.
    /// </summary>
    public enum eConfigurationLoadError
    {
        Initialization,
        Creds,
        BadCredentialsStore
    }
}
