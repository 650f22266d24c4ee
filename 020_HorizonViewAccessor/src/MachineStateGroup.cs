namespace HorizonViewAccessor
{
    /// <summary>
    /// The groups that the collector sorts a desktop machine's state into for its pool counts.
    /// </summary>
    public enum MachineStateGroup
    {
        Unknown,
        Available,
        AvailableInUse,
        UnAvailable,
        InProgress
    }
}
