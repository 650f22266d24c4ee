namespace CalnoRix.Configuration
{
    /// <summary>
    /// What an element update did to the configuration, as listeners see it.
    /// </summary>
    public enum ConfigurationUpdateRequest
    {
        Created,
        Updated,
        Deleted
    }
}
