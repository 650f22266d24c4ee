namespace CalnoRix.Security
{
    /// <summary>
    /// What is known of a cached credential's last check.
    /// </summary>
    public enum CredentialsValidationStatus
    {
        None,
    }
}
