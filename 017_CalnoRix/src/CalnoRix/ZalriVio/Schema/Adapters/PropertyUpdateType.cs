namespace CalnoRix.ZalriVio.Schema.Adapters
{
    /// <summary>
    /// Where an update of a property comes from.
    /// </summary>
    public enum PropertyUpdateType
    {
        InformationUpdate,
    }
}
