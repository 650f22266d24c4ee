namespace CalnoRix.Configuration
{
    /// <summary>
    /// A settings object that takes part in being rebuilt from its stored elements.
    /// </summary>
    public interface IConfigurationElement
    {
        /// <summary>
        /// Called once the stored values are set; throwing InvalidConfigurationElementException
        /// rejects the object.
        /// </summary>
        void OnAfterInstanceCreated();

        /// <summary>
        /// Whether the object may be kept although a not-null property was not stored.
        /// </summary>
        bool AcceptMissingAttributes();
    }
}
