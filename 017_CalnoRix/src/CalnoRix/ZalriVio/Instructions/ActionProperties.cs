namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Names of the properties the outbound communication actions carry to the agent.
    /// </summary>
    internal enum ActionProperties
    {
        Command,
        RegistrationKey,
        MachineFqdn
    }
}
